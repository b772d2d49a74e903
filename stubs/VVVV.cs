// Stand-in for vvvv's own assemblies (PluginInterfaces, Core, Utils): only what the plugins use.
using System;
using System.Collections.Generic;

namespace VVVV.PluginInterfaces.V1
{
    public interface IPluginEvaluate
    {
        void Evaluate(int SpreadMax);
    }
}

namespace VVVV.PluginInterfaces.V2
{
    public class PluginInfoAttribute : Attribute
    {
        public string Name, Category, Version, Help, Tags;
    }

    public class InputAttribute : Attribute
    {
        public string Name, DefaultString;
        public double DefaultValue;

        public InputAttribute(string name)
        {
            Name = name;
        }
    }

    public class OutputAttribute : Attribute
    {
        public string Name;

        public OutputAttribute(string name)
        {
            Name = name;
        }
    }

    public interface ISpread<T>
    {
        T this[int index] { get; set; }
        int SliceCount { set; }
    }

    // the index wraps around the slice count, as in vvvv
    public class Spread<T> : List<T>, ISpread<T>
    {
        public new T this[int index]
        {
            get { return base[index % Count]; }
            set { base[index % Count] = value; }
        }

        public int SliceCount
        {
            set
            {
                while (Count < value) Add(default(T));
                RemoveRange(value, Count - value);
            }
        }
    }
}

namespace VVVV.Core.Logging
{
    public enum LogType
    {
        Debug
    }

    public interface ILogger
    {
        void Log(LogType type, string message);
    }
}

namespace VVVV.Utils.VMath
{
    public struct Vector3D
    {
        public double x, y, z;
    }
}

// only named by the plugins: a type keeps the namespace in the assembly
namespace VVVV.Utils.VColor
{
    static class Namespace
    {
    }
}
