// Stand-in for the game's Remix options menu: bound configurables, the registry of option interfaces,
// and the tab, labels and text boxes of a menu; nothing is drawn.
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public class Configurable<T>(string key, T defaultValue)
{
    public T Value = defaultValue;
}

public abstract class OptionInterface
{
    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue) => new(key, defaultValue);
    }

    public readonly ConfigHolder config = new();
    public OpTab[] Tabs;
    public virtual void Initialize() { }
}

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registered = [];
    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
    public static OptionInterface GetRegisteredOI(string modID) => registered.GetValueOrDefault(modID);
}

namespace Menu.Remix.MixedUI
{
    public class UIelement
    {
        public string description = "";
    }

    public class OpTab(OptionInterface owner, string name)
    {
        public readonly List<UIelement> items = [];
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class OpLabel : UIelement
    {
        public OpLabel(float posX, float posY, string text, bool bigText) { }
        public OpLabel(Vector2 pos, Vector2 size, string text, FLabelAlignment alignment, bool bigText) { }
    }

    /// <summary>What is typed into the box is written into its configurable.</summary>
    public class OpTextBox(Configurable<int> cfg, Vector2 pos, float sizeX) : UIelement
    {
        public string value
        {
            get => cfg.Value.ToString();
            set => cfg.Value = int.Parse(value);
        }
    }
}
