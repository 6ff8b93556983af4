// Stand-in for BepInEx (IL2CPP), the loader that creates the plug-in and calls Load().
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        /// <summary>
        /// Takes only a GUID, unlike BepInEx's attribute, which also takes a name and version.
        /// </summary>
        public BepInPlugin(string GUID) { this.GUID = GUID; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public string ProcessName;
        public BepInProcess(string ProcessName) { this.ProcessName = ProcessName; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public string DependencyGUID;
        public BepInDependency(string DependencyGUID) { this.DependencyGUID = DependencyGUID; }
    }
}

namespace BepInEx.IL2CPP
{
    public abstract class BasePlugin
    {
        public abstract void Load();
    }
}
