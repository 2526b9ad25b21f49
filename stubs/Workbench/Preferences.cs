// Stand-in for the Workbench framework's preferences: preference systems defined by name, loaded into the
// project's preferences container with their defaults and read by name, and the map that hands preferences to an editor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Preference;
using Melmedex.Core.Preference.Queries;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>The type of a preference's value and its default.</summary>
    public abstract class ValueSpec
    {
        public abstract object DefaultValue { get; }

        /// <summary>The value in the spec's type; throws when the value does not fit the spec.</summary>
        public abstract object Check(object value);
    }

    public class ValueSpec<T> : ValueSpec
    {
        public T Default { get; set; }
        public override object DefaultValue { get { return Default; } }

        public override object Check(object value)
        {
            if (value is T)
                return value;
            if (value == null)
                return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class BooleanSpec : ValueSpec<bool> { }

    public class StringSpec : ValueSpec<string> { }

    public class FilePathSpec : ValueSpec<string> { }

    public class IntegerSpec<T> : ValueSpec<T> where T : struct, IComparable
    {
        public T? Min { get; set; }

        public override object Check(object value)
        {
            var checkedValue = (T)base.Check(value);
            if (Min.HasValue && checkedValue.CompareTo(Min.Value) < 0)
                throw new ArgumentOutOfRangeException("value", "The value " + checkedValue + " is below the minimum " + Min.Value + ".");
            return checkedValue;
        }
    }

    public class RealSpec<T> : ValueSpec<T> where T : struct, IComparable
    {
        public T? Min { get; set; }
        public T? Max { get; set; }

        public override object Check(object value)
        {
            var checkedValue = (T)base.Check(value);
            if ((Min.HasValue && checkedValue.CompareTo(Min.Value) < 0) || (Max.HasValue && checkedValue.CompareTo(Max.Value) > 0))
                throw new ArgumentOutOfRangeException("value", "The value " + checkedValue + " is outside [" + Min + ", " + Max + "].");
            return checkedValue;
        }
    }

    /// <summary>A choice of one of the options.</summary>
    public class OptionSpec : ValueSpec<string>
    {
        public string[] Options { get; set; }
        public string[] OptionLabels { get; set; }

        public override object Check(object value)
        {
            var option = (string)base.Check(value);
            if (Options != null && !Options.Contains(option))
                throw new ArgumentException("'" + option + "' is none of the options " + string.Join(", ", Options) + ".");
            return option;
        }
    }
}

namespace Melmedex.Core.Preference
{
    /// <summary>Shows a preference only while another preference has the given value.</summary>
    public class VisibilityContext
    {
        public VisibilityContext(string preferenceName, string value) { PreferenceName = preferenceName; Value = value; }
        public string PreferenceName { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>A category of a preference system, holding preferences and sub-categories.</summary>
    [DataEntity("PreferenceCategory")]
    public class PreferenceCategoryEntity : DataObject
    {
        public PreferenceCategoryEntity(string name, DataObjectContainer container) : base(name, container) { }
        public string SystemName { get; set; }
        public string Label { get; set; }
        public PreferenceCategoryEntity Parent { get; set; }
        public bool IsBranch { get; set; }
        public int Columns { get; set; } = 1;
    }

    /// <summary>Creates the categories and preferences of a preference system. A system's definition is registered
    /// under its name with <see cref="Register"/> and run when the system is loaded.</summary>
    public class PreferenceSystemCreator
    {
        private static readonly Dictionary<string, Action<PreferenceSystemCreator>> Definitions = new Dictionary<string, Action<PreferenceSystemCreator>>();
        private readonly DataObjectContainer _container;

        static PreferenceSystemCreator()
        {
            Register(PreferenceStore.WorkbenchSystemName, DefineWorkbenchPreferences);
        }

        internal PreferenceSystemCreator(DataObjectContainer container, string systemName)
        {
            _container = container;
            SystemName = systemName;
        }

        public string SystemName { get; private set; }

        /// <summary>Registers the definition of the preference system with the given name.</summary>
        public static void Register(string name, Action<PreferenceSystemCreator> define)
        {
            lock (Definitions)
                Definitions[name] = define;
        }

        internal static Action<PreferenceSystemCreator> GetDefinition(string name)
        {
            lock (Definitions)
            {
                Action<PreferenceSystemCreator> define;
                if (!Definitions.TryGetValue(name, out define))
                    throw new ArgumentException("No preference system is registered under the name '" + name + "'.");
                return define;
            }
        }

        public PreferenceCategoryEntity AddCategory(PreferenceCategoryEntity parent, string name, string label)
        {
            return new PreferenceCategoryEntity(name, _container) { SystemName = SystemName, Label = label, Parent = parent };
        }

        public void AddPreference(PreferenceCategoryEntity category, string name, string label, ValueSpec spec, VisibilityContext context)
        {
            if (PreferenceStore.Find(_container, name) != null)
                throw new ArgumentException("The preference '" + name + "' is already defined.");
            var preference = new DataObject(name, _container, PreferenceStore.PreferenceType);
            preference.SetProperty("SystemName", SystemName);
            preference.SetProperty("Category", category);
            preference.SetProperty("Label", label);
            preference.SetProperty("Spec", spec);
            preference.SetProperty("Visibility", context);
            preference.SetProperty("Value", spec.DefaultValue);
        }

        /// <summary>Adds a preference whose visibility is given as { category, preference name, value }.</summary>
        public void AddPreference(PreferenceCategoryEntity category, string name, string label, ValueSpec spec, string[] ctxInfo)
        {
            var context = ctxInfo != null && ctxInfo.Length >= 3 && ctxInfo[1] != null ? new VisibilityContext(ctxInfo[1], ctxInfo[2]) : null;
            AddPreference(category, name, label, spec, context);
        }

        /// <summary>The Workbench's own preferences that the add-ins read, with plain defaults.</summary>
        private static void DefineWorkbenchPreferences(PreferenceSystemCreator creator)
        {
            var project = creator.AddCategory(null, "Project", "Project Management");
            creator.AddPreference(project, "ProjectTemporaryFilesFolder", "Temporary Files Folder", new FilePathSpec { Default = "" }, (VisibilityContext)null);
            creator.AddPreference(project, "ProjectPermanentFilesFolder", "Default Folder for Permanent Files",
                new FilePathSpec { Default = Environment.GetFolderPath(Environment.SpecialFolder.Personal) }, (VisibilityContext)null);
            creator.AddPreference(project, "ShowBetaOptions", "Beta Options", new BooleanSpec { Default = false }, (VisibilityContext)null);

            var geometry = creator.AddCategory(null, "Geometry", "Geometry Import");
            creator.AddPreference(geometry, "GeometryUseSpaceClaimAsPlugin", "Use SpaceClaim as a plug-in", new BooleanSpec { Default = false }, (VisibilityContext)null);
            creator.AddPreference(geometry, "GeometryUseWBLanguageInSpaceClaim", "Use Workbench language in SpaceClaim", new BooleanSpec { Default = false }, (VisibilityContext)null);
            creator.AddPreference(geometry, "GeometryUseWBUnitsInSpaceClaim", "Use Workbench units in SpaceClaim", new BooleanSpec { Default = false }, (VisibilityContext)null);

            var designPoints = creator.AddCategory(geometry, "GeometryImportDPUpdate", "Design Point Update");
            creator.AddPreference(designPoints, "GeometryImportDPUpdateOptimizeToggle", "Optimize design point update", new BooleanSpec { Default = false }, (VisibilityContext)null);
            creator.AddPreference(designPoints, "GeometryImportDPUpdateRestartIntervalToggle", "Restart the editor periodically", new BooleanSpec { Default = false }, (VisibilityContext)null);
            creator.AddPreference(designPoints, "GeometryImportDPUpdateRestartInterval", "Restart interval (design points)",
                new IntegerSpec<uint> { Min = 1, Default = 10 }, new VisibilityContext("GeometryImportDPUpdateRestartIntervalToggle", "True"));
            // Read back as an array whose first item is the chosen option.
            creator.AddPreference(designPoints, "GeometryImportDPUpdateInteractiveOption", "Editor interactivity during update",
                new ValueSpec<string[]> { Default = new[] { "Default" } }, (VisibilityContext)null);
        }
    }

    /// <summary>Keeps the preferences of the loaded systems in a session container of the project.</summary>
    internal static class PreferenceStore
    {
        internal const string WorkbenchSystemName = "Workbench";
        internal const string PreferenceType = "Preference";
        private const string ContainerKey = "Preferences";
        private static readonly List<string> LoadedSystems = new List<string> { WorkbenchSystemName };

        /// <summary>The project's preferences container; made on first use with every system loaded so far.</summary>
        internal static DataObjectContainer For(Project project)
        {
            if (project.HasStaticContainer(ContainerKey))
                return (DataObjectContainer)project.GetContainerObject(project.GetStaticContainer(ContainerKey), ContainerKey);
            var container = new DataObjectContainer(ContainerKey);
            project.AddSessionContainer(ContainerKey, container, ContainerKey, ContainerKey);
            foreach (var name in LoadedSystems.ToList())
                CreateSystem(container, name);
            return container;
        }

        /// <summary>Loads the system into the project (once) and keeps it loaded for projects to come.</summary>
        internal static void Load(Project project, string systemName)
        {
            PreferenceSystemCreator.GetDefinition(systemName);
            var container = For(project);
            if (!LoadedSystems.Contains(systemName))
                LoadedSystems.Add(systemName);
            if (container.GetDataObject(Tuple.Create("PreferenceSystem", systemName)) == null)
                CreateSystem(container, systemName);
        }

        private static void CreateSystem(DataObjectContainer container, string systemName)
        {
            new DataObject(systemName, container, "PreferenceSystem");
            PreferenceSystemCreator.GetDefinition(systemName)(new PreferenceSystemCreator(container, systemName));
        }

        internal static DataObject Find(DataObjectContainer container, string name)
        {
            return container.GetDataObject(Tuple.Create(PreferenceType, name));
        }

        private static DataObject Get(Project project, string name)
        {
            var preference = Find(For(project), name);
            if (preference == null)
                throw new ArgumentException("No loaded preference system defines the preference '" + name + "'.");
            return preference;
        }

        internal static object GetValue(Project project, string name)
        {
            return Get(project, name).GetProperty("Value");
        }

        internal static void SetValue(Project project, string name, object value)
        {
            var preference = Get(project, name);
            project.SetProperty(preference.DataReference, "Value", ((ValueSpec)preference.GetProperty("Spec")).Check(value));
        }

        /// <summary>The project behind a context; the host's contexts all hold a <see cref="Project"/>.</summary>
        internal static Project ProjectOf(IQueryContext context)
        {
            return (Project)context.Project;
        }
    }
}

namespace Melmedex.Core.Preference.Commands
{
    /// <summary>Loads a preference system: runs its registered definition and keeps its preferences with their defaults.</summary>
    public static class LoadPreferencesCommand
    {
        public static void InvokeAndWait(IFullContext context, string systemName)
        {
            PreferenceStore.Load(context.Project, systemName);
        }
    }
}

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>Reads the value of a preference of a loaded system.</summary>
    public static class GetPreferenceValueQuery
    {
        public static object InvokeAndWait(IQueryContext context, string name)
        {
            return PreferenceStore.GetValue(PreferenceStore.ProjectOf(context), name);
        }
    }
}

namespace Melmedex.Addins.Infrastructure.Preferences
{
    public class PreferencesChangedEventArgs : EventArgs
    {
        public PreferencesChangedEventArgs(IFullContext context, string name, Dictionary<string, object> wb1Preferences)
        {
            Context = context; Name = name; WB1Preferences = wb1Preferences;
        }
        public IFullContext Context { get; private set; }

        /// <summary>The preference that changed.</summary>
        public string Name { get; private set; }

        /// <summary>The mapped preferences by their editor names, with their values.</summary>
        public Dictionary<string, object> WB1Preferences { get; private set; }
    }

    /// <summary>Maps Workbench preferences to an editor's preference names, read from a map file:
    /// <code>&lt;PreferenceMap&gt;&lt;Preference Name="ShowBetaOptions" EditorName="PID_Show_Beta_Options"/&gt;...&lt;/PreferenceMap&gt;</code>
    /// and tells when a mapped preference changes.</summary>
    public class PreferenceHandler
    {
        private static readonly List<PreferenceHandler> Handlers = new List<PreferenceHandler>();
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>();

        public event EventHandler<PreferencesChangedEventArgs> PreferencesChanged;

        public void Load(string path)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(path);
            _map.Clear();
            foreach (XmlElement preference in document.DocumentElement.GetElementsByTagName("Preference"))
                _map[preference.GetAttribute("Name")] = preference.GetAttribute("EditorName");
            lock (Handlers)
            {
                if (!Handlers.Contains(this))
                    Handlers.Add(this);
            }
        }

        /// <summary>The mapped preferences that the loaded systems define, by their editor names.</summary>
        public Dictionary<string, object> GetWB1Preferences(IQueryContext context)
        {
            var container = PreferenceStore.For(PreferenceStore.ProjectOf(context));
            var preferences = new Dictionary<string, object>();
            foreach (var entry in _map.Where(e => PreferenceStore.Find(container, e.Key) != null))
                preferences[entry.Value] = GetPreferenceValueQuery.InvokeAndWait(context, entry.Key);
            return preferences;
        }

        /// <summary>Sets a preference (as the host's preferences dialog does) and tells each handler that maps it.</summary>
        public static void SetPreference(IFullContext context, string name, object value)
        {
            PreferenceStore.SetValue(context.Project, name, value);
            List<PreferenceHandler> handlers;
            lock (Handlers)
                handlers = Handlers.Where(h => h._map.ContainsKey(name)).ToList();
            foreach (var handler in handlers)
            {
                var changed = handler.PreferencesChanged;
                if (changed != null)
                    changed(handler, new PreferencesChangedEventArgs(context, name, handler.GetWB1Preferences(context)));
            }
        }
    }
}
