// Stand-in for the SpaceClaim program: prints its arguments, opens the document named by its argument that is not an
// option (else a new empty one), loads its MELMEDEX plug-in and the add-ins named by
// /addins= (from its own assembly and the assemblies in its folder), connects them, and publishes an add-in that
// connects over the IPC channel named by /channel=, then runs until Application.Exit. With no add-in connected it exits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using SpaceClaim.Api.V17;
using SpaceClaim.Api.V17.Extensibility;

namespace SpaceClaim
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("SpaceClaim started with arguments:");
            foreach (string arg in args)
                Console.WriteLine("  " + arg);

            string channel = Option(args, "/channel=");
            string addinNames = Option(args, "/addins=");
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);

            string path = args.FirstOrDefault(a => !System.Text.RegularExpressions.Regex.IsMatch(a, @"^/\w+="));
            if (path != null && File.Exists(path))
            {
                Document.Open(path, ImportOptions.Create());
                Console.WriteLine("SpaceClaim: opened " + path);
            }
            else
            {
                if (path != null)
                    Console.WriteLine("SpaceClaim: no file " + path);
                Document.OpenNew();
                Console.WriteLine("SpaceClaim: opened a new document");
            }

            new MelmedexSCPlugin.PluginAddin();
            var addins = LoadAddIns(folder, addinNames == null ? new string[0] : addinNames.Split(','));
            var connected = new List<AddIn>();
            foreach (var addin in addins.OfType<IExtensibility>())
            {
                bool isConnected = addin.Connect();
                Console.WriteLine("SpaceClaim: " + addin.GetType().Name + (isConnected ? " connected" : " did not connect"));
                if (isConnected)
                    connected.Add((AddIn)addin);
            }
            if (connected.Count == 0 || channel == null)
            {
                Console.WriteLine("SpaceClaim: no add-in connected, exiting");
                return 1;
            }

            Publish(channel, connected);
            Application.Exited.WaitOne();
            foreach (var addin in connected.OfType<IExtensibility>())
                addin.Disconnect();
            return 0;
        }

        /// <summary>The value of the first argument starting with the option, else null.</summary>
        private static string Option(string[] args, string option)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(option, StringComparison.OrdinalIgnoreCase));
            return arg == null ? null : arg.Substring(option.Length).Trim('"');
        }

        /// <summary>Creates the add-in of each name: a type deriving from AddIn named as the name (or the name
        /// followed by "AddIn"), looked for in this assembly and then in the assemblies of the folder.</summary>
        public static List<AddIn> LoadAddIns(string folder, IEnumerable<string> names)
        {
            var assemblies = new List<Assembly> { typeof(Program).Assembly };
            assemblies.AddRange(Directory.GetFiles(folder, "*.dll").Select(Assembly.LoadFrom));
            var addins = new List<AddIn>();
            foreach (string name in names.Select(n => n.Trim().Trim('"')).Where(n => n.Length > 0))
            {
                Type type = assemblies.SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => typeof(AddIn).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.Name == name + "AddIn"));
                if (type == null)
                {
                    Console.WriteLine("SpaceClaim: no add-in named " + name);
                    continue;
                }
                Console.WriteLine("SpaceClaim: loaded add-in " + type.FullName);
                addins.Add((AddIn)Activator.CreateInstance(type));
            }
            return addins;
        }

        /// <summary>Registers the IPC channel and publishes each add-in under its type name.</summary>
        private static void Publish(string channel, IEnumerable<AddIn> addins)
        {
            var properties = new Hashtable { { "portName", channel } };
            var serverSink = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            ChannelServices.RegisterChannel(new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink), false);
            foreach (var addin in addins)
            {
                RemotingServices.Marshal(addin, addin.GetType().Name);
                Console.WriteLine("SpaceClaim: published ipc://" + channel + "/" + addin.GetType().Name);
            }
        }
    }
}
