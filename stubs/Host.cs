// Stand-in for vvvv, the host program: loads one plugin and evaluates it once a line "Pin Name=v1,v2; Other Pin=v".
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;
using VVVV.Core.Logging;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;

namespace VVVV.Hosting
{
    public class PluginHost : ILogger
    {
        IPluginEvaluate FNode;
        Dictionary<string, IList> FInputs = new Dictionary<string, IList>();
        Dictionary<string, IList> FOutputs = new Dictionary<string, IList>();

        public PluginHost(string pluginPath)
        {
            Type type = Assembly.LoadFrom(pluginPath).GetTypes().First(t => t.IsDefined(typeof(PluginInfoAttribute)));
            FNode = (IPluginEvaluate)Activator.CreateInstance(type);
            // Pins are made here only for non-public instance fields, while vvvv also binds inputs
            // and outputs declared on public fields, as its plugin templates do.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                InputAttribute input = field.GetCustomAttribute<InputAttribute>();
                OutputAttribute output = field.GetCustomAttribute<OutputAttribute>();
                if (input == null && output == null)
                    continue;
                Type slice = field.FieldType.GetGenericArguments()[0];
                IList spread = (IList)Activator.CreateInstance(typeof(Spread<>).MakeGenericType(slice));
                field.SetValue(FNode, spread);
                if (output != null)
                {
                    spread.Add(slice.IsValueType ? Activator.CreateInstance(slice) : null);
                    FOutputs[output.Name] = spread;
                    continue;
                }
                spread.Add(Parse(slice == typeof(string) ? input.DefaultString : input.DefaultValue.ToString(CultureInfo.InvariantCulture), slice));
                FInputs[input.Name] = spread;
            }
            CompositionContainer container = new CompositionContainer();
            container.ComposeExportedValue<ILogger>(this);
            // Only ILogger can be imported in this stub, whereas vvvv's host also exports services
            // such as IPluginHost.
            container.SatisfyImportsOnce(FNode);
        }

        public void Log(LogType type, string message)
        {
            // Messages go to the console here instead of to vvvv's Renderer (TTY) window.
            Console.WriteLine(type + ": " + message);
        }

        static object Parse(string text, Type slice)
        {
            if (slice == typeof(string))
                return text;
            if (slice == typeof(bool))
                return double.Parse(text, CultureInfo.InvariantCulture) != 0;
            if (slice != typeof(Vector3D))
                return Convert.ChangeType(text, slice, CultureInfo.InvariantCulture);
            double[] v = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3D { x = v[0], y = v[1 % v.Length], z = v[2 % v.Length] };
        }

        public string Frame(string line)
        {
            foreach (string pin in line.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = pin.Split('=', 2);
                string name = parts[0].Trim();
                if (parts.Length < 2 || !FInputs.ContainsKey(name))
                {
                    Console.WriteLine("no input pin '" + name + "'");
                    continue;
                }
                IList spread = FInputs[name];
                spread.Clear();
                foreach (string slice in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    spread.Add(Parse(slice, spread.GetType().GetGenericArguments()[0]));
            }
            FNode.Evaluate(FInputs.Values.Min(s => s.Count) == 0 ? 0 : FInputs.Values.Max(s => s.Count));
            return string.Join("; ", FOutputs.Select(o => o.Key + "=" + string.Join(",", o.Value.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
        }

        static void Main(string[] args)
        {
            PluginHost host = new PluginHost(args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
                Console.WriteLine(host.Frame(line));
        }
    }
}
