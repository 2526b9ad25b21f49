// Stand-in for the Workbench framework's utilities: list helpers, pairs, the application configuration (module
// root, install directory), translated messages, entity property helpers, and the COM/remoting pieces the add-ins name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Utilities
{
    public static class ListOperations
    {
        /// <summary>The first item; throws when the list is empty.</summary>
        public static T First<T>(IEnumerable<T> items)
        {
            return items.First();
        }

        public static bool IsEmpty<T>(IEnumerable<T> items)
        {
            return !items.Any();
        }

        /// <summary>The first item, else the default when the list is empty.</summary>
        public static T TryFirst<T>(this IEnumerable<T> items)
        {
            return items.FirstOrDefault();
        }
    }

    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second) { First = first; Second = second; }
        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }
    }

    /// <summary>Names a data object by its type and name.</summary>
    public class TypeNamePair : Tuple<string, string>
    {
        public TypeNamePair(string type, string name) : base(type, name) { }
    }

    public static class Pair
    {
        public static Pair<TFirst, TSecond> Make<TFirst, TSecond>(TFirst first, TSecond second)
        {
            return new Pair<TFirst, TSecond>(first, second);
        }
    }

    public class VersionInfo
    {
        public VersionInfo(Version version) { Version = version; }
        public Version Version { get; private set; }
        public string VersionString { get { return Version.ToString(); } }
    }

    /// <summary>Where the host and its modules are. The modules root is the folder named by the
    /// WORKBENCH_MODULES_ROOT environment variable, else the folder of the running host program.</summary>
    public class ApplicationConfiguration
    {
        public const string ModulesRootVariable = "WORKBENCH_MODULES_ROOT";

        private static readonly ApplicationConfiguration Default = new ApplicationConfiguration();

        public static ApplicationConfiguration DefaultConfiguration { get { return Default; } }

        public string ModulesRoot
        {
            get
            {
                var root = Environment.GetEnvironmentVariable(ModulesRootVariable);
                return string.IsNullOrEmpty(root) ? AppDomain.CurrentDomain.BaseDirectory : root;
            }
        }

        /// <summary>The folder of a module, e.g. "Addins/MaterialDesigner", under the modules root.</summary>
        public string GetModuleRoot(string module)
        {
            return Path.GetFullPath(Path.Combine(ModulesRoot, module.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar)));
        }

        public bool IsUnix
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
        }

        /// <summary>The platform folder name of the host's binaries.</summary>
        public string MelmedexPlatform { get { return IsUnix ? "linx64" : "winx64"; } }

        public VersionInfo VersionInfo { get { return new VersionInfo(typeof(ApplicationConfiguration).Assembly.GetName().Version); } }
    }
}

namespace Melmedex.Utilities.Collections
{
    /// <summary>A dictionary that its readers cannot change.</summary>
    public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public ReadOnlyDictionary(IDictionary<TKey, TValue> items) : base(items) { }
    }
}

namespace Melmedex.Core.Locale
{
    /// <summary>Messages by key: the text that a loaded translation gives the key, else the key itself.</summary>
    public static class Message
    {
        internal static readonly Dictionary<string, string> Translations = new Dictionary<string, string>();

        public static string Format(string key, params object[] args)
        {
            string text;
            lock (Translations)
            {
                if (!Translations.TryGetValue(key, out text))
                    text = key;
            }
            return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
        }

        /// <summary>Marks a text for translation; it is handed back as it is.</summary>
        public static string MarkAsTranslatable(string text)
        {
            return text;
        }
    }

    /// <summary>Loads a module's translations from "Translation.txt" in its module root, if there is one:
    /// one "key=text" a line, "\n" in the text for a line break.</summary>
    public static class TranslationFile
    {
        public const string FileName = "Translation.txt";

        public static void LoadTranslation(string module)
        {
            var path = Path.Combine(Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.GetModuleRoot(module), FileName);
            if (!File.Exists(path))
                return;
            foreach (var line in File.ReadAllLines(path))
            {
                int separator = line.IndexOf('=');
                if (separator <= 0 || line.StartsWith("#"))
                    continue;
                lock (Message.Translations)
                    Message.Translations[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
            }
        }
    }
}

namespace Melmedex.Addins.Infrastructure.StaticHelpers
{
    /// <summary>Reads and writes an entity's members by name.</summary>
    public static class DataModelHelper
    {
        public static T GetProperty<T>(IQueryContext context, DataReference entity, string name)
        {
            var value = context.Project.GetProperty(entity, name);
            if (value == null)
                return default(T);
            if (value is T)
                return (T)value;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)Enum.Parse(type, value.ToString());
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static void SetProperty<T>(IFullContext context, DataReference entity, string name, T value)
        {
            using (context.ContainerWriteLock(entity.Container))
                context.Project.SetProperty(entity, name, value);
        }
    }

    public static class ProjectSchematicHelper
    {
        /// <summary>The container's data objects of the given entity type.</summary>
        public static IEnumerable<DataReference> GetDataReferencesByType(IQueryContext context, DataContainerReference container, string entityType)
        {
            // The host's contexts all hold a Project.
            var project = (Project)context.Project;
            return project.GetAllDataReferences(container).Where(r => r.Type == entityType).ToList();
        }
    }

    /// <summary>The install directory: set here, else the WORKBENCH_INSTALL_DIRECTORY environment variable,
    /// else the folder of the running host program.</summary>
    public static class PathHelper
    {
        public const string InstallDirectoryVariable = "WORKBENCH_INSTALL_DIRECTORY";
        private static string _installDirectory;

        public static string InstallDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(_installDirectory))
                    return _installDirectory;
                var setting = Environment.GetEnvironmentVariable(InstallDirectoryVariable);
                return string.IsNullOrEmpty(setting) ? AppDomain.CurrentDomain.BaseDirectory : setting;
            }
            set { _installDirectory = value; }
        }
    }
}

namespace Melmedex.Core.Commands.Standard
{
    public static class GetEntityPropertyQuery
    {
        public static object InvokeAndWait(IQueryContext context, DataReference entity, string name)
        {
            return context.Project.GetProperty(entity, name);
        }

        public static object InvokeAndWait(DataReference entity, string name)
        {
            return InvokeAndWait(CurrentContext.AsQueryContext, entity, name);
        }
    }

    public static class SetEntityPropertyCommand
    {
        public static void InvokeAndWait(IFullContext context, DataReference entity, string name, object value)
        {
            using (context.ContainerWriteLock(entity.Container))
                context.Project.SetProperty(entity, name, value);
        }
    }
}

namespace Melmedex.Common.Interop.DSPartMgr
{
    /// <summary>The CAD plug-in manager's COM interface.</summary>
    public interface IPmPlugInMgr { }

    /// <summary>The CAD plug-in manager's COM class; the stand-in host has no COM server for it.</summary>
    public class DSPlugInMgr { }
}

namespace Melviren.ComponentSystem.Interop
{
    /// <summary>The host's own COM start-up; there is no COM server behind the stand-in.</summary>
    public static class MiniCom
    {
        public static void MelvirenCoInitialize(IntPtr reserved) { }

        public static IntPtr MelvirenCoCreateInstance(Type comClass, IntPtr outer)
        {
            throw new NotSupportedException("The stand-in host has no COM server for " + comClass.Name + ".");
        }
    }
}

namespace Melviren.Common.Utilities
{
    /// <summary>Sets up assembly resolution from the install; the stand-in's assemblies sit beside the host.</summary>
    public static class ResolveHelper
    {
        public static void Initialize() { }
    }
}

namespace Melviren.IPC.Remoting.Common
{
    /// <summary>The lease times of objects that the framework hands out over remoting.</summary>
    public static class RemotingLifeTimes
    {
        public static readonly TimeSpan InitialLeaseTime = TimeSpan.FromMinutes(10);
        public static readonly TimeSpan SponsorshipTimeout = TimeSpan.FromMinutes(2);
        public static readonly TimeSpan RenewOnCallTime = TimeSpan.FromMinutes(10);
    }
}

namespace Melviren.IPC.Remoting.Server
{
    /// <summary>The framework's end of a connection to a remote editor.</summary>
    public interface IServerToClientConnection { }
}

namespace Melmedex.WBDBMigrate.Commands
{
    /// <summary>Creates a project parameter for an entity's property.</summary>
    public static class ClientCreateParameterCommand
    {
        public static DataReference InvokeAndWait(IProtectedContext context, DataReference entity, string propertyName, bool isOutput,
            string expression, string displayText, string expressionId)
        {
            return Melmedex.ParameterManager.ParameterTable.Create(context.Project, entity, propertyName, isOutput, expression, displayText, expressionId).DataReference;
        }
    }
}
