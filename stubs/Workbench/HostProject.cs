// Stand-in for the Workbench host program: saving, opening, archiving and reverting the project through the
// add-ins' persistence, and the framework events that the host raises at those points and at others.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Melmedex.Addins.Infrastructure.Events;
using Melmedex.Addins.Infrastructure.Preferences;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Migration;
using Melmedex.Core.Units.Queries;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Events;
using Melmedex.Units.DataModel;

namespace Melmedex.Host
{
    public partial class Workbench
    {
        public const string ProjectFileName = "project.wbpj";
        public const string FilesFolderName = "project_files";

        /// <summary>The version of the framework that writes project files.</summary>
        public static readonly Version FrameworkVersion = new Version(17, 1, 66, 0);

        private string _savedFolder;

        private void RaiseEvent(Action<FrameworkEventArgs> raise, string name, Dictionary<string, object> data)
        {
            if (name != "EntityModified")
                Output.WriteLine("  event " + name + (data == null ? "" : string.Concat(data.Where(d => d.Value is Array).Select(d => " " + d.Key + " = " + Format(d.Value)))));
            raise(new FrameworkEventArgs(CommandManager.RootContext, new StandardDataEvent(name, data ?? new Dictionary<string, object>())));
        }

        /// <summary>Tells the add-ins of a property set through the data model.</summary>
        private void TellEntityModified(object sender, EntityModifiedEventArgs e)
        {
            var member = (MemberInfo)Project.GetObject(e.Entity).GetType().GetField(e.Property) ?? Project.GetObject(e.Entity).GetType().GetProperty(e.Property);
            var spec = member == null ? null : member.GetCustomAttribute<SpecAttribute>();
            RaiseEvent(FrameworkEvents.Instance.OnEntityModified, "EntityModified", new Dictionary<string, object>
            {
                { "Entity", e.Entity },
                { "Properties", new ReadOnlyCollection<string>(new[] { e.Property }) },
                { "PropertyChangeUsages", new Melmedex.Utilities.Collections.ReadOnlyDictionary<string, SpecUsage>(new Dictionary<string, SpecUsage> { { e.Property, spec == null ? SpecUsage.Default : spec.Usage } }) }
            });
        }

        /// <summary>Tells the add-ins where each cell now stands, after a system came or went.</summary>
        private void TellCoordinateMapChanged()
        {
            View.CoordinateMap.Clear();
            foreach (var cell in Schematic.GetCoordinateMap(Project))
                View.CoordinateMap[cell.Key] = cell.Value;
            FrameworkEvents.Instance.UIEvents.OnViewCoordinateMapChanged(new FrameworkEventArgs(CommandManager.RootContext, new ViewCoordinateMapChangedEvent(View)));
        }

        /// <summary>Saves the project to a folder: the add-ins save theirs, then the project file is written and the project's
        /// files are kept beside it.</summary>
        public void SaveProject(string folder)
        {
            folder = Path.GetFullPath(Path.Combine(SessionFolder, folder));
            RaiseEvent(FrameworkEvents.Instance.OnProjectAboutToSave, "ProjectAboutToSave", null);
            string filesFolder = Path.Combine(folder, FilesFolderName);
            string current = Path.GetFullPath(Project.FileManager.ProjectFilesDirectoryPath);
            if (!string.Equals(current.TrimEnd(Path.DirectorySeparatorChar), filesFolder, StringComparison.Ordinal))
            {
                CopyFolder(current, filesFolder);
                Relink(current, filesFolder);
            }
            Project.FileManager.SetProjectFilePath(Path.Combine(folder, ProjectFileName));

            var context = new PersistenceContext(CommandManager.RootContext);
            foreach (var addin in Addins.Addins.OfType<PersistableAddinBase>())
                addin.Save(null, context, PersistenceScope.Project);

            ProjectFile.Write(Project, Path.Combine(folder, ProjectFileName), FrameworkVersion, filesFolder,
                Addins.Addins.OfType<PersistableAddinBase>().ToDictionary(a => a.GetType().FullName, a => a.Version));
            _savedFolder = folder;
            RaiseEvent(FrameworkEvents.Instance.OnProjectSaved, "ProjectSaved", null);
        }

        /// <summary>Opens a saved project over the current one: each add-in container is made by its add-in and loaded,
        /// the files follow the folder the project is opened from, and a project of an older version is migrated.</summary>
        public void OpenProject(string folder)
        {
            folder = Path.GetFullPath(Path.Combine(SessionFolder, folder));
            string path = Path.Combine(folder, ProjectFileName);
            if (!File.Exists(path))
                throw new CommandException("The folder '" + folder + "' holds no saved project.");
            var stored = ProjectFile.Read(path);

            RaiseEvent(FrameworkEvents.Instance.OnProjectAboutToReplace, "ProjectAboutToReplace", null);
            Project.Clear();
            string filesFolder = Path.Combine(folder, FilesFolderName);
            Project.FileManager.ProjectFilesDirectoryPath = filesFolder;
            Project.PersistedVersion = stored.FrameworkVersion;

            var containers = new List<Tuple<StoredContainer, DataObjectContainer>>();
            var loaded = new List<Tuple<PersistableAddinBase, IDataContainer, DataContainerReference>>();
            foreach (var container in stored.Containers)
            {
                var addin = Addins.GetAddin(container.Type.Split(':')[0]) as PersistableAddinBase;
                var created = addin != null ? addin.CreateContainer(container.Type) : new DataObjectContainer(container.Type);
                var reference = Project.RestoreContainer(created, container.Reference, container.Name, container.Key, container.OutputsLastGenerated, container.SignificantData);
                containers.Add(Tuple.Create(container, (DataObjectContainer)created));
                if (addin != null)
                    loaded.Add(Tuple.Create(addin, created, reference));
            }
            ProjectFile.Restore(Project, containers);
            Project.FileManager.SetProjectFilePath(path);

            var context = new PersistenceContext(CommandManager.RootContext);
            foreach (var addin in loaded)
                addin.Item1.OnContainerLoad(addin.Item2, addin.Item3, context);
            foreach (var addin in Addins.Addins.OfType<PersistableAddinBase>())
            {
                Version savedVersion;
                if (stored.AddinVersions.TryGetValue(addin.GetType().FullName, out savedVersion) && savedVersion < addin.Version)
                    Migrate(addin, savedVersion, context);
            }

            var relinked = Relink(stored.ProjectFilesDirectory, filesFolder);
            _savedFolder = folder;
            RaiseEvent(FrameworkEvents.Instance.OnProjectReplaced, "ProjectReplaced", null);
            if (relinked.Length > 0)
                RaiseEvent(FrameworkEvents.Instance.OnFilesRelinked, "FilesRelinked", new Dictionary<string, object> { { "AffectedFiles", relinked } });
            TellCoordinateMapChanged();
        }

        /// <summary>Migrates an add-in's part of a project saved by an older version: the add-in's Migrate, then the
        /// registered handlers that change entities' property values.</summary>
        private void Migrate(PersistableAddinBase addin, Version savedVersion, PersistenceContext context)
        {
            addin.Migrate(context, PersistenceScope.Project);
            foreach (var handler in Migrations.Handlers.OfType<EntityPropertyValueProjectMigrationHandler>().Where(h => savedVersion < h.TargetPersistableModelVersion))
                foreach (var container in handler.ContainerTypes.SelectMany(Project.GetContainersByType).ToList())
                    foreach (var entity in Project.AllDataObjects(container).Where(o => o.TypeName == handler.EntityType))
                        foreach (var property in entity.BagProperties.Where(p => p.Value is string).ToList())
                        {
                            var value = handler.Migrate(property.Key, (string)property.Value);
                            if (value != (string)property.Value)
                                Project.SetProperty(entity.DataReference, property.Key, value);
                        }
        }

        /// <summary>Points the registered files under one folder at another; gives the files it changed.</summary>
        private DataReference[] Relink(string from, string to)
        {
            if (string.IsNullOrEmpty(from) || string.Equals(Path.GetFullPath(from).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(to).TrimEnd(Path.DirectorySeparatorChar)))
                return new DataReference[0];
            from = Path.GetFullPath(from).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var relinked = new List<DataReference>();
            foreach (var file in GetAllRegisteredFiles())
            {
                var location = (string)Project.GetProperty(file, "Location");
                if (location != null && location.StartsWith(from, StringComparison.Ordinal))
                {
                    Project.SetProperty(file, "Location", Path.Combine(to, location.Substring(from.Length)));
                    relinked.Add(file);
                }
            }
            return relinked.ToArray();
        }

        private IEnumerable<DataReference> GetAllRegisteredFiles()
        {
            return Project.GetContainersByType("FileManagement").SelectMany(c => Project.AllDataObjects(c)).Where(o => o.TypeName == "FileReference").Select(o => o.DataReference).ToList();
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            if (!Directory.Exists(from))
                return;
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, file.Substring(from.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        [HostCall("save-project")]
        private void SaveProjectCall(ArgumentDictionary args)
        {
            SaveProject(Arg<string>(args, "Path"));
            Output.WriteLine("  Saved = " + Project.FileManager.GetProjectFilePath());
        }

        [HostCall("open-project")]
        private void OpenProjectCall(ArgumentDictionary args)
        {
            OpenProject(Arg<string>(args, "Path"));
            Output.WriteLine("  Opened = " + Project.FileManager.GetProjectFilePath());
        }

        /// <summary>Opens the project again as it was last saved.</summary>
        [HostCall("revert-project")]
        private void RevertProjectCall(ArgumentDictionary args)
        {
            if (_savedFolder == null)
                throw new CommandException("The project has not been saved: there is nothing to revert to.");
            RaiseEvent(FrameworkEvents.Instance.OnProjectAboutToRevert, "ProjectAboutToRevert", null);
            OpenProject(_savedFolder);
        }

        /// <summary>Saves the project and packs its folder into one archive file.</summary>
        [HostCall("archive-project")]
        private void ArchiveProjectCall(ArgumentDictionary args)
        {
            if (_savedFolder == null)
                throw new CommandException("The project has not been saved: there is nothing to archive.");
            string archive = Path.GetFullPath(Path.Combine(SessionFolder, Arg<string>(args, "Path")));
            SaveProject(_savedFolder);
            if (File.Exists(archive))
                File.Delete(archive);
            ZipFile.CreateFromDirectory(_savedFolder, archive);
            Output.WriteLine("  Archived = " + archive);
        }

        /// <summary>Unpacks an archive into a folder and opens the project it holds.</summary>
        [HostCall("unarchive-project")]
        private void UnarchiveProjectCall(ArgumentDictionary args)
        {
            string folder = Path.GetFullPath(Path.Combine(SessionFolder, Arg<string>(args, "Folder")));
            if (Directory.Exists(folder))
                throw new CommandException("The folder '" + folder + "' is there already: a project is unarchived into a new folder.");
            ZipFile.ExtractToDirectory(Path.GetFullPath(Path.Combine(SessionFolder, Arg<string>(args, "Path"))), folder);
            OpenProject(folder);
            RaiseEvent(FrameworkEvents.Instance.OnProjectUnarchived, "ProjectUnarchived", null);
            Output.WriteLine("  Opened = " + Project.FileManager.GetProjectFilePath());
        }

        /// <summary>Gives a cell a geometry file under the project's files: the file is registered with the cell's container,
        /// and the cell's geometry properties are set through the data model (made empty when the file is not there yet).</summary>
        [HostCall("set-geometry-file")]
        private void SetGeometryFileCall(ArgumentDictionary args)
        {
            var container = (DataContainerReference)Project.GetProperty(Cell(args["Cell"]), "DataContainer");
            string path = Path.Combine(Project.FileManager.ProjectFilesDirectoryPath, Arg<string>(args, "Path"));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path))
                File.WriteAllText(path, "");
            var file = RegisterFileCommand.InvokeAndWait(CommandManager.RootContext, path, container, null);
            var entity = Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(CommandManager.RootContext, container, "MaterialDesigner").First();
            Project.SetProperty(entity, "GeomFileReference", file);
            Project.SetProperty(entity, "GeometryFilePath", Path.GetFullPath(path));
        }

        /// <summary>Sets an entity's property through the data model, as the properties view does.</summary>
        [HostCall("set-property")]
        private void SetPropertyCall(ArgumentDictionary args)
        {
            var entity = Arg<DataReference>(args, "Entity");
            var current = Project.GetProperty(entity, Arg<string>(args, "Name"));
            var value = args["Value"];
            Project.SetProperty(entity, Arg<string>(args, "Name"), current == null || value == null ? value : CommandManager.ConvertArgument(value, current.GetType()));
        }

        /// <summary>Changes the units of the project's unit system.</summary>
        [HostCall("unit-system")]
        private void UnitSystemCall(ArgumentDictionary args)
        {
            var unitSystem = Project.Bind<UnitSystemEntity>(GetProjectUnitSystemQuery.InvokeAndWait(CommandManager.RootContext));
            foreach (var quantity in unitSystem.Quantities.Select(q => Project.Bind<QuantityEntity>(q)))
            {
                object unit;
                if (args.TryGetValue(quantity.QuantityName, out unit))
                    Project.SetProperty(quantity.DataReference, "Unit", unit);
                Output.WriteLine("  " + quantity.QuantityName + " = " + quantity.Unit);
            }
            RaiseEvent(FrameworkEvents.Instance.OnProjectUnitSystemChanged, "ProjectUnitSystemChanged", null);
        }

        /// <summary>Sets a preference, as the options dialog does: the handlers that map it are told.</summary>
        [HostCall("set-preference")]
        private void SetPreferenceCall(ArgumentDictionary args)
        {
            PreferenceHandler.SetPreference(CommandManager.RootContext, Arg<string>(args, "Name"), args["Value"]);
            Output.WriteLine("  " + args["Name"] + " = " + Format(Melmedex.Core.Preference.Queries.GetPreferenceValueQuery.InvokeAndWait(CommandManager.RootContext, Arg<string>(args, "Name"))));
        }

        /// <summary>Repairs the location of a registered file that has moved.</summary>
        [HostCall("repair-file")]
        private void RepairFileCall(ArgumentDictionary args)
        {
            string from = Path.GetFullPath(Path.Combine(Project.FileManager.ProjectFilesDirectoryPath, Arg<string>(args, "From")));
            string to = Path.GetFullPath(Path.Combine(Project.FileManager.ProjectFilesDirectoryPath, Arg<string>(args, "To")));
            var file = GetRegisteredFileQuery.InvokeAndWait(CommandManager.RootContext, from);
            if (file == null)
                throw new CommandException("No file is registered at '" + from + "'.");
            Project.SetProperty(file, "Location", to);
            RaiseEvent(FrameworkEvents.Instance.OnFilesRepaired, "FilesRepaired", new Dictionary<string, object>
            {
                { "AffectedFiles", new[] { file } }, { "OldFilePaths", new[] { from } }
            });
        }

        /// <summary>Ends the session: the add-ins are told that it is exiting.</summary>
        public void ExitSession()
        {
            RaiseEvent(FrameworkEvents.Instance.OnSessionExiting, "SessionExiting", new Dictionary<string, object> { { "CommandContext", CommandManager.RootContext } });
        }
    }
}
