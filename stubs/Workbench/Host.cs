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
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.Events;
using Melmedex.Addins.Infrastructure.Events;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;

namespace Melmedex.Host
{
    /// <summary>A session of the host: its project, its registries and the add-ins it has loaded.</summary>
    public partial class Workbench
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
            Templates = new TemplateRepository();
            Gui = new Melmedex.UI.GuiRegistry();
            CommandManager.AddinManager = Addins;
            Project.FileManager.FileTypeRepository = FileTypes;
            SessionFolder = Path.Combine(Path.GetTempPath(), "Workbench_" + System.Diagnostics.Process.GetCurrentProcess().Id);
            Project.FileManager.ProjectFilesDirectoryPath = Environment.GetEnvironmentVariable("WORKBENCH_PROJECT_FILES") ?? Path.Combine(SessionFolder, "project_files");

            Project.EntityModified += TellEntityModified;
            Melmedex.Core.Persistence.Commands.SaveCommand.Save = SaveWhereKept;
            EventManager.FrameworkInstance.Published += e =>
            {
                var message = e as StandardMessageEvent;
                if (message != null)
                    Output.WriteLine("  message " + message.MessageType + " (" + message.Source + "): " + message.Summary.Split('\n')[0]);
            };

            // The host's own Engineering Data cell
            CommandManager.Register(typeof(Melmedex.EngineeringData.CreateEngineeringData));
            var engineeringData = Templates.AddComponentTemplate("EngDataCellTemplate");
            engineeringData.SetOutputTypes(new[] { "EngineeringData" });
            engineeringData.SetCreatingCommand(typeof(Melmedex.EngineeringData.CreateEngineeringData));
        }

        public TextWriter Output { get; private set; }
        public Project Project { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public FileTypeRepository FileTypes { get; private set; }
        public MigrationManager Migrations { get; private set; }
        public AddinManager Addins { get; private set; }
        public TemplateRepository Templates { get; private set; }

        /// <summary>The session's own folder, where relative paths of the journal's project calls lead.</summary>
        public string SessionFolder { get; private set; }
        public Melmedex.UI.GuiRegistry Gui { get; private set; }

        /// <summary>Loads an add-in assembly: creates each add-in class it holds and loads it.</summary>
        public void LoadAddinAssembly(string path)
        {
            var assembly = Assembly.LoadFrom(Path.GetFullPath(path));
            foreach (var type in assembly.GetTypes().Where(t => typeof(AddinBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var addin = (AddinBase)Activator.CreateInstance(type);
                addin.Load(new AddinLoadContext(CommandManager, FileTypes, Migrations, Addins, Templates));
                if (addin is Melmedex.UI.Interfaces.IDefineGui)
                    ((Melmedex.UI.Interfaces.IDefineGui)addin).Load(new Melmedex.UI.GuiDefineContext(Gui));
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
            bool hostCall = char.IsLower(name[0]);
            foreach (var token in tokens.Skip(1))
            {
                int equals = token.IndexOf('=');
                if (equals <= 0)
                    throw new CommandException("An argument is written name=value: '" + token + "'.");
                object value = ParseValue(token.Substring(equals + 1));
                if (value is string && ((string)value).StartsWith("@"))
                    value = Resolve((string)value);
                if (value is CellArgument)
                    value = hostCall ? (object)((CellArgument)value).Cell : ((CellArgument)value).Container;
                args[token.Substring(0, equals)] = value;
            }
            if (char.IsLower(name[0]))
            {
                RunHostCall(name, args);
                return;
            }
            var command = CommandManager.Create(name, args);
            CommandManager.RootContext.InvokeAsync(command).Wait();
            PrintOutputs(command);
        }

        /// <summary>The host's own calls, what a user does on the schematic: each a method marked [HostCall].</summary>
        private void RunHostCall(string name, ArgumentDictionary args)
        {
            var method = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.GetCustomAttribute<HostCallAttribute>()?.Name == name);
            if (method == null)
                throw new CommandException("The host has no call '" + name + "'.");
            try
            {
                method.Invoke(this, new object[] { args });
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        /// <summary>An argument of a host call, which the call needs.</summary>
        private static T Arg<T>(ArgumentDictionary args, string name)
        {
            object value;
            if (!args.TryGetValue(name, out value))
                throw new CommandException("The call requires the argument '" + name + "'.");
            return (T)CommandManager.ConvertArgument(value, typeof(T));
        }

        private static string OptionalArg(ArgumentDictionary args, string name)
        {
            object value;
            return args.TryGetValue(name, out value) ? (string)value : null;
        }

        [HostCall("project-files")]
        private void ProjectFiles(ArgumentDictionary args) { Project.FileManager.ProjectFilesDirectoryPath = Arg<string>(args, "Path"); }

        [HostCall("create-system")]
        private void CreateSystemCall(ArgumentDictionary args)
        {
            var system = CreateSystem(Arg<string>(args, "Template"), OptionalArg(args, "Name"));
            Output.WriteLine("  System = " + Project.GetProperty(system, "DisplayText") + " (" + system.DataIdentifier.Name + ")");
        }

        [HostCall("systems")]
        private void SystemsCall(ArgumentDictionary args)
        {
            foreach (var each in Systems())
                Output.WriteLine("  " + Project.GetProperty(each, "DisplayText") + " (" + each.DataIdentifier.Name + "): " +
                    string.Join(", ", Cells(each).Select(c => Project.GetProperty(c, "DisplayText") + " " + Format(Project.GetProperty(c, "DataContainer")))));
        }

        [HostCall("status")]
        private void StatusCall(ArgumentDictionary args)
        {
            var state = GetComponentStateQuery.InvokeAndWait(CommandManager.RootContext, Cell(args["Cell"]));
            Output.WriteLine("  State = " + state.State + " (" + (int)state.State + ")" + (string.IsNullOrEmpty(state.QuickHelpId) ? "" : ", " + state.QuickHelpId));
        }

        [HostCall("properties")]
        private void PropertiesCall(ArgumentDictionary args)
        {
            foreach (var property in CellProperties(Cell(args["Cell"])).OrderBy(p => p.Key))
                Output.WriteLine("  " + property.Key + " = " + Format(property.Value));
        }

        [HostCall("attributes")]
        private void AttributesCall(ArgumentDictionary args) { Output.WriteLine("  Attributes = " + Format(Project.GetProperty(Arg<DataReference>(args, "System"), "Attributes"))); }

        [HostCall("connect")]
        private void ConnectCall(ArgumentDictionary args) { Connect(Cell(args["Source"]), Cell(args["Target"]), true); }

        [HostCall("disconnect")]
        private void DisconnectCall(ArgumentDictionary args) { Connect(Cell(args["Source"]), Cell(args["Target"]), false); }

        [HostCall("reset")]
        private void ResetCall(ArgumentDictionary args) { ResetCell(Cell(args["Cell"])); }

        [HostCall("delete-system")]
        private void DeleteSystemCall(ArgumentDictionary args) { DeleteSystem(Arg<DataReference>(args, "System")); }

        [HostCall("duplicate-system")]
        private void DuplicateSystemCall(ArgumentDictionary args)
        {
            var copy = DuplicateSystem(Arg<DataReference>(args, "System"), OptionalArg(args, "Name"));
            Output.WriteLine("  System = " + Project.GetProperty(copy, "DisplayText") + " (" + copy.DataIdentifier.Name + ")");
        }

        /// <summary>Creates a system from a registered system template, as dropping it on the schematic does:
        /// each cell's creating command makes its container, then each cell's inputs are joined to the outputs of the cells before it.</summary>
        public DataReference CreateSystem(string templateName, string name)
        {
            var template = Templates.GetSystemTemplate(templateName);
            var system = Schematic.AddSystem(Project, name ?? template.DefaultSystemName, template.SystemType, template.SystemTypeAbbreviation, new Dictionary<string, string>(template.Attributes));
            foreach (var cell in template.Components)
            {
                var cellTemplate = Templates.GetComponentTemplate(cell.Item2);
                var created = new Output<DataContainerReference>();
                Invoke(cellTemplate.CreatingCommand, new ArgumentDictionary
                {
                    { "Name", cell.Item1 }, { "System", system }, { "AllSystemProperties", Schematic.GetSystemProperties(Project, system) }, { "CreatedContainer", created }
                });
                AddCell(system, cell.Item1, cellTemplate, created.Get());
            }
            var cells = Cells(system).ToList();
            foreach (var consumer in cells)
                foreach (var source in cells.TakeWhile(c => c != consumer))
                    if (TransferType(source, consumer) != null)
                        Connect(source, consumer, true);

            var context = CommandManager.RootContext;
            FrameworkEvents.Instance.OnSystemFullyCreated(new FrameworkEventArgs(context, new StandardDataEvent("SystemFullyCreated", new Dictionary<string, object> { { "System", system } })));
            TellCoordinateMapChanged();
            return system;
        }

        private void AddCell(DataReference system, string displayText, ComponentTemplateRecord template, DataContainerReference container)
        {
            var statusQuery = template.ComponentStatusQuery == null ? null : template.ComponentStatusQuery.GetCustomAttribute<CommandAttribute>().Name;
            var cell = Schematic.AddComponent(Project, system, displayText, container, statusQuery, false);
            Project.SetProperty(cell, "Template", template.Name);
        }

        private ComponentTemplateRecord TemplateOf(DataReference cell) { return Templates.GetComponentTemplate((string)Project.GetProperty(cell, "Template")); }
        private DataContainerReference ContainerOf(DataReference cell) { return (DataContainerReference)Project.GetProperty(cell, "DataContainer"); }

        /// <summary>The type of data that the source cell's output gives the consumer's inputs, else null.</summary>
        private string TransferType(DataReference source, DataReference consumer)
        {
            var outputs = TemplateOf(source).OutputTypes ?? new string[0];
            var inputs = TemplateOf(consumer).RequiredInputTypes ?? new List<IEnumerable<RequiredInput>>();
            return inputs.SelectMany(g => g).Select(i => i.Type).FirstOrDefault(outputs.Contains);
        }

        /// <summary>Joins (or parts) a source cell's output and a consumer cell's input and tells the consumer its new sources.</summary>
        public void Connect(DataReference source, DataReference consumer, bool join)
        {
            string type = TransferType(source, consumer);
            if (type == null)
                throw new CommandException("The output of '" + Project.GetProperty(source, "DisplayText") + "' is no input of '" + Project.GetProperty(consumer, "DisplayText") + "'.");
            if (join)
                Schematic.Connect(Project, ContainerOf(source), ContainerOf(consumer), type);
            else
                Schematic.Disconnect(Project, ContainerOf(source), ContainerOf(consumer), type);
            var changed = TemplateOf(consumer).DataSourceListChangedCommand;
            if (changed != null)
                Invoke(changed, new ArgumentDictionary
                {
                    { "Container", ContainerOf(consumer) }, { "SourceContainers", GetSourcesForContainerQuery.InvokeAndWait(CommandManager.RootContext, ContainerOf(consumer)) }
                });
        }

        /// <summary>Resets a cell: its template's about-to-reset and reset commands.</summary>
        public void ResetCell(DataReference cell)
        {
            var template = TemplateOf(cell);
            var arguments = new ArgumentDictionary { { "Container", ContainerOf(cell) } };
            if (template.AboutToResetCommand != null)
                Invoke(template.AboutToResetCommand, arguments);
            if (template.ResetCommand != null)
                Invoke(template.ResetCommand, arguments);
        }

        /// <summary>Deletes a system: each cell's deleting command, then its containers, connections and cells.</summary>
        public void DeleteSystem(DataReference system)
        {
            var cells = Cells(system).ToList();
            var containers = cells.Select(ContainerOf).Distinct().ToList();
            FrameworkEvents.Instance.OnSystemAboutToDelete(new FrameworkEventArgs(CommandManager.RootContext, new StandardDataEvent("SystemAboutToDelete",
                new Dictionary<string, object> { { "System", system }, { "DataContainers", new System.Collections.ObjectModel.ReadOnlyCollection<DataContainerReference>(containers) } })));
            foreach (var cell in cells)
            {
                var deleting = TemplateOf(cell).DeletingCommand;
                if (deleting != null)
                    Invoke(deleting, new ArgumentDictionary { { "Container", ContainerOf(cell) } });
            }
            foreach (var cell in cells)
                foreach (var other in AllCells().Where(c => !cells.Contains(c)))
                {
                    if (TransferType(cell, other) != null)
                        Connect(cell, other, false);
                }
            var schematic = Schematic.GetContainer(Project);
            foreach (var cell in cells)
                schematic.RemoveDataObject(Project.GetObject(cell));
            schematic.RemoveDataObject(Project.GetObject(system));
            foreach (var container in containers)
                Project.RemoveContainer(container);
            TellCoordinateMapChanged();
        }

        /// <summary>Duplicates a system: each cell's duplicate command (else its creating command) makes the copy's container.</summary>
        public DataReference DuplicateSystem(DataReference system, string name)
        {
            var source = Project.GetObject(system);
            var copy = Schematic.AddSystem(Project, name ?? "Copy of " + source.GetProperty("DisplayText"), (string)source.GetProperty("SystemType"),
                (string)source.GetProperty("SystemTypeAbbreviation"), new Dictionary<string, string>());
            foreach (var cell in Cells(system).ToList())
            {
                var template = TemplateOf(cell);
                var created = new Output<DataContainerReference>();
                var arguments = new ArgumentDictionary
                {
                    { "Name", Project.GetProperty(cell, "DisplayText") }, { "AllSystemProperties", Schematic.GetSystemProperties(Project, copy) }, { "CreatedContainer", created }
                };
                if (template.DuplicateContainerCommand != null)
                {
                    arguments["Container"] = ContainerOf(cell);
                    Invoke(template.DuplicateContainerCommand, arguments);
                }
                else
                {
                    arguments["System"] = copy;
                    Invoke(template.CreatingCommand, arguments);
                }
                AddCell(copy, (string)Project.GetProperty(cell, "DisplayText"), template, created.Get());
            }
            var cells = Cells(copy).ToList();
            foreach (var consumer in cells)
                foreach (var producer in cells.TakeWhile(c => c != consumer))
                    if (TransferType(producer, consumer) != null)
                        Connect(producer, consumer, true);
            return copy;
        }

        private void Invoke(Type command, ArgumentDictionary arguments)
        {
            var created = CommandManager.Create(command.GetCustomAttribute<CommandAttribute>().Name, arguments);
            CommandManager.RootContext.InvokeAsync(created).Wait();
        }

        /// <summary>The cell's properties, through its template's property query where it has one.</summary>
        private Dictionary<string, object> CellProperties(DataReference cell)
        {
            var query = TemplateOf(cell).ComponentPropertyDataQuery;
            if (query == null)
                return new Dictionary<string, object>();
            var created = CommandManager.Create(query.GetCustomAttribute<CommandAttribute>().Name, new ArgumentDictionary { { "Container", ContainerOf(cell) } });
            CommandManager.RootContext.InvokeAsync(created).Wait();
            var entity = (Output<DataReference>)query.GetField("PropertiesEntity").GetValue(created);
            return Project.GetProperties(entity.Get());
        }

        public IEnumerable<DataReference> Systems()
        {
            return Schematic.GetContainer(Project).GetAllDataObjects().Where(o => o.TypeName == "System").Select(o => o.DataReference);
        }

        public IEnumerable<DataReference> Cells(DataReference system) { return (List<DataReference>)Project.GetProperty(system, "Components"); }
        private IEnumerable<DataReference> AllCells() { return Systems().SelectMany(Cells).ToList(); }

        public DataReference FindSystem(string displayText)
        {
            var system = Systems().FirstOrDefault(s => (string)Project.GetProperty(s, "DisplayText") == displayText);
            if (system == null)
                throw new CommandException("No system is named '" + displayText + "'.");
            return system;
        }

        /// <summary>A cell of a system by its display text without spaces, e.g. MaterialDesigner.</summary>
        public DataReference FindCell(DataReference system, string cellName)
        {
            var cell = Cells(system).FirstOrDefault(c => ((string)Project.GetProperty(c, "DisplayText")).Replace(" ", "") == cellName);
            if (cell == null)
                throw new CommandException("The system '" + Project.GetProperty(system, "DisplayText") + "' has no cell '" + cellName + "'.");
            return cell;
        }

        internal static DataReference Cell(object value)
        {
            var cell = value as DataReference;
            if (cell == null || cell.Type != "Component")
                throw new CommandException("A cell is written @System:Cell.");
            return cell;
        }

        /// <summary>@System is a system, @System:Cell its cell's container (its cell for the host's calls),
        /// @System:Cell#Type the first entity of that type in the cell's container.</summary>
        private object Resolve(string text)
        {
            var match = Regex.Match(text, "^@([^:#]+)(?::([^#]+))?(?:#(.+))?$");
            var system = FindSystem(match.Groups[1].Value);
            if (!match.Groups[2].Success)
                return system;
            var cell = FindCell(system, match.Groups[2].Value);
            if (!match.Groups[3].Success)
                return new CellArgument(cell, ContainerOf(cell));
            return Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(CommandManager.RootContext, ContainerOf(cell), match.Groups[3].Value).First();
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
            if (value is DataContainerReference)
                return "container " + Format(((DataContainerReference)value).Name);
            if (value is DataReference)
                return ((DataReference)value).Type + " " + ((DataReference)value).DataIdentifier.Name;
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

    /// <summary>Marks a method of the host as the journal call of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class HostCallAttribute : Attribute
    {
        public HostCallAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>A cell named in the journal: the host's calls take the cell, commands its container.</summary>
    internal class CellArgument
    {
        public CellArgument(DataReference cell, DataContainerReference container) { Cell = cell; Container = container; }
        public DataReference Cell { get; private set; }
        public DataContainerReference Container { get; private set; }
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
            Console.WriteLine("project files in " + workbench.Project.FileManager.ProjectFilesDirectoryPath);
            foreach (var addin in addins)
                workbench.LoadAddinAssembly(addin);
            using (var journal = new StreamReader(journals[0]))
                workbench.RunJournal(journal);
            workbench.Exit();
            workbench.ExitSession();
            workbench.UnloadAll();
            return 0;
        }
    }
}
