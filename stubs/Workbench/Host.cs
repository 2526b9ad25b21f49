// Stand-in for the Workbench host program: loads the add-in assemblies named on its command line,
// runs a journal (one call a line) against an in-memory project, prints what each call gives, then unloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Files;
using Melmedex.Core.Persistence.Migration;

namespace Melmedex.Host
{
    /// <summary>A session of the host: its project, its registries and the add-ins it has loaded.</summary>
    public class Workbench
    {
        private readonly List<AddinBase> _addins = new List<AddinBase>();

        public Workbench(TextWriter output)
        {
            Output = output;
            Project = new Project();
            CommandManager = new CommandManager(Project);
            FileTypes = new FileTypeRepository();
            Migrations = new MigrationManager();
            Addins = new AddinManager();
        }

        public TextWriter Output { get; private set; }
        public Project Project { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public FileTypeRepository FileTypes { get; private set; }
        public MigrationManager Migrations { get; private set; }
        public AddinManager Addins { get; private set; }

        /// <summary>Loads an add-in assembly: creates each add-in class it holds and loads it.</summary>
        public void LoadAddinAssembly(string path)
        {
            var assembly = Assembly.LoadFrom(Path.GetFullPath(path));
            foreach (var type in assembly.GetTypes().Where(t => typeof(AddinBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var addin = (AddinBase)Activator.CreateInstance(type);
                addin.Load(new AddinLoadContext(CommandManager, FileTypes, Migrations, Addins));
                Addins.Add(type.FullName, addin);
                _addins.Add(addin);
                Output.WriteLine("loaded " + type.FullName + " " + addin.Version);
            }
        }

        public void UnloadAll()
        {
            foreach (var addin in Enumerable.Reverse(_addins))
            {
                addin.Unload(new AddinUnloadContext(CommandManager));
                Output.WriteLine("unloaded " + addin.GetType().FullName);
            }
            _addins.Clear();
        }

        public void RunJournal(TextReader journal)
        {
            string line;
            int number = 0;
            while ((line = journal.ReadLine()) != null)
            {
                number++;
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Output.WriteLine("> " + line);
                try
                {
                    RunLine(line);
                }
                catch (Exception ex)
                {
                    while (ex is TargetInvocationException && ex.InnerException != null)
                        ex = ex.InnerException;
                    Output.WriteLine("error (line " + number + "): " + ex.Message);
                }
            }
        }

        /// <summary>Runs one journal line: a command or query by its registered name with named arguments.</summary>
        public void RunLine(string line)
        {
            var tokens = Tokenize(line);
            string name = tokens[0];
            var args = new ArgumentDictionary();
            foreach (var token in tokens.Skip(1))
            {
                int equals = token.IndexOf('=');
                if (equals <= 0)
                    throw new CommandException("An argument is written name=value: '" + token + "'.");
                args[token.Substring(0, equals)] = ParseValue(token.Substring(equals + 1));
            }
            var command = CommandManager.Create(name, args);
            CommandManager.RootContext.InvokeAsync(command).Wait();
            PrintOutputs(command);
        }

        private void PrintOutputs(ICommandBase command)
        {
            foreach (var member in command.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (member.GetCustomAttribute<ParameterAttribute>() == null)
                    continue;
                object value = member is FieldInfo ? ((FieldInfo)member).GetValue(command) : (member as PropertyInfo)?.GetValue(command);
                if (value == null || !value.GetType().IsGenericType || value.GetType().GetGenericTypeDefinition() != typeof(Output<>))
                    continue;
                Output.WriteLine("  " + member.Name + " = " + Format(value.GetType().GetMethod("Get").Invoke(value, null)));
            }
        }

        public static string Format(object value)
        {
            if (value == null)
                return "null";
            if (value is string)
                return (string)value;
            var dictionary = value as System.Collections.IDictionary;
            if (dictionary != null)
                return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(dictionary[k]))) + "}";
            var sequence = value as System.Collections.IEnumerable;
            if (sequence != null)
                return "[" + string.Join(", ", sequence.Cast<object>().Select(Format)) + "]";
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static object ParseValue(string text)
        {
            if (text == "null")
                return null;
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
                return text.Substring(1, text.Length - 2);
            return text;
        }

        private static List<string> Tokenize(string line)
        {
            return Regex.Matches(line, "(?:[^\\s\"]+|\"[^\"]*\")+").Cast<Match>().Select(m => m.Value).ToList();
        }
    }

    internal static class Program
    {
        /// <summary>Workbench.exe addin.dll [addin.dll ...] journal</summary>
        private static int Main(string[] args)
        {
            var addins = args.Where(a => a.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)).ToList();
            var journals = args.Except(addins).ToList();
            if (journals.Count != 1)
            {
                Console.Error.WriteLine("usage: Workbench.exe addin.dll [addin.dll ...] journal");
                return 2;
            }
            var workbench = new Workbench(Console.Out);
            foreach (var addin in addins)
                workbench.LoadAddinAssembly(addin);
            using (var journal = new StreamReader(journals[0]))
                workbench.RunJournal(journal);
            workbench.UnloadAll();
            return 0;
        }
    }
}
