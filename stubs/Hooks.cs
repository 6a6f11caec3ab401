// Stand-in for the generated On.* hook events: each hooked method of the stand-in game builds its chain
// with Wrap, the handler added last running outermost, and `orig` in the innermost being its own body.
using System;
using UnityEngine;

namespace On
{
    internal static class Hook
    {
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig orig, Func<THook, TOrig, TOrig> around)
            where THook : Delegate where TOrig : Delegate
        {
            foreach (Delegate hook in hooks?.GetInvocationList() ?? [])
                orig = around((THook)hook, orig);
            return orig;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static hook_OnModsInit OnModsInit;
        public delegate void orig_PostModsInit(global::RainWorld self);
        public delegate void hook_PostModsInit(orig_PostModsInit orig, global::RainWorld self);
        public static hook_PostModsInit PostModsInit;
    }

    public static class RainWorldGame
    {
        public delegate void orig_ctor(global::RainWorldGame self, ProcessManager manager);
        public delegate void hook_ctor(orig_ctor orig, global::RainWorldGame self, ProcessManager manager);
        public static hook_ctor ctor;
    }

    public static class ScavengerTreasury
    {
        public delegate void orig_ctor(global::ScavengerTreasury self, Room room, PlacedObject placedObj);
        public delegate void hook_ctor(orig_ctor orig, global::ScavengerTreasury self, Room room, PlacedObject placedObj);
        public static hook_ctor ctor;
    }

    public static class AbstractPhysicalObject
    {
        public delegate void orig_Realize(global::AbstractPhysicalObject self);
        public delegate void hook_Realize(orig_Realize orig, global::AbstractPhysicalObject self);
        public static hook_Realize Realize;
    }

    public static class Scavenger
    {
        public delegate void orig_Throw(global::Scavenger self, Vector2 throwDir);
        public delegate void hook_Throw(orig_Throw orig, global::Scavenger self, Vector2 throwDir);
        public static hook_Throw Throw;
    }
}
