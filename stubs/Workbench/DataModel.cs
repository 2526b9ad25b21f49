// Stand-in for the Workbench framework's project data model: an in-memory project of containers,
// each holding data objects whose members are read and written by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.DataSpecs
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SpecAttribute : Attribute
    {
        public SpecAttribute(ExposureLevel exposure = ExposureLevel.Default, SpecUsage usage = SpecUsage.Default, SpecAccess access = SpecAccess.Default,
            string label = null, string group = null, bool isPersistent = true, object @default = null)
        {
            Exposure = exposure; Usage = usage; Access = access; Label = label; Group = group; IsPersistent = isPersistent; Default = @default;
        }
        public ExposureLevel Exposure { get; set; }
        public SpecUsage Usage { get; set; }
        public SpecAccess Access { get; set; }
        public string Label { get; set; }
        public string Group { get; set; }
        public bool IsPersistent { get; set; }
        public object Default { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum)]
    public class TypeSpecAttribute : Attribute { }

    /// <summary>Describes the members of a data entity's type.</summary>
    public class TypeSpec
    {
        private readonly Dictionary<string, object> _members = new Dictionary<string, object>();
        public TypeSpec(string name) { Name = name; }
        public string Name { get; private set; }
        public void AddMember(string name, object spec) { _members[name] = spec; }
        public object GetMember(string name)
        {
            object spec;
            return _members.TryGetValue(name, out spec) ? spec : null;
        }
    }
}

namespace Melmedex.Core.DataModel
{
    /// <summary>Names an entity: its container, its identifier and its type.</summary>
    public class DataReference
    {
        public DataReference(DataContainerReference container, DataIdentifier dataIdentifier, string type)
        {
            Container = container; DataIdentifier = dataIdentifier; Type = type;
        }

        internal Project Project;

        /// <summary>Whether the entity is still in the project.</summary>
        public bool IsAlive { get { return Project != null && Project.TryBind<DataObjects.DataObject>(this) != null; } }

        public T GetProperty<T>(Melmedex.Core.Commands.IQueryContext context, string name) { return (T)context.Project.GetProperty(this, name); }
        public DataContainerReference Container { get; private set; }
        public DataIdentifier DataIdentifier { get; private set; }
        public string Type { get; private set; }
        public override bool Equals(object obj)
        {
            var other = obj as DataReference;
            return other != null && Equals(Container, other.Container) && Equals(DataIdentifier, other.DataIdentifier);
        }
        public override int GetHashCode() { return (Container == null ? 0 : Container.GetHashCode()) ^ DataIdentifier.GetHashCode(); }
        public override string ToString() { return Container + "/" + DataIdentifier; }
        public static bool operator ==(DataReference a, DataReference b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(DataReference a, DataReference b) { return !(a == b); }
    }

    public class DataIdentifier
    {
        public DataIdentifier(string type, string name, int id) { TypeName = type; Name = name; Id = id; }
        public string TypeName { get; private set; }
        public string Name { get; private set; }
        public int Id { get; private set; }
        public Tuple<string, string> GetTypeNamePair() { return Tuple.Create(TypeName, Name); }
        public override bool Equals(object obj)
        {
            var other = obj as DataIdentifier;
            return other != null && other.TypeName == TypeName && other.Name == Name && other.Id == Id;
        }
        public override int GetHashCode() { return (TypeName + ":" + Name).GetHashCode() ^ Id; }
        public override string ToString() { return TypeName + ":" + Name; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DataEntityAttribute : Attribute
    {
        public DataEntityAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        public Type MemberApplicabilityHandler { get; set; }
        public bool IsParameterizable { get; set; }
        public ExposureLevel Exposure { get; set; }
        public SpecUsage Usage { get; set; }
        public string JournalVariableName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
    public class DataEntityMethodForJournalingAttribute : Attribute
    {
        public DataEntityMethodForJournalingAttribute(string entityType, string methodName, string parameterName = null) { EntityType = entityType; MethodName = methodName; }
        public string EntityType { get; private set; }
        public string MethodName { get; private set; }
    }
}

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Names a container of the project.</summary>
    public class DataContainerReference
    {
        public DataContainerReference(string name, string type) { Name = name; Type = type; }
        public string Name { get; private set; }
        public string Type { get; private set; }
        public override bool Equals(object obj) { var other = obj as DataContainerReference; return other != null && other.Name == Name; }
        public override int GetHashCode() { return Name.GetHashCode(); }
        public override string ToString() { return Name; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataContainerMethodForJournalingAttribute : Attribute
    {
        public DataContainerMethodForJournalingAttribute(string containerType, string methodName) { ContainerType = containerType; MethodName = methodName; }
        public string ContainerType { get; private set; }
        public string MethodName { get; private set; }
    }

    public interface IReadDataModel
    {
        IEnumerable<DataContainerReference> GetContainersByType(string type);
        string GetContainerType(DataContainerReference container);
        IDataContainer GetContainerObject(DataContainerReference container, string key);
        T Bind<T>(DataReference reference) where T : class;
        string GetUniqueSystemDirectoryName(DataContainerReference container);
        T TryBind<T>(DataReference reference) where T : class;
        bool Implements<T>(DataReference reference) where T : class;
        object GetProperty(DataReference reference, string name);
        bool HasContainer(DataContainerReference container);
    }

    /// <summary>The project: its containers, their data objects and what is known about them.</summary>
    public partial class Project : IReadDataModel
    {
        private class ContainerEntry
        {
            public string Name, Type;
            public Dictionary<string, object> Objects = new Dictionary<string, object>();
            public long OutputsLastGenerated;
            public bool SignificantData, Session;
        }

        private readonly Dictionary<DataContainerReference, ContainerEntry> _containers = new Dictionary<DataContainerReference, ContainerEntry>();
        private readonly Dictionary<string, DataContainerReference> _static = new Dictionary<string, DataContainerReference>();
        private int _next;

        public Project() { }

        public event EventHandler<EntityModifiedEventArgs> EntityModified;

        public IEnumerable<DataContainerReference> Containers { get { return _containers.Keys.ToList(); } }

        /// <summary>Adds a container to the project and gives it its reference.</summary>
        public DataContainerReference AddContainer(DataObjectContainer container, string name, string key)
        {
            var reference = new DataContainerReference((name ?? container.Type) + " " + (++_next), container.Type);
            _containers[reference] = new ContainerEntry { Name = name, Type = container.Type };
            _containers[reference].Objects[key] = container;
            container.Attach(this, reference);
            return reference;
        }

        public DataContainerReference AddSessionContainer(string staticKey, DataObjectContainer container, string name, string key)
        {
            var reference = AddContainer(container, name, key);
            _containers[reference].Session = true;
            _static[staticKey] = reference;
            return reference;
        }

        public void RemoveContainer(DataContainerReference container)
        {
            _containers.Remove(container);
            foreach (var key in _static.Where(p => p.Value.Equals(container)).Select(p => p.Key).ToList())
                _static.Remove(key);
        }

        public Version PersistedVersion { get; set; } = new Version(17, 1, 1, 0);

        /// <summary>Files the container's data object container under a new key.</summary>
        public void ReKeyContainer(DataContainerReference container, string key)
        {
            var entry = Entry(container);
            var held = entry.Objects.Values.OfType<DataObjectContainer>().FirstOrDefault();
            entry.Objects.Clear();
            if (held != null)
                entry.Objects[key] = held;
        }

        public bool IsSessionContainer(DataContainerReference container) { return Entry(container).Session; }
        public string GetContainerKey(DataContainerReference container) { return Entry(container).Objects.Keys.First(); }

        /// <summary>Puts a container read from a project file back, under its saved reference.</summary>
        public DataContainerReference RestoreContainer(IDataContainer container, string referenceName, string name, string key, long outputsLastGenerated, bool significantData)
        {
            var reference = new DataContainerReference(referenceName, container.Type);
            _containers[reference] = new ContainerEntry { Name = name, Type = container.Type, OutputsLastGenerated = outputsLastGenerated, SignificantData = significantData };
            _containers[reference].Objects[key] = container;
            var objects = container as DataObjectContainer;
            if (objects != null)
                objects.Attach(this, reference);
            int number;
            if (int.TryParse(referenceName.Split(' ').Last(), out number))
                _next = Math.Max(_next, number);
            return reference;
        }

        /// <summary>Takes every container out of the project but the session's.</summary>
        public void Clear()
        {
            foreach (var container in _containers.Where(p => !p.Value.Session).Select(p => p.Key).ToList())
                RemoveContainer(container);
        }

        public DataContainerReference FindContainer(string referenceName, string type)
        {
            return _containers.Keys.FirstOrDefault(c => c.Name == referenceName) ?? new DataContainerReference(referenceName, type);
        }

        /// <summary>The reference of the entity that a project file names, else a reference to no entity.</summary>
        public DataReference FindReference(string containerName, string type, string name, int id)
        {
            var container = _containers.Keys.FirstOrDefault(c => c.Name == containerName);
            var found = container == null ? null : AllDataObjects(container).FirstOrDefault(o => o.Id == id && o.IdentifierName == name);
            return found != null ? found.DataReference : new DataReference(container, new DataIdentifier(type, name, id), type);
        }

        public bool HasStaticContainer(string key) { return _static.ContainsKey(key); }
        public DataContainerReference GetStaticContainer(string key) { return _static[key]; }
        public bool HasContainer(DataContainerReference container) { return container != null && _containers.ContainsKey(container); }
        public string GetContainerName(DataContainerReference container) { return Entry(container).Name; }

        public IEnumerable<DataContainerReference> GetContainersByType(string type)
        {
            return _containers.Where(p => p.Value.Type == type).Select(p => p.Key).ToList();
        }

        public string GetContainerType(DataContainerReference container) { return Entry(container).Type; }

        public IDataContainer GetContainerObject(DataContainerReference container, string key)
        {
            object value;
            return Entry(container).Objects.TryGetValue(key, out value) ? value as IDataContainer : null;
        }

        private ContainerEntry Entry(DataContainerReference container)
        {
            ContainerEntry entry;
            if (container == null || !_containers.TryGetValue(container, out entry))
                throw new ArgumentException("The container '" + container + "' is not in the project.");
            return entry;
        }

        /// <summary>Every data object of the containers of the project.</summary>
        public IEnumerable<DataObject> AllDataObjects(DataContainerReference container)
        {
            return Entry(container).Objects.Values.OfType<DataObjectContainer>().SelectMany(c => c.GetAllDataObjects());
        }

        public IEnumerable<DataReference> GetAllDataReferences(DataContainerReference container)
        {
            return AllDataObjects(container).Select(o => o.DataReference).ToList();
        }

        public DataObject GetObject(DataReference reference)
        {
            if (reference == null)
                throw new ArgumentNullException("reference");
            var found = HasContainer(reference.Container) ? AllDataObjects(reference.Container).FirstOrDefault(o => o.DataReference.Equals(reference)) : null;
            if (found == null)
                throw new ArgumentException("The entity '" + reference + "' is not in the project.");
            return found;
        }

        public T Bind<T>(DataReference reference) where T : class
        {
            var bound = GetObject(reference) as T;
            if (bound == null)
                throw new InvalidCastException("The entity '" + reference + "' is no " + typeof(T).Name + ".");
            return bound;
        }

        public T TryBind<T>(DataReference reference) where T : class
        {
            try { return GetObject(reference) as T; }
            catch (ArgumentException) { return null; }
        }

        public bool Implements<T>(DataReference reference) where T : class { return TryBind<T>(reference) != null; }

        public object GetProperty(DataReference reference, string name) { return GetObject(reference).GetProperty(name); }

        private readonly List<EntityModifiedEventArgs> _modifications = new List<EntityModifiedEventArgs>();
        private int _commandDepth;

        /// <summary>Sets a property through the data model. The change is told when no command runs, else when the outermost command ends.</summary>
        public void SetProperty(DataReference reference, string name, object value)
        {
            GetObject(reference).SetProperty(name, value);
            _modifications.Add(new EntityModifiedEventArgs(reference, name));
            if (_commandDepth == 0)
                TellModifications();
        }

        internal void CommandStarted() { _commandDepth++; }

        internal void CommandEnded()
        {
            if (--_commandDepth == 0)
                TellModifications();
        }

        private void TellModifications()
        {
            var modifications = _modifications.ToList();
            _modifications.Clear();
            foreach (var modification in modifications)
                if (EntityModified != null)
                    EntityModified(this, modification);
        }

        public Dictionary<string, object> GetProperties(DataReference reference) { return GetObject(reference).GetProperties(); }

        public void SetProperties(DataReference reference, Dictionary<string, object> properties)
        {
            foreach (var property in properties)
                SetProperty(reference, property.Key, property.Value);
        }

        public long GetOutputsLastGeneratedTime(DataContainerReference container) { return Entry(container).OutputsLastGenerated; }
        public void SignalOutputsGenerated(DataContainerReference container) { Entry(container).OutputsLastGenerated = DateTime.Now.Ticks; }
        public bool ContainsSignificantData(DataContainerReference container) { return Entry(container).SignificantData; }
        public void SetContainsSignificantData(DataContainerReference container) { Entry(container).SignificantData = true; }
        public void StartTrackingSignificantData(DataContainerReference container) { Entry(container).SignificantData = false; }
        public void ResetForClean(DataContainerReference container) { Entry(container).OutputsLastGenerated = 0; }
        public void SignalModified(DataContainerReference container) { Entry(container); }
        public void SignalRefreshed(DataContainerReference container) { Entry(container); }
        public string GetUniqueSystemDirectoryName(DataContainerReference container)
        {
            return Melmedex.ProjectSchematic.Queries.GetUniqueSystemDirectoryNameForContainerQuery.InvokeAndWait(Melmedex.Core.Commands.CurrentContext.AsQueryContext, container);
        }

        /// <summary>A lock on a container while a command writes it.</summary>
        public IDisposable Lock(DataContainerReference container)
        {
            if (container != null)
                Entry(container);
            return new LockRelease();
        }

        /// <summary>Commands run one at a time in the host, so a lock holds nothing back.</summary>
        private class LockRelease : IDisposable
        {
            public void Dispose() { }
        }
    }

    public class EntityModifiedEventArgs : EventArgs
    {
        public EntityModifiedEventArgs(DataReference entity, string property) { Entity = entity; Property = property; }
        public DataReference Entity { get; private set; }
        public string Property { get; private set; }
    }
}

namespace Melmedex.Core.DataModel.DataObjects
{
    /// <summary>Holds the data objects of one container.</summary>
    public partial class DataObjectContainer
    {
        private readonly List<DataObject> _objects = new List<DataObject>();

        public DataObjectContainer(string type) { Type = type; }
        public string Type { get; private set; }
        public DataContainerReference ContainerReference { get; private set; }
        public Project Project { get; private set; }

        internal void Attach(Project project, DataContainerReference reference) { Project = project; ContainerReference = reference; }

        public string Name { get { return Project == null ? null : Project.GetContainerName(ContainerReference); } }
        public void SignalOutputsGenerated() { Project.SignalOutputsGenerated(ContainerReference); }
        public void SignalRefreshed() { Project.SignalRefreshed(ContainerReference); }

        public void AddDataObject(DataObject dataObject) { if (!_objects.Contains(dataObject)) _objects.Add(dataObject); }
        public void RemoveDataObject(DataObject dataObject) { _objects.Remove(dataObject); }
        public IEnumerable<DataObject> GetAllDataObjects() { return _objects.ToList(); }
        public DataObject GetDataObject(Tuple<string, string> typeNamePair) { return _objects.FirstOrDefault(o => o.TypeName == typeNamePair.Item1 && o.IdentifierName == typeNamePair.Item2); }
        public IEnumerable<T> GetDataObjectsByType<T>() where T : DataObject { return _objects.OfType<T>().ToList(); }
    }

    /// <summary>An entity of the data model. Its members are read and written by name; a name that is no
    /// member of the class is held in the object's own property bag.</summary>
    public partial class DataObject
    {
        private static int _nextId;
        private Dictionary<string, object> _bag = new Dictionary<string, object>();

        public DataObject(string name, DataObjectContainer container) : this(name, container, null) { }

        public DataObject(string name, DataObjectContainer container, string typeName)
        {
            var entity = GetType().GetCustomAttribute<DataEntityAttribute>();
            TypeName = typeName ?? (entity != null ? entity.Name : GetType().Name);
            Name = name;
            IdentifierName = name;
            for (int n = 2; container.GetDataObject(Tuple.Create(TypeName, IdentifierName)) != null; n++)
                IdentifierName = name + " " + n;
            Id = ++_nextId;
            Container = container;
            container.AddDataObject(this);
        }

        /// <summary>Tells apart objects of one type and name.</summary>
        public int Id { get; private set; }

        /// <summary>The name that identifies the object among those of its type in its container: its name, numbered
        /// when the container holds another of that type and name.</summary>
        public string IdentifierName { get; private set; }

        /// <summary>The properties held in the object's bag.</summary>
        public IEnumerable<KeyValuePair<string, object>> BagProperties { get { return _bag.ToList(); } }

        /// <summary>An object read from a project file: made by its (name, container) constructor where it has one.</summary>
        public static DataObject Restore(Type type, string name, string identifierName, string typeName, int id, DataObjectContainer container)
        {
            DataObject dataObject;
            if (type == typeof(DataObject))
                dataObject = new DataObject(name, container, typeName);
            else if (type.GetConstructor(new[] { typeof(string), typeof(DataObjectContainer) }) != null)
                dataObject = (DataObject)Activator.CreateInstance(type, name, container);
            else
            {
                dataObject = (DataObject)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                dataObject._bag = new Dictionary<string, object>();
                dataObject.Name = name;
                dataObject.Container = container;
                container.AddDataObject(dataObject);
            }
            dataObject.TypeName = typeName;
            dataObject.IdentifierName = identifierName;
            dataObject.Id = id;
            dataObject._reference = null;
            _nextId = Math.Max(_nextId, id);
            return dataObject;
        }

        /// <summary>A copy of the object, with its members and properties, added to another container.</summary>
        public DataObject CopyTo(DataObjectContainer container)
        {
            var copy = (DataObject)MemberwiseClone();
            copy._bag = new Dictionary<string, object>(_bag);
            copy.Id = ++_nextId;
            copy._reference = null;
            copy.Container = container;
            container.AddDataObject(copy);
            return copy;
        }

        public string Name { get; private set; }
        public string TypeName { get; private set; }
        public DataObjectContainer Container { get; private set; }
        private DataReference _reference;

        /// <summary>The object's one reference, so that references to one entity are one object.</summary>
        public DataReference DataReference
        {
            get
            {
                if (_reference == null || !Equals(_reference.Container, Container.ContainerReference) || _reference.Project != Container.Project)
                    _reference = new DataReference(Container.ContainerReference, new DataIdentifier(TypeName, IdentifierName, Id), TypeName) { Project = Container.Project };
                return _reference;
            }
        }
        public DataReference GetDataReference() { return DataReference; }
        public string TypeString { get { return TypeName; } }

        private MemberInfo Member(string name)
        {
            return (MemberInfo)GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance) ?? GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        }

        public virtual object GetProperty(string name)
        {
            var member = Member(name);
            if (member is FieldInfo) return ((FieldInfo)member).GetValue(this);
            if (member is PropertyInfo) return ((PropertyInfo)member).GetValue(this);
            object value;
            if (_bag.TryGetValue(name, out value)) return value;
            throw new ArgumentException("The entity '" + TypeName + "' has no property '" + name + "'.");
        }

        public virtual void SetProperty(string name, object value)
        {
            var member = Member(name);
            if (member is FieldInfo) ((FieldInfo)member).SetValue(this, value);
            else if (member is PropertyInfo) ((PropertyInfo)member).SetValue(this, value);
            else _bag[name] = value;
        }

        /// <summary>The members marked [Spec] and the bag, by name.</summary>
        public Dictionary<string, object> GetProperties()
        {
            var properties = new Dictionary<string, object>(_bag);
            foreach (var member in GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.GetCustomAttribute<SpecAttribute>() != null))
                properties[member.Name] = GetProperty(member.Name);
            return properties;
        }
    }
}

namespace Melmedex.Core.DataModel.DataObjects
{
    /// <summary>Copies the data objects of some types from one container to another.</summary>
    public class StandardDataObjectReplicator
    {
        private readonly DataObjectContainer _source, _target;

        public StandardDataObjectReplicator(DataObjectContainer source, DataObjectContainer target, Project project) { _source = source; _target = target; }

        public void Replicate(IEnumerable<string> types)
        {
            var wanted = new HashSet<string>(types);
            foreach (var dataObject in _source.GetAllDataObjects().Where(o => wanted.Contains(o.TypeName)))
                dataObject.CopyTo(_target);
        }
    }
}
