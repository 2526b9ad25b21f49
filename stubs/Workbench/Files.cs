// Stand-in for the Workbench framework's file management: the project's file manager (project files
// directory, design point directories, backups), registered files and file types as data objects,
// the file commands and queries, and the data transfer providers that hand files between systems.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Files;

namespace Melmedex.Core.DataModel
{
    /// <summary>A set of entity references, as the framework's queries return them.</summary>
    public class DataReferenceSet : HashSet<DataReference>
    {
        public DataReferenceSet() { }
        public DataReferenceSet(IEnumerable<DataReference> references) : base(references) { }
    }
}

namespace Melmedex.Core.DataModel.ProjectSystem
{
    public partial class Project
    {
        private FileManager _fileManager;

        /// <summary>The manager of the project's files and directories.</summary>
        public FileManager FileManager
        {
            get { return _fileManager ?? (_fileManager = new FileManager(this)); }
        }
    }
}

namespace Melmedex.Core.FileManagement
{
    /// <summary>Gives a query context's read-only project its file manager.</summary>
    public static class ReadDataModelFileManagerExtensions
    {
        extension(IReadDataModel model)
        {
            public FileManager FileManager
            {
                get { return ((Project)model).FileManager; }
            }
        }
    }

    /// <summary>
    /// The project's files: the project files directory (set by the host), its design point directories,
    /// the backups, and the registered files ("FileReference" data objects with a "Location") and file types
    /// ("FileType" data objects named after the types of the file type repository), held in a host-owned container.
    /// </summary>
    public class FileManager
    {
        internal const string ContainerType = "FileManagement";
        internal const string ContainerKey = "Files";
        internal const string FileReferenceType = "FileReference";
        internal const string FileTypeType = "FileType";

        private static readonly StringComparison PathComparison =
            Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        private static readonly Regex DesignPointName = new Regex("^dp([0-9]+|all)$");

        private readonly Project _project;
        private string _projectFilePath;

        public FileManager(Project project) { _project = project; }

        /// <summary>The directory that holds the project's files; the host sets it.</summary>
        public string ProjectFilesDirectoryPath { get; set; }

        /// <summary>The file types that files resolve through; the host sets it.</summary>
        public FileTypeRepository FileTypeRepository { get; set; }

        /// <summary>The stand-in holds the base design point only.</summary>
        public string BaseDesignPointDirectoryName { get { return "dp0"; } }
        public string DesignPointWorkDirectoryName { get { return BaseDesignPointDirectoryName; } }

        public static string GetGlobalDesignPointDirectoryName() { return "dpall"; }

        /// <summary>Names the project's file once it is saved or opened: the file is registered and the project named.</summary>
        public void SetProjectFilePath(string path)
        {
            var previous = GetProjectFile();
            if (previous != null)
                Unregister(previous, false, false);
            _projectFilePath = path == null ? null : Path.GetFullPath(path);
            if (_projectFilePath != null)
                Register(_projectFilePath, null, null);
        }

        public string GetProjectFilePath() { return _projectFilePath; }

        /// <summary>The registered project file, null while the project has no name.</summary>
        public DataReference GetProjectFile()
        {
            return _projectFilePath == null ? null : FindRegisteredFile(_projectFilePath);
        }

        private string FilesDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(ProjectFilesDirectoryPath))
                    throw new InvalidOperationException("The project files directory is not set.");
                return Path.GetFullPath(ProjectFilesDirectoryPath);
            }
        }

        public string GetDesignPointDirectoryPath(string designPointDirectoryName, bool create)
        {
            string path = Path.Combine(FilesDirectory, designPointDirectoryName);
            if (create)
                Directory.CreateDirectory(path);
            return path;
        }

        public string GetActiveDesignPointDirectoryPath()
        {
            return GetDesignPointDirectoryPath(DesignPointWorkDirectoryName, false);
        }

        /// <summary>The add-in's directory of the system in the active design point, created when missing.</summary>
        public string GetActiveAddinDirectoryPath(string systemDirectoryName, string addinDirectoryName)
        {
            string path = Path.Combine(GetActiveDesignPointDirectoryPath(), systemDirectoryName, addinDirectoryName);
            Directory.CreateDirectory(path);
            return path;
        }

        public string GetUserFilesDirectoryPath() { return Path.Combine(FilesDirectory, "user_files"); }

        /// <summary>This process's temporary directory for the project, created when missing.</summary>
        public string GetProjectTemporaryDirectoryPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "Workbench_" + Process.GetCurrentProcess().Id, "project");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The design point directory (dp0, dp1, ..., dpall) that the file lies in, else null.</summary>
        public string GetDesignPointNameFromFile(string filePath)
        {
            string relative = RelativeToProjectFiles(filePath);
            if (relative == null)
                return null;
            string first = relative.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)[0];
            return DesignPointName.IsMatch(first) ? first : null;
        }

        public bool IsDesignPointFile(string filePath) { return GetDesignPointNameFromFile(filePath) != null; }

        /// <summary>Copies the file into the backup directory.</summary>
        public void BackupFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Copy(filePath, BackupPathOf(filePath), true);
        }

        public void BackupFiles(IEnumerable<string> filePaths)
        {
            foreach (string filePath in filePaths)
                BackupFile(filePath);
        }

        /// <summary>Moves the file into the backup directory.</summary>
        public void MoveFileToBackup(string filePath)
        {
            if (!File.Exists(filePath))
                return;
            string backup = BackupPathOf(filePath);
            if (File.Exists(backup))
                File.Delete(backup);
            File.Move(filePath, backup);
        }

        /// <summary>Where the file goes in the backup directory: its path below the project files directory, else its name.</summary>
        private string BackupPathOf(string filePath)
        {
            string relative = RelativeToProjectFiles(filePath) ?? Path.GetFileName(filePath);
            string backup = Path.Combine(GetProjectTemporaryDirectoryPath(), "backup", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(backup));
            return backup;
        }

        /// <summary>The path below the project files directory, null for a file outside it.</summary>
        private string RelativeToProjectFiles(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(ProjectFilesDirectoryPath))
                return null;
            string root = FilesDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            return full.StartsWith(root, PathComparison) ? full.Substring(root.Length) : null;
        }

        // --- registered files and file types ---

        /// <summary>The host-owned container of files and file types; created on first need when asked to.</summary>
        private DataObjectContainer FilesContainer(bool create)
        {
            var reference = _project.GetContainersByType(ContainerType).FirstOrDefault();
            if (reference != null)
                return (DataObjectContainer)_project.GetContainerObject(reference, ContainerKey);
            if (!create)
                return null;
            var container = new DataObjectContainer(ContainerType);
            _project.AddContainer(container, "Files", ContainerKey);
            return container;
        }

        private IEnumerable<DataObject> Objects(string typeName)
        {
            var container = FilesContainer(false);
            return container == null ? Enumerable.Empty<DataObject>() : container.GetAllDataObjects().Where(o => o.TypeName == typeName);
        }

        internal IEnumerable<DataObject> RegisteredFiles { get { return Objects(FileReferenceType); } }

        internal DataReference FindRegisteredFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            string full = Path.GetFullPath(filePath);
            var file = RegisteredFiles.FirstOrDefault(o => string.Equals((string)o.GetProperty("Location"), full, PathComparison));
            return file == null ? null : file.DataReference;
        }

        internal DataObject FileObject(DataReference file)
        {
            var found = _project.GetObject(file);
            if (found.TypeName != FileReferenceType)
                throw new ArgumentException("The entity '" + file + "' is no registered file.");
            return found;
        }

        /// <summary>Registers the file, or counts one more registration of a file already registered.</summary>
        internal DataReference Register(string filePath, DataContainerReference container, DataReference fileType)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("No file path is given.");
            var existing = FindRegisteredFile(filePath);
            DataObject file;
            if (existing != null)
            {
                file = FileObject(existing);
                file.SetProperty("ReferenceCount", (long)file.GetProperty("ReferenceCount") + 1);
            }
            else
            {
                file = new DataObject(Guid.NewGuid().ToString(), FilesContainer(true), FileReferenceType);
                file.SetProperty("Location", Path.GetFullPath(filePath));
                file.SetProperty("ReferenceCount", 1L);
                file.SetProperty("ContainerAssociations", new List<DataContainerReference>());
            }
            if (fileType != null || existing == null)
                file.SetProperty("FileType", fileType);
            if (container != null)
                Associate(file.DataReference, container);
            return file.DataReference;
        }

        /// <summary>Takes back one registration; the last one removes the file from the project and, when asked,
        /// moves a file of the project files directory to the backup and removes its directory if left empty.</summary>
        internal void Unregister(DataReference fileReference, bool deleteFile, bool deleteEmptyDirectory)
        {
            var file = FileObject(fileReference);
            long count = (long)file.GetProperty("ReferenceCount") - 1;
            file.SetProperty("ReferenceCount", count);
            if (count > 0)
                return;
            file.Container.RemoveDataObject(file);
            string location = (string)file.GetProperty("Location");
            if (!deleteFile || RelativeToProjectFiles(location) == null)
                return;
            MoveFileToBackup(location);
            string directory = Path.GetDirectoryName(location);
            if (deleteEmptyDirectory && Directory.Exists(directory) && !Directory.EnumerateFileSystemEntries(directory).Any()
                && RelativeToProjectFiles(directory) != null)
                Directory.Delete(directory);
        }

        internal List<DataContainerReference> Associations(DataReference file)
        {
            return (List<DataContainerReference>)FileObject(file).GetProperty("ContainerAssociations");
        }

        internal void Associate(DataReference file, DataContainerReference container)
        {
            var associations = Associations(file);
            if (!associations.Contains(container))
                associations.Add(container);
        }

        internal void Disassociate(DataReference file, DataContainerReference container)
        {
            Associations(file).Remove(container);
        }

        /// <summary>The "FileType" entity of a type that the file type repository knows.</summary>
        internal DataReference FileType(string name)
        {
            if (FileTypeRepository == null || FileTypeRepository.Get(name) == null)
                throw new ArgumentException("No file type '" + name + "' is registered.");
            var type = Objects(FileTypeType).FirstOrDefault(o => o.Name == name)
                       ?? new DataObject(name, FilesContainer(true), FileTypeType);
            return type.DataReference;
        }

        /// <summary>The "FileType" entity of the file's extension, null when no type has it.</summary>
        internal DataReference FileTypeOfFile(string filePath)
        {
            string name = FileTypeRepository == null ? null : FileTypeRepository.GetFileTypeOfFile(filePath);
            return name == null ? null : FileType(name);
        }

        /// <summary>Every file below the project files directory.</summary>
        internal IEnumerable<string> AllFiles()
        {
            if (string.IsNullOrEmpty(ProjectFilesDirectoryPath) || !Directory.Exists(ProjectFilesDirectoryPath))
                return Enumerable.Empty<string>();
            return Directory.GetFiles(FilesDirectory, "*", SearchOption.AllDirectories);
        }

        /// <summary>The file at the same place below another design point directory.</summary>
        internal string PathInDesignPoint(string filePath, string designPointDirectoryName)
        {
            string current = GetDesignPointNameFromFile(filePath);
            if (current == null)
                return null;
            string below = RelativeToProjectFiles(filePath).Substring(current.Length).TrimStart(Path.DirectorySeparatorChar);
            return Path.Combine(GetDesignPointDirectoryPath(designPointDirectoryName, false), below);
        }
    }

    /// <summary>Reads the members of a registered file.</summary>
    public static class FileReferenceEntityReader
    {
        /// <summary>How many times the file is registered.</summary>
        public static long GetReferenceCount(DataReference file, IReadDataModel project)
        {
            return (long)project.GetProperty(file, "ReferenceCount");
        }

        public static List<DataContainerReference> GetContainerAssociations(DataReference file, IReadDataModel project)
        {
            return ((List<DataContainerReference>)project.GetProperty(file, "ContainerAssociations")).ToList();
        }
    }
}

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Registers a file of the given type (again, when registered already) and returns its reference.</summary>
    public static class RegisterFileCommand
    {
        public static DataReference InvokeAndWait(IProtectedContext context, string FilePath, DataContainerReference Container, DataReference FileType)
        {
            return context.Project.FileManager.Register(FilePath, Container, FileType);
        }
    }

    /// <summary>Takes back one registration of a file.</summary>
    public static class UnregisterFileCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference File, bool DeleteFile, bool DeleteEmptyDirectory)
        {
            context.Project.FileManager.Unregister(File, DeleteFile, DeleteEmptyDirectory);
        }
    }

    public static class AssociateFileWithContainerCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference File, DataContainerReference Container)
        {
            context.Project.FileManager.Associate(File, Container);
        }
    }

    public static class DisassociateFileWithContainerCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference File, DataContainerReference Container)
        {
            context.Project.FileManager.Disassociate(File, Container);
        }
    }
}

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The registered file at the path, null when none is.</summary>
    public static class GetRegisteredFileQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, string FilePath)
        {
            return context.Project.FileManager.FindRegisteredFile(FilePath);
        }
    }

    /// <summary>Whether the file at the path is registered (and, when a container is given, associated with it).</summary>
    public static class IsFileRegisteredQuery
    {
        public static bool InvokeAndWait(IQueryContext context, DataContainerReference Container, string FilePath)
        {
            var file = context.Project.FileManager.FindRegisteredFile(FilePath);
            return file != null && (Container == null || context.Project.FileManager.Associations(file).Contains(Container));
        }
    }

    /// <summary>The files associated with the container.</summary>
    public static class GetFilesForContainerQuery
    {
        public static DataReferenceSet InvokeAndWait(IQueryContext context, DataContainerReference Container)
        {
            var files = context.Project.FileManager.RegisteredFiles
                .Where(o => ((List<DataContainerReference>)o.GetProperty("ContainerAssociations")).Contains(Container))
                .Select(o => o.DataReference);
            return new DataReferenceSet(files);
        }
    }

    /// <summary>The paths of every file below the project files directory.</summary>
    public static class GetAllFilesQuery
    {
        public static IEnumerable<string> InvokeAndWait()
        {
            return InvokeAndWait(CurrentContext.AsQueryContext);
        }

        public static IEnumerable<string> InvokeAndWait(IQueryContext context)
        {
            return context.Project.FileManager.AllFiles().ToList();
        }
    }

    /// <summary>The file type registered under the name.</summary>
    public static class GetFileTypeQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, string Name)
        {
            return context.Project.FileManager.FileType(Name);
        }
    }

    /// <summary>The file type of the file's extension, null when no registered type has it.</summary>
    public static class GetFileTypeOfFileQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, string FilePath)
        {
            return context.Project.FileManager.FileTypeOfFile(FilePath);
        }
    }

    /// <summary>The registered file at the same place in another design point (the active one when none is named), else null.</summary>
    public static class GetDesignPointFileQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, DataReference File, string DesignPointDirectoryName)
        {
            var files = context.Project.FileManager;
            string location = (string)files.FileObject(File).GetProperty("Location");
            string path = files.PathInDesignPoint(location, DesignPointDirectoryName ?? files.DesignPointWorkDirectoryName);
            return path == null ? null : files.FindRegisteredFile(path);
        }
    }
}

namespace Melmedex.Addins.Infrastructure.DataTransfer
{
    /// <summary>
    /// An entity that hands data to the systems connected to it: each connection is keyed by a Guid
    /// and names the type of data it transfers.
    /// </summary>
    public abstract class DataTransferProvider : DataObject
    {
        /// <summary>A provider made without a container starts in a container of its own that no project holds.</summary>
        protected DataTransferProvider(string name) : base(name, new DataObjectContainer("DataTransfer")) { }

        protected DataTransferProvider(string name, DataObjectContainer container) : base(name, container) { }

        /// <summary>The entity whose data this provider transfers.</summary>
        public DataReference TransferDataObject { get; set; }

        /// <summary>The open connections: key and transferred data type.</summary>
        public Dictionary<Guid, string> DataConnections { get; } = new Dictionary<Guid, string>();

        protected Guid AddDataConnection(string transferDataType)
        {
            var key = Guid.NewGuid();
            DataConnections.Add(key, transferDataType);
            return key;
        }

        protected virtual Guid AcquireDataConnection(string transferDataType)
        {
            return AddDataConnection(transferDataType);
        }

        protected virtual DataReference RetrieveData(Guid connectionKey)
        {
            return TransferDataObject;
        }

        /// <summary>The entity method that a consumer invokes to connect; the new key is handed back in ConnectionKey.</summary>
        public void AcquireDataConnection(DataReference Entity, string DataType, Output<Guid> ConnectionKey)
        {
            ConnectionKey.Set(AcquireDataConnection(DataType));
        }

        /// <summary>The entity method that a consumer invokes to take the data of its connection.</summary>
        public void RetrieveData(DataReference Entity, Guid ConnectionKey, Output<DataReference> Data)
        {
            Data.Set(RetrieveConnectedData(ConnectionKey));
        }

        internal DataReference RetrieveConnectedData(Guid connectionKey)
        {
            if (!DataConnections.ContainsKey(connectionKey))
                throw new ArgumentException("The data connection '" + connectionKey + "' is not open on '" + Name + "'.");
            return RetrieveData(connectionKey);
        }

        internal void ReleaseDataConnection(Guid connectionKey)
        {
            DataConnections.Remove(connectionKey);
        }
    }

    /// <summary>Works the data connections of the providers by their references.</summary>
    public static class TransferDataHelper
    {
        public static DataReference RetrieveData(IQueryContext context, DataReference provider, Guid connectionKey)
        {
            return context.Project.Bind<DataTransferProvider>(provider).RetrieveConnectedData(connectionKey);
        }

        public static void ReleaseDataConnection(IProtectedContext context, DataReference provider, Guid connectionKey)
        {
            context.Project.Bind<DataTransferProvider>(provider).ReleaseDataConnection(connectionKey);
        }
    }
}
