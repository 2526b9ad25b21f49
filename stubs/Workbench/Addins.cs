// Stand-in for the Workbench framework's add-in infrastructure: add-in base classes, their load and
// unload contexts, persistence contexts, the file-type repository and the migration manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Migration;
using Melmedex.Core.Files;

namespace Melmedex.Core.DataModel
{
    /// <summary>A container of data as the persistence of an add-in sees it.</summary>
    public interface IDataContainer
    {
        string Type { get; }
        IEnumerable<DataReference> GetDataEntitiesByType(string type);
    }
}

namespace Melmedex.Core.DataModel.DataObjects
{
    public partial class DataObjectContainer : IDataContainer
    {
        public IEnumerable<DataReference> GetDataEntitiesByType(string type)
        {
            return GetAllDataObjects().Where(o => o.TypeName == type).Select(o => o.DataReference).ToList();
        }
    }
}

namespace Melmedex.Core.Addins
{
    public abstract class AddinBase
    {
        public virtual Version Version { get { return new Version(1, 0); } }
        public abstract void Load(AddinLoadContext context);
        public abstract void Unload(AddinUnloadContext context);
    }

    /// <summary>An add-in whose containers the project saves and opens.</summary>
    public abstract class PersistableAddinBase : AddinBase
    {
        public abstract PersistenceScope GetContainerPersistenceScope(string containerType);
        public abstract void Clear(PersistenceContext context, PersistenceScope scope);
        public abstract IDataContainer CreateContainer(string typeToCreate);
        public abstract void Load(IStorageObjectReader storage, PersistenceContext context, PersistenceScope scope);
        public abstract void OnContainerLoad(IDataContainer container, DataContainerReference reference, PersistenceContext context);
        public abstract void Save(IStorageObjectWriter storage, PersistenceContext context, PersistenceScope scope);
        public virtual void Migrate(PersistenceContext context, PersistenceScope scope) { }
        public virtual IEnumerable<string> GetFilesToRetainAfterPartialDesignPointUpdate(IQueryContext context, string sourceRootDirectory) { return new List<string>(); }
        public virtual IEnumerable<string> GetFilesToRetainAfterPartialDesignPointUpdate(IQueryContext context, string designPointDirectoryName, IEnumerable<DataContainerReference> forContainers) { return new List<string>(); }
    }

    /// <summary>What the host hands an add-in that it loads.</summary>
    public class AddinLoadContext
    {
        public AddinLoadContext(CommandManager commandManager, FileTypeRepository fileTypes, MigrationManager migrations, AddinManager addins, TemplateRepository templates)
        {
            CommandManager = commandManager; FileTypeRepository = fileTypes; MigrationManager = migrations; AddinManager = addins; TemplateRepository = templates;
        }
        public TemplateRepository TemplateRepository { get; private set; }
        public CommandManager CommandManager { get; private set; }
        public FileTypeRepository FileTypeRepository { get; private set; }
        public MigrationManager MigrationManager { get; private set; }
        public AddinManager AddinManager { get; private set; }
    }

    public class AddinUnloadContext
    {
        public AddinUnloadContext(CommandManager commandManager) { CommandManager = commandManager; }
        public CommandManager CommandManager { get; private set; }
    }

    /// <summary>The add-ins that the host has loaded, by their ids.</summary>
    public class AddinManager
    {
        private readonly Dictionary<string, AddinBase> _addins = new Dictionary<string, AddinBase>();
        public void Add(string id, AddinBase addin) { _addins[id] = addin; }
        public IEnumerable<AddinBase> Addins { get { return _addins.Values; } }
        public AddinBase GetAddin(string id)
        {
            AddinBase addin;
            return _addins.TryGetValue(id, out addin) ? addin : null;
        }
    }
}

namespace Melmedex.Core.Files
{
    public class FileTypeTemplate
    {
        public string Name, Parent, DisplayName, Category, Icon;
        public List<string> Extensions;
        public Dictionary<string, string> Properties;
    }

    /// <summary>The registered file types, each with its extensions.</summary>
    public class FileTypeRepository
    {
        private readonly Dictionary<string, FileTypeTemplate> _templates = new Dictionary<string, FileTypeTemplate>();

        public void RegisterFileTypeTemplate(string name, string parent, string displayName, string category, string icon,
            IEnumerable<string> extensions, Dictionary<string, string> properties)
        {
            if (_templates.ContainsKey(name))
                throw new ArgumentException("The file type '" + name + "' is already registered.");
            _templates[name] = new FileTypeTemplate { Name = name, Parent = parent, DisplayName = displayName, Category = category, Icon = icon, Extensions = extensions.ToList(), Properties = properties };
        }

        public FileTypeTemplate Get(string name)
        {
            FileTypeTemplate template;
            return _templates.TryGetValue(name, out template) ? template : null;
        }

        /// <summary>The file type whose extensions hold the file's extension, else null.</summary>
        public string GetFileTypeOfFile(string path)
        {
            string extension = System.IO.Path.GetExtension(path).TrimStart('.');
            var match = _templates.Values.FirstOrDefault(t => t.Extensions.Any(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase)));
            return match == null ? null : match.Name;
        }
    }
}

namespace Melmedex.Core.Persistence
{
    [Flags]
    public enum PersistenceScope { None = 0, Project = 1, Session = 2, All = 3 }

    public interface IStorageObjectReader { }
    public interface IStorageObjectWriter { }

    /// <summary>What a persistable add-in is handed when the project is saved or opened.</summary>
    public class PersistenceContext
    {
        public PersistenceContext(IFullContext commandContext) { CommandContext = commandContext; }
        public IFullContext CommandContext { get; private set; }
        public Project Project { get { return CommandContext.Project; } }

        /// <summary>Files the container's data object under the add-in's key.</summary>
        public void ReKeyContainer(DataContainerReference reference, string key)
        {
            Project.ReKeyContainer(reference, key);
        }
    }
}

namespace Melmedex.Core.Persistence.Migration
{
    public class EntityPropertyValueMigrationInfo
    {
        public string EntityType { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
    }

    public abstract class ProjectMigrationHandler
    {
        public string Owner { get; protected set; }
        public string Description { get; protected set; }
        public Version TargetPersistableModelVersion { get; set; }
        public Version TargetFrameworkVersion { get; set; }
    }

    /// <summary>Changes the values of an entity's properties in a project saved by an older version.</summary>
    public class EntityPropertyValueProjectMigrationHandler : ProjectMigrationHandler
    {
        private readonly Dictionary<string, Func<EntityPropertyValueMigrationInfo, EntityPropertyValueMigrationInfo>> _changes =
            new Dictionary<string, Func<EntityPropertyValueMigrationInfo, EntityPropertyValueMigrationInfo>>();

        public EntityPropertyValueProjectMigrationHandler(string owner, string description, PersistenceScope scope, string[] containerTypes, string entityType)
        {
            Owner = owner; Description = description; Scope = scope; ContainerTypes = containerTypes; EntityType = entityType;
        }
        public PersistenceScope Scope { get; private set; }
        public string[] ContainerTypes { get; private set; }
        public string EntityType { get; private set; }

        public void RegisterPropertyValueChange(string propertyName, Func<EntityPropertyValueMigrationInfo, EntityPropertyValueMigrationInfo> change)
        {
            _changes[propertyName] = change;
        }

        /// <summary>The value that the property takes in the migrated project.</summary>
        public string Migrate(string propertyName, string value)
        {
            Func<EntityPropertyValueMigrationInfo, EntityPropertyValueMigrationInfo> change;
            if (!_changes.TryGetValue(propertyName, out change))
                return value;
            return change(new EntityPropertyValueMigrationInfo { EntityType = EntityType, PropertyName = propertyName, PropertyValue = value }).PropertyValue;
        }
    }

    public class MigrationManager
    {
        private readonly List<ProjectMigrationHandler> _handlers = new List<ProjectMigrationHandler>();
        public void RegisterMigrationHandler(ProjectMigrationHandler handler) { _handlers.Add(handler); }
        public IEnumerable<ProjectMigrationHandler> Handlers { get { return _handlers; } }
    }
}

namespace Melmedex.Core
{
    /// <summary>Names a thing after the type that owns it.</summary>
    public static class Owned
    {
        public static string By<T>(string name) { return typeof(T).FullName + ":" + name; }
    }
}

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Saves the project where the host keeps it.</summary>
    public static class SaveCommand
    {
        /// <summary>What the host does to save its project; none until the host can save.</summary>
        public static Action<IFullContext> Save;

        public static void InvokeAndWait(IFullContext context)
        {
            if (Save == null)
                throw new InvalidOperationException("The project cannot be saved: it has no folder to be saved to.");
            Save(context);
        }
    }
}
