// Stand-in for the Unity engine's UnityEngine types and the Futile sprite layer the mod calls: plain math,
// random numbers and sprites that only hold what is set on them; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2(float x, float y)
    {
        public float x = x, y = y;
        public static Vector2 zero => new(0f, 0f);
        public static Vector2 right => new(1f, 0f);
        public static Vector2 left => new(-1f, 0f);
        public readonly float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        public override readonly string ToString() => $"({x:0.0}, {y:0.0})";
    }

    /// <summary>
    /// Holds no channel values. The r, g and b arguments are dropped and no fields exist, unlike
    /// Unity's Color, which stores red, green, blue and alpha.
    /// </summary>
    public readonly struct Color(float r, float g, float b)
    {
        public static Color white => new(1f, 1f, 1f);
        public static Color yellow => new(1f, 0.92f, 0.016f);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random rng = new();
        /// <summary>An integer from min up to, not including, max.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// Gives a number from 0 up to but not including 1, while Unity's Random.value may also
        /// return 1.
        /// </summary>
        public static float value => rng.NextSingle();
    }
}

public enum FLabelAlignment { Center, Left, Right }

public class FAtlasManager
{
    readonly Dictionary<string, byte[]> images = [];
    public void LoadImage(string name, byte[] image) => images[name] = image;
    public bool DoesContainElementWithName(string name) => images.ContainsKey(name);
}

public static class Futile
{
    public static readonly FAtlasManager atlasManager = new();
}

public class FContainer
{
    public readonly List<FSprite> children = [];
    public void AddChild(FSprite sprite)
    {
        sprite.container = this;
        children.Add(sprite);
    }
}

public class FSprite
{
    public string element;
    public float x, y, scaleX = 1f, scaleY = 1f, anchorX = 0.5f, anchorY = 0.5f;
    public bool isVisible = true;
    public FContainer container;

    public FSprite(string elementName, bool quadType = true)
    {
        if (!Futile.atlasManager.DoesContainElementWithName(elementName))
            throw new InvalidOperationException($"Couldn't find element named '{elementName}'");
        element = elementName;
    }

    public float scale { set => scaleX = scaleY = value; }

    public void RemoveFromContainer()
    {
        container?.children.Remove(this);
        container = null;
    }
}
