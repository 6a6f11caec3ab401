// Stand-in for BepInEx, the plug-in loader: the plug-in base class and the attributes the mod carries.
using System;

namespace BepInEx
{
    public abstract class BaseUnityPlugin { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string GUID = GUID, Name = Name, Version = Version;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency(string DependencyGUID, BepInDependency.DependencyFlags Flags) : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public string DependencyGUID = DependencyGUID;
        public DependencyFlags Flags = Flags;
    }
}

// The mod imports this namespace but uses nothing from it.
namespace BepInEx.Configuration { internal static class Marker { } }
