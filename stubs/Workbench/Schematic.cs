// Stand-in for the Workbench framework's project schematic: systems and their components as data objects of
// a host-owned container, the connections from source containers to consumer containers, and the
// schematic's queries, which answer from them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Data;
using Melmedex.ProjectSchematic.Queries;

namespace Melmedex.ProjectSchematic
{
    /// <summary>The state of a component. Names of one state share its value (the add-ins' int ObjectState).</summary>
    public enum State
    {
        Fresh = 0, UpToDate = 0, Healthy = 0, Invalid = 0,
        OutPutExpired = 1, Valid = 1,
        Pending = 2, InProcess = 2, NeedsUpdate = 2, UpdateRequired = 2, ObjectStateNeedsRefreshOrUpdate = 2, Editing = 2,
        Warning = 3, Suprressed = 3,
        Error = 4, RefreshRequired = 4,
        Outdated = 5, Blocked = 5, Unfulfilled = 5, NeverSolved = 5,
        Obsolete = 6, WarningExists = 6,
        Compat = 7, ErrorExists = 7,
        Dormant = 8, NotDefined = 8, NotSet = 8, Unknown = 8
    }

    /// <summary>The properties of the systems that hold a container: each name with one value a system.</summary>
    public class SystemPropertyDictionary : Dictionary<string, List<string>> { }

    /// <summary>The source containers of a container, by the type of the data transferred.</summary>
    public class SourceContainerDictionary : Dictionary<string, List<DataContainerReference>> { }

    /// <summary>A cell of the schematic: the system's column (from 0) and the component's row (from 1).</summary>
    public class Coordinate
    {
        public Coordinate(int column, int row) { Column = column; Row = row; }
        public int Column { get; private set; }
        public int Row { get; private set; }
    }

    public static class IDManager
    {
        /// <summary>The cell's label: the column's letters (A..Z, AA..) and the row, e.g. "B2".</summary>
        public static string GetAlphabeticLabelFromCoordinate(Coordinate coordinate)
        {
            string letters = "";
            for (int n = coordinate.Column + 1; n > 0; n = (n - 1) / 26)
                letters = (char)('A' + (n - 1) % 26) + letters;
            return letters + coordinate.Row;
        }
    }

    public interface IComponentSelection
    {
        /// <summary>Whether the selected component shows another component's data (a shared copy).</summary>
        bool IsSharingSlave();
    }

    /// <summary>A component selected in the schematic.</summary>
    public class ComponentSelection : IComponentSelection
    {
        private readonly IReadDataModel _project;

        public ComponentSelection(IReadDataModel project, DataReference component) { _project = project; Component = component; }

        public DataReference Component { get; private set; }

        public bool IsSharingSlave() { return (ComponentShare)_project.GetProperty(Component, "DataSharing") == ComponentShare.Proxy; }
    }

    /// <summary>The schematic of a project: the host adds systems, their components and the connections
    /// between component containers here; the queries read them back.</summary>
    public static class Schematic
    {
        public const string ContainerType = "ProjectSchematic";
        private const string Key = "ProjectSchematic";

        /// <summary>The schematic's container of the project, added on first use.</summary>
        public static DataObjectContainer GetContainer(Project project)
        {
            var container = FindContainer(project);
            if (container == null)
            {
                container = new DataObjectContainer(ContainerType);
                project.AddContainer(container, "Schematic", Key);
            }
            return container;
        }

        /// <summary>Adds a system. Its unique directory name is the abbreviation, numbered from the second on (SYS, SYS-1, ...).</summary>
        public static DataReference AddSystem(Project project, string displayText, string systemType, string abbreviation, Dictionary<string, string> attributes)
        {
            var container = GetContainer(project);
            var taken = new HashSet<string>(Systems(container).Select(s => (string)s.GetProperty("UniqueSystemDirectoryName")));
            string directory = abbreviation;
            for (int n = 1; taken.Contains(directory); n++)
                directory = abbreviation + "-" + n;

            var system = new DataObject(directory, container, "System");
            system.SetProperty("DisplayText", displayText);
            system.SetProperty("SystemType", systemType);
            system.SetProperty("SystemTypeAbbreviation", abbreviation);
            system.SetProperty("UniqueSystemDirectoryName", directory);
            system.SetProperty("Attributes", attributes == null ? new Dictionary<string, string>() : new Dictionary<string, string>(attributes));
            system.SetProperty("Components", new List<DataReference>());
            system.SetProperty("ContainsContainers", new List<DataContainerReference>());
            return system.DataReference;
        }

        /// <summary>Adds a component to the system, holding the data container. A container that another component
        /// holds already is shared: the first component is its master, the new one a proxy.</summary>
        public static DataReference AddComponent(Project project, DataReference system, string displayText, DataContainerReference dataContainer, string statusQuery, bool unshareable)
        {
            var container = GetContainer(project);
            var systemObject = project.GetObject(system);
            var components = (List<DataReference>)systemObject.GetProperty("Components");

            var master = Components(container).FirstOrDefault(c => Equals(c.GetProperty("DataContainer"), dataContainer));
            var component = new DataObject(system.DataIdentifier.Name + "/" + displayText, container, "Component");
            component.SetProperty("DisplayText", displayText);
            component.SetProperty("System", system);
            component.SetProperty("DataContainer", dataContainer);
            component.SetProperty("StatusQuery", statusQuery);
            component.SetProperty("Unshareable", unshareable);
            component.SetProperty("DataSharing", master == null ? ComponentShare.Unshared : ComponentShare.Proxy);
            if (master != null)
                master.SetProperty("DataSharing", ComponentShare.Master);

            components.Add(component.DataReference);
            var held = (List<DataContainerReference>)systemObject.GetProperty("ContainsContainers");
            if (!held.Contains(dataContainer))
                held.Add(dataContainer);
            return component.DataReference;
        }

        /// <summary>Connects a source container to a consumer container for the transfer of one type of data.</summary>
        public static void Connect(Project project, DataContainerReference source, DataContainerReference consumer, string transferType)
        {
            var container = GetContainer(project);
            if (Connections(container).Any(c => IsConnection(c, source, consumer, transferType)))
                return;
            var connection = new DataObject("Connection " + Guid.NewGuid().ToString("N"), container, "Connection");
            connection.SetProperty("Source", source);
            connection.SetProperty("Consumer", consumer);
            connection.SetProperty("TransferType", transferType);
        }

        public static void Disconnect(Project project, DataContainerReference source, DataContainerReference consumer, string transferType)
        {
            var container = GetContainer(project);
            foreach (var connection in Connections(container).Where(c => IsConnection(c, source, consumer, transferType)).ToList())
                container.RemoveDataObject(connection);
        }

        /// <summary>The system's properties, its attributes among them, each with its one value.</summary>
        public static SystemPropertyDictionary GetSystemProperties(IReadDataModel project, DataReference system)
        {
            var properties = new SystemPropertyDictionary();
            AddSystemProperties(properties, project.Bind<DataObject>(system));
            return properties;
        }

        /// <summary>Where each component's container shows in the schematic: one cell a component holding it.</summary>
        public static Dictionary<DataContainerReference, List<Coordinate>> GetCoordinateMap(IReadDataModel project)
        {
            var map = new Dictionary<DataContainerReference, List<Coordinate>>();
            var container = FindContainer(project);
            if (container == null)
                return map;
            int column = 0;
            foreach (var system in Systems(container))
            {
                int row = 1;
                foreach (var component in (List<DataReference>)system.GetProperty("Components"))
                {
                    var dataContainer = (DataContainerReference)project.GetProperty(component, "DataContainer");
                    List<Coordinate> cells;
                    if (!map.TryGetValue(dataContainer, out cells))
                        map[dataContainer] = cells = new List<Coordinate>();
                    cells.Add(new Coordinate(column, row++));
                }
                column++;
            }
            return map;
        }

        internal static DataObjectContainer FindContainer(IReadDataModel project)
        {
            var reference = project.GetContainersByType(ContainerType).FirstOrDefault();
            return reference == null ? null : project.GetContainerObject(reference, Key) as DataObjectContainer;
        }

        internal static IEnumerable<DataObject> Systems(DataObjectContainer container) { return OfType(container, "System"); }
        internal static IEnumerable<DataObject> Components(DataObjectContainer container) { return OfType(container, "Component"); }
        internal static IEnumerable<DataObject> Connections(DataObjectContainer container) { return OfType(container, "Connection"); }

        private static IEnumerable<DataObject> OfType(DataObjectContainer container, string type)
        {
            return container == null ? Enumerable.Empty<DataObject>() : container.GetAllDataObjects().Where(o => o.TypeName == type);
        }

        /// <summary>The components that hold the container, the master (or unshared one) first.</summary>
        internal static IEnumerable<DataObject> ComponentsHolding(IReadDataModel project, DataContainerReference dataContainer)
        {
            return Components(FindContainer(project))
                .Where(c => Equals(c.GetProperty("DataContainer"), dataContainer))
                .OrderBy(c => (ComponentShare)c.GetProperty("DataSharing") == ComponentShare.Proxy ? 1 : 0);
        }

        internal static void AddSystemProperties(SystemPropertyDictionary properties, DataObject system)
        {
            var values = new Dictionary<string, string>((Dictionary<string, string>)system.GetProperty("Attributes"));
            foreach (var name in new[] { "DisplayText", "SystemType", "SystemTypeAbbreviation", "UniqueSystemDirectoryName" })
                values[name] = (string)system.GetProperty(name);
            foreach (var pair in values)
            {
                List<string> list;
                if (!properties.TryGetValue(pair.Key, out list))
                    properties[pair.Key] = list = new List<string>();
                list.Add(pair.Value);
            }
        }

        private static bool IsConnection(DataObject connection, DataContainerReference source, DataContainerReference consumer, string transferType)
        {
            return Equals(connection.GetProperty("Source"), source) && Equals(connection.GetProperty("Consumer"), consumer)
                && (string)connection.GetProperty("TransferType") == transferType;
        }
    }
}

namespace Melmedex.ProjectSchematic.Data
{
    public enum ComponentShare { Unshared, Master, Proxy }
}

namespace Melmedex.ProjectSchematic.Queries
{
    /// <summary>A component's state and the help topic that explains it.</summary>
    public class ComponentState
    {
        public ComponentState(State state, string quickHelpId) { State = state; QuickHelpId = quickHelpId; }
        public State State { get; private set; }
        public string QuickHelpId { get; private set; }
        public override string ToString() { return State.ToString(); }
    }

    public static class GetSystemForUniqueSystemDirectoryNameQuery
    {
        /// <summary>The system whose unique directory name is the given one, else null.</summary>
        public static DataReference InvokeAndWait(IQueryContext context, string uniqueSystemDirectoryName)
        {
            var system = Schematic.Systems(Schematic.FindContainer(context.Project))
                .FirstOrDefault(s => (string)s.GetProperty("UniqueSystemDirectoryName") == uniqueSystemDirectoryName);
            return system == null ? null : system.DataReference;
        }
    }

    public static class GetMasterComponentForContainerQuery
    {
        /// <summary>The component that owns the container, else null.</summary>
        public static DataReference InvokeAndWait(IQueryContext context, DataContainerReference container)
        {
            var master = Schematic.ComponentsHolding(context.Project, container).FirstOrDefault();
            return master == null ? null : master.DataReference;
        }
    }

    public static class GetSystemForComponentQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, DataReference component)
        {
            return (DataReference)context.Project.GetProperty(component, "System");
        }
    }

    public static class GetComponentsForContainerQuery
    {
        /// <summary>The components that hold the container: its master (or unshared) component, and its proxies when asked.</summary>
        public static ReadOnlyCollection<DataReference> InvokeAndWait(IQueryContext context, DataContainerReference container, bool includeProxies)
        {
            return Schematic.ComponentsHolding(context.Project, container)
                .Where(c => includeProxies || (ComponentShare)c.GetProperty("DataSharing") != ComponentShare.Proxy)
                .Select(c => c.DataReference).ToList().AsReadOnly();
        }
    }

    public static class GetSourcesForContainerQuery
    {
        /// <summary>The containers connected to the container as its sources, by transfer type.</summary>
        public static SourceContainerDictionary InvokeAndWait(IQueryContext context, DataContainerReference container)
        {
            var sources = new SourceContainerDictionary();
            foreach (var connection in Schematic.Connections(Schematic.FindContainer(context.Project)))
            {
                if (!Equals(connection.GetProperty("Consumer"), container))
                    continue;
                string transferType = (string)connection.GetProperty("TransferType");
                List<DataContainerReference> list;
                if (!sources.TryGetValue(transferType, out list))
                    sources[transferType] = list = new List<DataContainerReference>();
                var source = (DataContainerReference)connection.GetProperty("Source");
                if (!list.Contains(source))
                    list.Add(source);
            }
            return sources;
        }
    }

    public static class GetModifiedUpstreamContainersQuery
    {
        /// <summary>The source containers whose outputs were generated after the container's own outputs.</summary>
        public static ReadOnlyCollection<DataContainerReference> InvokeAndWait(IQueryContext context, DataContainerReference container)
        {
            return Modified(context, container).SelectMany(p => p.Value).Distinct().ToList().AsReadOnly();
        }

        /// <summary>As above, the modified sources given by transfer type.</summary>
        public static void InvokeAndWait(IQueryContext context, DataContainerReference container, Output<SourceContainerDictionary> modifiedSources)
        {
            modifiedSources.Set(Modified(context, container));
        }

        private static SourceContainerDictionary Modified(IQueryContext context, DataContainerReference container)
        {
            var modified = new SourceContainerDictionary();
            var schematic = Schematic.FindContainer(context.Project);
            if (schematic == null)
                return modified;
            var project = schematic.Project;
            long generated = project.GetOutputsLastGeneratedTime(container);
            foreach (var pair in GetSourcesForContainerQuery.InvokeAndWait(context, container))
            {
                var newer = pair.Value.Where(s => project.HasContainer(s) && project.GetOutputsLastGeneratedTime(s) > generated).ToList();
                if (newer.Count > 0)
                    modified[pair.Key] = newer;
            }
            return modified;
        }
    }

    public static class GetComponentStateQuery
    {
        /// <summary>The component's state: what its status query gives (a query registered by name, with the
        /// arguments Container and State), else the state of its container's outputs against its sources.</summary>
        public static ComponentState InvokeAndWait(IQueryContext context, DataReference component)
        {
            var container = (DataContainerReference)context.Project.GetProperty(component, "DataContainer");
            if (!context.Project.HasContainer(container))
                return new ComponentState(State.Unknown, null);

            string statusQuery = (string)context.Project.GetProperty(component, "StatusQuery");
            if (!string.IsNullOrEmpty(statusQuery))
            {
                var state = new Output<ComponentState>();
                context.InvokeAsync(statusQuery, new ArgumentDictionary { { "Container", container }, { "State", state } }).Wait();
                if (state.IsSet && state.Get() != null)
                    return state.Get();
            }

            if (GetModifiedUpstreamContainersQuery.InvokeAndWait(context, container).Count > 0)
                return new ComponentState(State.RefreshRequired, null);
            var project = Schematic.FindContainer(context.Project).Project;
            return new ComponentState(project.GetOutputsLastGeneratedTime(container) > 0 ? State.UpToDate : State.UpdateRequired, null);
        }
    }

    public static class GetSystemPropertiesForContainerQuery
    {
        /// <summary>The properties of every system that holds the container.</summary>
        public static SystemPropertyDictionary InvokeAndWait(IQueryContext context, DataContainerReference container)
        {
            var properties = new SystemPropertyDictionary();
            foreach (var system in Schematic.Systems(Schematic.FindContainer(context.Project)))
            {
                if (((List<DataContainerReference>)system.GetProperty("ContainsContainers")).Contains(container))
                    Schematic.AddSystemProperties(properties, system);
            }
            return properties;
        }
    }

    public static class GetUniqueSystemDirectoryNameForContainerQuery
    {
        /// <summary>The unique directory name of the system of the container's master component, else null.</summary>
        public static string InvokeAndWait(IQueryContext context, DataContainerReference container)
        {
            var master = GetMasterComponentForContainerQuery.InvokeAndWait(context, container);
            if (master == null)
                return null;
            var system = GetSystemForComponentQuery.InvokeAndWait(context, master);
            return (string)context.Project.GetProperty(system, "UniqueSystemDirectoryName");
        }
    }

    public static class IsComponentUnshareableQuery
    {
        /// <summary>Whether the entity is a component whose data may not be shared with another system.</summary>
        public static bool InvokeAndWait(IQueryContext context, DataReference component)
        {
            var entity = context.Project.TryBind<DataObject>(component);
            return entity != null && entity.TypeName == "Component" && (bool)entity.GetProperty("Unshareable");
        }
    }
}

namespace Melmedex.ProjectSchematic.API.Client { internal static class NamespacePlaceholder { } }
namespace Melmedex.ProjectSchematic.API.Client.Utilities { internal static class NamespacePlaceholder { } }
namespace Melmedex.ProjectSchematic.API.Server { internal static class NamespacePlaceholder { } }
