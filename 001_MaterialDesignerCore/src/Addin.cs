/*
 * Hosts the material designer add-in. Load registers commands, a geometry file type, preferences
 * and a migration rule, and fills the process-wide tables in StaticHelper that Unload later
 * clears. Persistence hooks patch and re-key containers as they load. On a project save, the save
 * command runs for each container with a path inside a per-system MD work folder, under the cached
 * project and design point directories. Static helpers find a container's MaterialDesigner entity,
 * drive its running editor (names, parameters, busy flag, save, close), register and unregister
 * geometry files, and move work files to backup when a cell is reset or deleted. Path helpers read
 * directories cached in StaticHelper, so UpdateCachedProjectFilesDirectoryPath must run before
 * they build a path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using Melmedex;
using Melmedex.Utilities;
using Melmedex.Common.Interop;
using Melmedex.Common.Interop.DSPartMgr;
using Melmedex.Core.Components;
using Melmedex.Core.Datasets;
using Melmedex.Core.Persistence;
using Melmedex.Core.Persistence.Migration;
using Melmedex.MaterialDesigner.Wrapper;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.Units;
using Melmedex.Core.Files;
using Melmedex.Core.Machines;
using Melmedex.Core.Events;
using Melmedex.Core.Addins;
using Melmedex.Core.Preference;
using Melmedex.Core.Preference.Commands;
using Melmedex.Core.Preference.Queries;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.Files.Commands;
using Melmedex.Core.Locale;
using Melmedex.Core.Daemons;
using Melmedex.Core;
using Melmedex.Core.SystemName;
using Melmedex.Core.SystemName.Commands;
using Melmedex.Core.Units.Queries;
using Melmedex.UI;
using Melmedex.Units.Commands;
using Melmedex.Units.DataModel;
using Melmedex.Units.Queries;

using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using Melmedex.ProjectSchematic.Data;
using Melmedex.Addins.Infrastructure;
using Melmedex.Addins.Infrastructure.Preferences;
using Melmedex.Addins.Infrastructure.StaticHelpers;

using Melmedex.MaterialDesigner.Core.Commands;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesigner.Core.Events;
using Melmedex.MaterialDesigner.Core.Queries;
using Melmedex.MaterialDesigner.Core.Infrastructure;
using System.Reflection;
using Melviren.Common.Utilities;
using Melviren.ParameterManager;
using Melmedex.MaterialDesigner.Connector;
using Melviren.WBDBMigrate;
using System.Threading;
using Melviren.ComponentSystem.Interop;
using System.Runtime.Remoting.Lifetime;

namespace Melmedex.MaterialDesigner.Core
{
    public class Addin : PersistableAddinBase, ISponsor
    {
        #region StaticHelper class
        /// <summary>
        /// All members are static, so this state is shared process-wide by every Addin helper
        /// rather than held per editor. The Guid-keyed tables are created in Load and set to null
        /// in Unload, so helpers that look up connections only work between those two calls. The
        /// key is the Guid parsed from an entity's "Guid" string property.
        /// </summary>
        internal class StaticHelper // class to carry around variables associated with each instance of the geometry editor
        {
            /// <summary>
            /// The IsGeometryAppBusy flag of each connection is what
            /// throwExceptionIfGeometryAppBusy and IsSCBusy read and what SetGeometryEditorBusy
            /// writes.
            /// </summary>
            internal static Dictionary<Guid, GeometryApplicationConnectionObject> _GeometryApplicationConnectionObjects;  // object to communicate w/ SC
            internal static Dictionary<Guid, MaterialDesignerCallbackHelper> _SpaceClaimCallbackHelpers;
            /// <summary>
            /// Created lazily by GetPluginMgr and then reused. It stays null on Unix or when
            /// creation throws, and in that case the next call tries again.
            /// </summary>
            internal static Melmedex.Common.Interop.DSPartMgr.IPmPlugInMgr _PlugInMgr = null;  // plugin manager object.  one per process
            /// <summary>
            /// Created lazily by GetDPUpdateMgr. A constructor failure leaves it null, so the next
            /// call retries.
            /// </summary>
            internal static DesignPointUpdateManager _dpUpdateMgr = null;  // object for design point update manager
            internal static Dictionary<Guid, ISpaceClaimHelper> _SpaceClaimHelpers;            
            internal static Dictionary<Guid, ISpaceClaimCallbackHelper> _SCCallbackHelpers;            
            /// <summary>
            /// Maps a file path to a file reference and its repaired path. RegisterGeometryFile
            /// consumes the entry the first time that path is registered: it reuses the stored
            /// reference instead of registering a new file and then removes the entry, so each
            /// entry is used at most once. Unlike the tables above, it is created at type
            /// initialization and is not cleared by Unload.
            /// </summary>
            internal static Dictionary<string, Utilities.Pair<DataReference, string>> unclaimedRepairedFiles = new Dictionary<string, Utilities.Pair<DataReference, string>>();
            /// <summary>
            /// Set by SetCommandContext, returned by GetCommandContext and cleared in Unload.
            /// </summary>
            internal static IFullContext _commandContext = null;
            /// <summary>
            /// Captured in Load. ThrowApplicationBusyExceptionIfAnySCIsBusy uses it because it
            /// takes no context argument.
            /// </summary>
            internal static IProtectedContext RootContext = null;
            /// <summary>
            /// Set by SetGuiOperationContext. SetSystemID dereferences its view without a null
            /// check, so it must be set before that call.
            /// </summary>
            internal static GuiOperationContext _guiOperationContext = null;
            /// <summary>
            /// Cached by UpdateCachedProjectFilesDirectoryPath. GetMDAddinWorkDirectory prefixes
            /// every work path with it, so paths are only as current as the last refresh.
            /// </summary>
            internal static string _projectFilesDirectory = null;
            /// <summary>
            /// Replaced by UpdateCachedDesignPointDirectoryName. Until then, work paths are built
            /// under "dp0".
            /// </summary>
            internal static string _currentDPDirectory = "dp0";
            /// <summary>
            /// Reference to the "GeometryFileType" file type. GetCadFileRef fetches it once and
            /// keeps it for the life of the process.
            /// </summary>
            internal static DataReference _cadFileRef = null;
        }
        #endregion

        #region Init
        /// <summary>
        /// Returned by Version. Load gives the migration handler the same numbers as its target
        /// model version.
        /// </summary>
        private readonly System.Version _MaterialDesignerAddinVersion;
        /// <summary>
        /// Static, so the handler built in Load is shared by all instances and exposed through the
        /// PreferenceHandler property. It is null until Load runs.
        /// </summary>
        private static PreferenceHandler _prefHandler;

        public Addin()
        {
            _MaterialDesignerAddinVersion = new System.Version(17, 1, 1, 0);
        }        
        
        public override Version Version
        {
            get { return _MaterialDesignerAddinVersion; }
        }

        /// <summary>
        /// Read by IsSCInAddinMode. CacheSpaceClaimConfiguration resets it to DirectModeler before
        /// reading the configuration file, so a missing or ambiguous file still leaves
        /// DirectModeler.
        /// </summary>
        static eSpaceClaimConfiguration _spaceClaimConfigurationS = eSpaceClaimConfiguration.DirectModeler;
        private FrameworkEventHandler _frameworkEventHandler;

        /// <summary>
        /// Startup sequence. The Guid-keyed tables come first, then commands, the file type,
        /// preferences, the migration rule and the cached configuration. Preferences are defined
        /// before they are loaded, and the change event is hooked only after the preference map is
        /// read.
        /// </summary>
        public override void Load(AddinLoadContext context)
        {
            // Rebuilt on every Load, so entries from an earlier load are dropped.
            StaticHelper._GeometryApplicationConnectionObjects = new Dictionary<Guid, GeometryApplicationConnectionObject>();
            StaticHelper._SpaceClaimCallbackHelpers = new Dictionary<Guid, MaterialDesignerCallbackHelper>();
      
            // Registers every command in this assembly, including DeleteMD and ResetMD, so they
            // can be invoked through the command manager.
            context.CommandManager.RegisterAllFromExecutingAssembly();

            TranslationFile.LoadTranslation("Addins/MaterialDesigner");

            string geomFileDisplayname = Message.Format("Geometry File");
            // Registers the "GeometryFileType" template with "scdoc" as its only default extension
            // and no extra properties. RegisterGeometryFile and GetCadFileRef later look it up by
            // that name. An ArgumentException is rethrown unchanged, so a failed registration
            // aborts Load.
            try
            {
                IEnumerable<string> defaultCADFileExtensions = new List<string> { "scdoc" };
                Dictionary<string, string> defaultProperties = new Dictionary<string, string> { };
                context.FileTypeRepository.RegisterFileTypeTemplate("GeometryFileType", null, geomFileDisplayname, "generic", null, defaultCADFileExtensions, defaultProperties);
            }
            catch (ArgumentException)
            {
                throw;
            }

            // The preference system is defined before LoadPreferencesCommand runs, and the load
            // waits for completion before the handler is built.
            PreferenceSystemCreator.Register(Preferences.PreferenceDefinition.PreferenceSystemName, Preferences.PreferenceDefinition.Define);
            LoadPreferencesCommand.InvokeAndWait(context.CommandManager.RootContext, "MDPreferences");
            _prefHandler = new Melmedex.Addins.Infrastructure.Preferences.PreferenceHandler();
            // The map is read from PreferenceMap.xml in this add-in's module root. The change
            // handler is attached only after the map is loaded.
            string MDModuleRoot = Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.GetModuleRoot("Addins/MaterialDesigner");
            string MDPrefMapPath = MDModuleRoot + "/PreferenceMap.xml";
            _prefHandler.Load(MDPrefMapPath);
            _prefHandler.PreferencesChanged += new EventHandler<PreferencesChangedEventArgs>(prefHandler_PreferencesChanged);
            
            _frameworkEventHandler = new FrameworkEventHandler();

            // Caches the project files directory now so that work folder paths can be built before
            // the first Save.
            UpdateCachedProjectFilesDirectoryPath(context.CommandManager.RootContext);
            // Migration rule for project-scope data of MaterialDesigner containers. Stored values
            // of the GeometryImportParameters property are passed through
            // getNewPropertyValueMigrationInfo, which turns the old boolean text into enum names.
            // The target model version matches _MaterialDesignerAddinVersion.
            EntityPropertyValueProjectMigrationHandler paramPrefMigrationHandler = new EntityPropertyValueProjectMigrationHandler(Owned.By<Addin>("ParameterPreferenceMigrationHandler"), "Modify the parameter preference from bool to enum", PersistenceScope.Project, new[] { "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner" }, "MaterialDesigner");
            paramPrefMigrationHandler.TargetPersistableModelVersion = new Version(17, 1, 1, 0);
            paramPrefMigrationHandler.TargetFrameworkVersion = new Version(17, 1, 66, 0);
            paramPrefMigrationHandler.RegisterPropertyValueChange("GeometryImportParameters", miginfo => getNewPropertyValueMigrationInfo(miginfo));
            context.MigrationManager.RegisterMigrationHandler(paramPrefMigrationHandler);

            StaticHelper.RootContext = context.CommandManager.RootContext;

            // The helper tables keyed by Guid start empty on each load.
            StaticHelper._SpaceClaimHelpers = new Dictionary<Guid, ISpaceClaimHelper>();
            StaticHelper._SCCallbackHelpers = new Dictionary<Guid, ISpaceClaimCallbackHelper>();

            // Reads the CAD configuration file once per load. IsSCInAddinMode later uses the
            // cached result.
            CacheSpaceClaimConfiguration();
        }

        /// <summary>
        /// Maps the stored text "True" to CADImportParameterType_Independent and "False" to
        /// CADImportParameterType_None. Any other value, including an already migrated enum name,
        /// is returned unchanged, so applying the rule twice changes nothing. The match is
        /// case-sensitive, so "true" is left as it is. The same info object is modified and
        /// returned.
        /// </summary>
        private EntityPropertyValueMigrationInfo getNewPropertyValueMigrationInfo(EntityPropertyValueMigrationInfo oldInfo)
        {
            if (oldInfo.PropertyValue.Equals("True"))
            {
                oldInfo.PropertyValue = "CADImportParameterType_Independent";
            }
            else if (oldInfo.PropertyValue.Equals("False"))
            {
                oldInfo.PropertyValue = "CADImportParameterType_None";
            }

            return oldInfo;
        }
        
        /// <summary>
        /// Forwards changed preferences to the running editor of each MaterialDesigner container
        /// and skips containers whose editor is not running. The try wraps the whole loop, so an
        /// exception for one container silently ends the update for all containers after it.
        /// </summary>
        void prefHandler_PreferencesChanged(object sender, PreferencesChangedEventArgs args)
        {
            try
            {
                IEnumerable<DataContainerReference> mdContainers = args.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");

                foreach (DataContainerReference mdContainer in mdContainers)
                {
                    DataReference mdDataRef = GetDataReferenceFromContainer(args.Context, mdContainer, "MaterialDesigner");
                    MaterialDesignerDataObject mdDataObj = args.Context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
                    if (mdDataObj.GeometryEditor.IsRunning())
                    {
                        mdDataObj.GeometryEditor.UpdateAllWB2ToEditorPreferences( args.Context, args.WB1Preferences);
                    }
                }
            }
            catch (Exception)
            {
            }
          }

        /// <summary>
        /// Unregisters this assembly's commands and drops the shared tables. The two try blocks are
        /// independent, so the Guid-keyed helper tables are still cleared even if command
        /// unregistration throws. After Unload, any helper that reads these tables meets null.
        /// </summary>
        public override void Unload(AddinUnloadContext context)
        {
            try
            {
                context.CommandManager.UnregisterAllFromExecutingAssembly();
                if (StaticHelper._commandContext != null)
                {
                    StaticHelper._commandContext = null;
                }

                StaticHelper._GeometryApplicationConnectionObjects = null;
                StaticHelper._SpaceClaimCallbackHelpers = null;
            }
            catch (Exception)
            {
            }
            try
            {
                StaticHelper._SpaceClaimHelpers = null;
                StaticHelper._SCCallbackHelpers = null;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString()); 
            }
        }
        #endregion

        #region IAddinPersistence interface

        /// <summary>
        /// Always returns an empty list, so nothing under the given root directory is kept. The
        /// three-argument overload falls back to this one when no containers are named.
        /// </summary>
        public override IEnumerable<string> GetFilesToRetainAfterPartialDesignPointUpdate(IQueryContext context, string sourceRootDirectory)
        {
            List<string> filesToBeRetained = new List<string>();

            return filesToBeRetained;
        }

        /// <summary>
        /// Collects the .scdoc files to keep for the named design point. For each MaterialDesigner
        /// container the folder is &lt;design point dir&gt;/&lt;unique system dir&gt;/MD; for
        /// example, "dp1" and "SYS" give .../dp1/SYS/MD. Every .scdoc below that folder at any
        /// depth is added once. Other container types add nothing, and a null container list
        /// delegates to the two-argument overload, which yields an empty list.
        /// </summary>
        public override IEnumerable<string> GetFilesToRetainAfterPartialDesignPointUpdate(IQueryContext context, string designPointDirectoryName, IEnumerable<DataContainerReference> forContainers)
        {
            string designPointDirectoryPath = context.Project.FileManager.GetDesignPointDirectoryPath(designPointDirectoryName, false);
            if (forContainers == null)
            {
                return GetFilesToRetainAfterPartialDesignPointUpdate(context, designPointDirectoryPath);
            }
            else
            {
                List<string> filesToBeRetained = new List<string>();
                foreach (DataContainerReference containerReference in forContainers)
                {
                    // Determine the system-specific work directory
                    if (containerReference.Type == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {
                        string systemUniqueName = context.Project.GetUniqueSystemDirectoryName(containerReference);
                        string systemDirectoryPath = Path.Combine(designPointDirectoryPath, systemUniqueName);
                        string mdAddinWorkDirectoryPath = Path.Combine(systemDirectoryPath, "MD");
                        if (Directory.Exists(mdAddinWorkDirectoryPath))
                        {
                            // Save all files in the work directory with the deepest included
                            foreach (string fileName in Directory.GetFiles(mdAddinWorkDirectoryPath, "*.scdoc",SearchOption.AllDirectories))
                            {
                                if (!filesToBeRetained.Contains(fileName))
                                {
                                    filesToBeRetained.Add(fileName);
                                }
                            }
                        }
                    }
                }
                return filesToBeRetained;
            }
        }

        /// <summary>
        /// Every container type this add-in owns is persisted per project, whatever containerType
        /// is passed.
        /// </summary>
        public override PersistenceScope GetContainerPersistenceScope(string containerType)
        {
            return PersistenceScope.Project;
        }

        public override void Clear(PersistenceContext context, PersistenceScope scope)
        {
        }

        #pragma warning disable 1591

        /// <summary>
        /// Containers are plain DataObjectContainer instances of the requested type.
        /// OnContainerLoad and GeometryEditorSignalUpdated cast them back to that class.
        /// </summary>
        public override IDataContainer CreateContainer(string typeToCreate)
        {
            return new DataObjectContainer(typeToCreate);
        }

        public override void Load(IStorageObjectReader storage, PersistenceContext context, PersistenceScope scope)
        {
        }

        /// <summary>
        /// Patches each container as it loads: an old-version property fix, re-keying, normalizing
        /// path separators, and creating a MatML31 provider if none exists.
        /// </summary>
        public override void OnContainerLoad(IDataContainer container, DataContainerReference reference, PersistenceContext context)
        {

            Version dbVersion = new Version("4.0");

            // Only projects persisted with a version below 4.0 get
            // GeometryImportDecomposeDisjointFaces forced to false. Newer projects keep their
            // stored value.
            if (context.CommandContext.Project.PersistedVersion < dbVersion)
            {
                DataReference matDesignerRef = GetDataReferenceFromContainer(context.CommandContext, reference, "MaterialDesigner");
                DataModelHelper.SetProperty<bool>(context.CommandContext, matDesignerRef, "GeometryImportDecomposeDisjointFaces", false);
            }
  
            // GeometryEditorSignalUpdated passes this same key to GetContainerObject, so that
            // lookup depends on this call.
            context.ReKeyContainer(reference, "MaterialDesignerMagicKey");

            // Check path for slashes
            DataReference mdDataRef = GetDataReferenceFromContainer(context.CommandContext, reference, "MaterialDesigner");
            // A path stored with the other OS's separators is rewritten for this OS, and the
            // property is written only when the text changes. On Windows, for example,
            // dir/part.scdoc becomes dir\part.scdoc.
            string filePath = DataModelHelper.GetProperty<string>( context.CommandContext, mdDataRef, "GeometryFilePath");
            string newPath =  EnsureCorrectOSPathSeparators(filePath); 
            if (newPath != filePath)
            {
               DataModelHelper.SetProperty<string>(context.CommandContext, mdDataRef, "GeometryFilePath", newPath);
            }
            // If the container has no MatML31 entity, one is created and bound to the
            // EngineeringDataTransfer reference of the container's first
            // MaterialDesignerDataObject. This assumes the container holds such an object.
            if (ListOperations.IsEmpty(container.GetDataEntitiesByType("MatML31")))
            {
                DataReference dataTransfer = ListOperations.First(((DataObjectContainer)container).GetDataObjectsByType<MaterialDesignerDataObject>()).EngineeringDataTransfer;
                MatML31Provider dataProvider = new MatML31Provider("MatML31Provider", (DataObjectContainer)container);
                dataProvider.TransferFile = dataTransfer;
            }

        }

        /// <summary>
        /// Refreshes the cached project directory first because ResolveTargetFilePath builds paths
        /// from it. Only when the scope equals Project is the save command issued, once per
        /// MaterialDesigner container. Each target is &lt;project files&gt;/&lt;design
        /// point&gt;/&lt;unique system&gt;/MD/&lt;unique system&gt;.scdoc.
        /// </summary>
        public override void Save(IStorageObjectWriter storage, PersistenceContext context, PersistenceScope scope)
        {
            UpdateCachedProjectFilesDirectoryPath(context.CommandContext);

            if (scope == PersistenceScope.Project)
            {
                foreach (DataContainerReference mdContainerReference in context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
                {
                    string filePath = ResolveTargetFilePath(context.CommandContext, mdContainerReference, null);
                    Melmedex.MaterialDesigner.Core.Commands.SaveInvoker.InvokeAndWait(context.CommandContext, mdContainerReference, filePath);
                }
            }
        }

        // Called whenever the project is migrated (during from Save As and migrate operations)
        //

        public override void Migrate(PersistenceContext persistanceContext, PersistenceScope scope)
        {
            IFullContext context = persistanceContext.CommandContext;
            // The scope is tested as a flag, so combined scopes that include Project also take
            // this branch.
            if ((scope & PersistenceScope.Project) == PersistenceScope.Project)
            {
                IEnumerable<DataContainerReference> matDesignerContainerReferences = context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
                foreach (DataContainerReference matDesignerContainerReference in matDesignerContainerReferences)
                {
                    DataReference matDesignerRef = GetDataReferenceFromContainer(context, matDesignerContainerReference, "MaterialDesigner");
                }
            }
        }

        /// <summary>
        /// Lease sponsor callback. Each time a lease sponsored by this object asks for renewal, it
        /// is extended by five minutes, so the sponsored remote object stays alive while this
        /// sponsor keeps answering.
        /// </summary>
        public TimeSpan Renewal(ILease lease)
        {
            return TimeSpan.FromMinutes(5);
        }


        #endregion

        #region function implementation
        /// <summary>
        /// Shuts down a running editor and does nothing when none is running. With saveIfModified
        /// false, the editor is first told that nothing needs saving and to stop calling back. A
        /// RemotingException in that step is only traced, and Exit is still called. The temporary
        /// plug-in name is cleared afterwards.
        /// </summary>
        internal static void CloseGeometryEditorIfOpen(IQueryContext context,
                                                       DataReference mdDataRef,
                                                       bool saveIfModified)
        {
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            if (mdDataObj.IsRunning)
            {
                if (!saveIfModified)
                {
                    try
                    {
                        mdDataObj.GeometryEditor.SetNeedSaving(0);
                        mdDataObj.GeometryEditor.AllowCallbacks(false);
                    }
                    catch (RemotingException remEx)
                    {
                        Trace.WriteLine(remEx.Message);
                        Trace.WriteLine(remEx.StackTrace);
                    }
                }

                mdDataObj.GeometryEditor.Exit();
                mdDataObj.TemporaryPlugInName = "";
            }
        }

        public static void SetCommandContext( IFullContext context )
        {
            StaticHelper._commandContext = context;
        }

        public static void SetGuiOperationContext( GuiOperationContext context )
        {
            StaticHelper._guiOperationContext = context;
        }

        public static IFullContext GetCommandContext()
        {
            return StaticHelper._commandContext;
        }

        /// <summary>
        /// Creates the plug-in manager through COM on the first call and caches it. On Unix nothing
        /// is created and null is returned. A creation failure is swallowed and also yields null;
        /// because only a non-null value is cached, the next call retries.
        /// </summary>
        public static IPmPlugInMgr GetPluginMgr()
        {
            if (StaticHelper._PlugInMgr == null)
            {
                try
                {
                    // This does not work for SLES11 linux
                    if (!ApplicationConfiguration.DefaultConfiguration.IsUnix)
                    {
                        StaticHelper._PlugInMgr = Marshal.GetObjectForIUnknown(MiniCom.MelvirenCoCreateInstance(typeof(DSPlugInMgr), IntPtr.Zero)) as IPmPlugInMgr;
                    }
                }
                catch (Exception)
                {
                    StaticHelper._PlugInMgr = null;
                }
            }
            return StaticHelper._PlugInMgr;
        }

        /// <summary>
        /// Same lazy pattern: a DesignPointUpdateManager is built once. A constructor exception
        /// leaves null, which is retried on the next call.
        /// </summary>
        public static DesignPointUpdateManager GetDPUpdateMgr()
        {
            if (StaticHelper._dpUpdateMgr == null)
            {
                try
                {
                    StaticHelper._dpUpdateMgr = new DesignPointUpdateManager();
                }
                catch (Exception)
                {
                    StaticHelper._dpUpdateMgr = null;
                }
            }
            return StaticHelper._dpUpdateMgr;
        }

        public static GuiOperationContext GetGuiOperationContext()
        {
            return StaticHelper._guiOperationContext;
        }

        /// <summary>
        /// Returns the unit of the first quantity named "Length" in the project unit system, or an
        /// empty string if there is none.
        /// </summary>
        public static string GetLengthUnit(IProtectedContext context)
        {
            DataReference unitsysref = GetProjectUnitSystemQuery.InvokeAndWait(context);
            UnitSystemEntity unitsys = context.Project.Bind<UnitSystemEntity>(unitsysref);
            string unit = string.Empty;
            foreach (DataReference quanref in unitsys.Quantities )
            {
                QuantityEntity quan = context.Project.Bind<QuantityEntity>(quanref);
                if (quan.QuantityName == "Length")
                {
                    unit = quan.Unit;
                    break;
                }
            }
            return unit;
        }

        //
        //	Get the current unit setting
        //

        public static string GetAngleUnit(IProtectedContext context)
        {
            // Same search as GetLengthUnit, but for the quantity named "Angle"; it gives an empty
            // string when that quantity is absent.
            DataReference unitsysref = GetProjectUnitSystemQuery.InvokeAndWait(context);
            UnitSystemEntity unitsys = context.Project.Bind<UnitSystemEntity>(unitsysref);
            string unit = string.Empty;
            foreach (DataReference quanref in unitsys.Quantities)
            {
                QuantityEntity quan = context.Project.Bind<QuantityEntity>(quanref);
                if (quan.QuantityName == "Angle")
                {
                    unit = quan.Unit;
                    break;
                }
            }
            return unit;
        }

        /// <summary>
        /// Turns the editor's integer unit codes into unit names. Length codes 1, 3, 4, 6, 7 and 9
        /// give m, cm, mm, in, ft and um, and any other length code gives an empty string. For
        /// angles, only 1 means radian; every other value gives degree. A UnitType matching neither
        /// kind yields an empty string.
        /// </summary>
        public static string GetUnitString(int UnitType, int Unit)
        {
            string retval = string.Empty;
            //	Length
            if (UnitType == (int)MaterialDesignerState.UnitType.Length)
            {
                switch (Unit)
                {
                    case 1:
                        retval = "m";
                        break;
                    case 3:
                        retval = "cm";
                       break;
                    case 4:
                        retval = "mm";
                        break;
                    case 6:
                        retval = "in";
                        break;
                    case 7:
                        retval = "ft";
                        break;
                    case 9:
                        retval = "um";
                        break;
                }
            }

            //	Angle
            if (UnitType == (int)MaterialDesignerState.UnitType.Angle)
            {
                if (Unit == 1)
                {
                    retval = "radian";
                }
                else
                {
                    retval = "degree";
                }
            }
            return retval;
        }

        /// <summary>
        /// Length and angle share one number space here: "m" and "radian" both give 1, so the
        /// caller must know which kind of quantity it has. For example, "mm" gives 4 and "ft" gives
        /// 7. Null, empty, "km", "degree" and any unrecognized text all give 0.
        /// ConvertLengthString2Int uses the same length numbers but returns -1 for unknown text.
        /// </summary>
        public static int GetUnitInt(string unitString)
        {
            int retVal = 0;
            if (unitString == null || unitString == "" )
            {
                retVal = 0;
            }
            else if (unitString == "m" )
            {
                retVal = 1;
            }
            else if (unitString == "dm")
            {
                retVal = 2;
            }
            else if ( unitString == "cm")
            {
                retVal = 3;
            }
            else if ( unitString == "mm")
            {
                retVal = 4;
            }
            else if (unitString == "mi")
            {
                retVal = 5;
            }
            else if (unitString == "in")
            {
                retVal = 6;
            }
            else if (unitString == "ft")
            {
                retVal = 7;
            }
            else if (unitString == "yd")
            {
                retVal = 8;
            }
            else if (unitString == "um")
            {
                retVal = 9;
            }
            else if (unitString == "nm")
            {
                retVal = 10;
            }
            else if (unitString == "km")
            {
                retVal = 0;
            }
            //	Angle
            else if (unitString == "radian")
            {
                retVal = 1;
            }
            else if (unitString == "degree")
            {
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Sends the owning system's DisplayText to the container's editor when it is running.
        /// Otherwise the name is read but not sent.
        /// </summary>
        public static void SetSystemName(IProtectedContext context, DataContainerReference container)
        {
            DataReference matSystemRef = GetSystemReferenceFromContainerReference(context, container);
            string sSystemName = DataModelHelper.GetProperty<string>(context, matSystemRef, "DisplayText");
            DataReference matDesignerRef = GetDataReferenceFromContainer(context,container,"MaterialDesigner");
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(matDesignerRef);
            if (mdDataObj.IsRunning)
            {
                mdDataObj.GeometryEditor.SetSystemName(sSystemName);
            }
        }

        /// <summary>
        /// Pushes the container's label to an interactive editor, meaning one that is running and
        /// not in batch mode. The first coordinate of the container in the GUI view becomes an
        /// alphabetic label, and StripNumber drops its trailing digits. The result is also cached
        /// on the data object as CachedCellID. A container missing from the coordinate map is
        /// skipped.
        /// </summary>
        public static void SetSystemID(IProtectedContext context, DataContainerReference container)
        {
            DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            if (mdDataObj.IsRunning && !mdDataObj.IsSCRunningInBatchMode)
            {
                List<Coordinate> coords = null;
                StaticHelper._guiOperationContext.View.CoordinateMap.TryGetValue(container, out coords);
                if (coords != null)
                {
                    string CellID = StripNumber(IDManager.GetAlphabeticLabelFromCoordinate(coords[0]));
                    mdDataObj.GeometryEditor.SetSystemId(CellID);
                    mdDataObj.CachedCellID = CellID;
                }
            }
        }

        /// <summary>
        /// Renames editors after an event about a system entity. The method first checks whether
        /// any MaterialDesigner editor is running and returns if none is. The event must be a
        /// StandardDataEvent carrying an "Entity" reference; otherwise nothing happens.
        /// </summary>
        public static void UpdateSystemName(IProtectedContext context, IEvent eventInfo)
        {
            if (context == null)
            {
                return;
            }
            bool isSCRunningInAddinMode = false;
            
            IEnumerable<DataContainerReference> mdContainers = context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            foreach( DataContainerReference mdContainer in mdContainers )
            {
                DataReference mdDataRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");
                MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
                if (mdDataObj.IsRunning)
                {
                    isSCRunningInAddinMode = true;
                    break;
                }
            }
            if (isSCRunningInAddinMode)
            {
                StandardDataEvent e = eventInfo as StandardDataEvent;
                if (e == null)
                {
                    return;
                }

                DataReference entityRef = e.GetData("Entity") as DataReference;

                var entityComponents = DataModelHelper.GetProperty<List<DataReference>>(context, entityRef, "Components");

                if (entityComponents != null)
                {
                    // Walks the entity's components and renames the editor of the first
                    // MaterialDesigner container that runs interactively and whose component is
                    // not Unshared. The break stops after that one, so later matching components
                    // are not updated.
                    foreach (DataReference topLevelComponentRef in entityComponents)
                    {
                        DataContainerReference topLevelContainerRef = DataModelHelper.GetProperty<DataContainerReference>(context, topLevelComponentRef, "DataContainer");
                        if (context.Project.GetContainerType(topLevelContainerRef) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                        {
                            DataReference dataRef = GetDataReferenceFromContainer(context, topLevelContainerRef, "MaterialDesigner");
                            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(dataRef);

                            if (mdDataObj.IsRunning &&
                                 !mdDataObj.IsSCRunningInBatchMode)
                            {
                                ComponentShare compDataShare = DataModelHelper.GetProperty<ComponentShare>(context, topLevelComponentRef, "DataSharing");
                                if (compDataShare != ComponentShare.Unshared)
                                {
                                    string sSystemName = DataModelHelper.GetProperty<string>(context, entityRef, "DisplayText");
                                    mdDataObj.GeometryEditor.SetSystemName(sSystemName);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a new ObjectState to the container's MaterialDesigner entity and leaves
        /// containers of other types alone. While AreParametersOutOfDate is set, any requested
        /// state ordered below State.Warning is ignored, which is why callers clear that flag
        /// before setting such a state.
        /// </summary>
        internal static void SetState(IFullContext context, DataReference mdDataObjRef, State s, string state_prop)
        {
            string containerType = context.Project.GetContainerType(mdDataObjRef.Container);

            if (containerType == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
            {
                bool bOutOfDate = DataModelHelper.GetProperty<bool>(context, mdDataObjRef, "AreParametersOutOfDate");
                if (bOutOfDate && s < State.Warning)
                {
                    return;
                }

                MaterialDesignerDataObject mdDataObj = null;
                mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataObjRef);

                if (mdDataObj != null)
                {
                    int osCurrent = mdDataObj.ObjectState;
                    int nState = ConvertEnumState2IntObjectState(s);
                    // The property and the follow-up signal are written only when the integer code
                    // differs. For example, a current 5 (Outdated) with a new State.Fresh (0)
                    // triggers both, while setting Outdated again does nothing.
                    bool bStateChanged = (osCurrent != nState);

                    if (bStateChanged)
                    {
                        SetEntityPropertyCommand.InvokeAndWait(context, mdDataObjRef, "ObjectState", nState);

                        // Forcing the downstream cells to update themselves and the reset of their outputs after we've changed status
                        // ensures that the downstream cells read the correct state of this input cell.
                        if ((s != State.Warning) && (s != State.Obsolete))
                        {
                            // Warning and Obsolete change the status without signalling. Every
                            // other state signals, and only Fresh counts as up to date; for
                            // example, Outdated calls GeometryEditorSignalUpdated with false.
                            bool UpToDate = s == State.Fresh;
                            GeometryEditorSignalUpdated(context, mdDataObjRef.Container, UpToDate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both flags are read before the container write lock is taken, so the lock covers only
        /// the signal itself.
        /// </summary>
        public static void GeometryEditorSignalUpdated(IFullContext context, DataContainerReference container, bool bUpToDate)
        {
            DataReference matDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
            
            bool bUpdating = DataModelHelper.GetProperty<bool>(context, matDataRef, "IsGeomCellUpdating");
            bool bRefreshing = DataModelHelper.GetProperty<bool>(context, matDataRef, "IsGeomCellRefreshing");
            
            using (IDisposable lockHolder = context.ContainerWriteLock(container))
            {
                // Force a container state update if the editor has changed the state of data inside the container.
                // To avoid a loop of updates, skip the need to call SignalModified() if we are already updating or refreshing.
                if (!bUpToDate &&
                    !bUpdating &&
                    !bRefreshing )
                {
                    context.Project.SignalModified(container);
                }
                else
                {
                    // force update of wrapping outputs.
                    DataObjectContainer mdContainer = context.Project.GetContainerObject(container, "MaterialDesignerMagicKey") as DataObjectContainer;
                    // The container is fetched with the key set by ReKeyContainer in
                    // OnContainerLoad. The cast assumes it is the DataObjectContainer created by
                    // CreateContainer.
                    mdContainer.SignalOutputsGenerated();
                }
            }
        }

        /// <summary>
        /// Looks up the "GeometryFileType" reference on first use and reuses it afterwards. A null
        /// result is not cached, so the query repeats until it returns a reference.
        /// </summary>
        public static DataReference GetCadFileRef(IFullContext context)
        {
            if (StaticHelper._cadFileRef==null) 
            {
                StaticHelper._cadFileRef = GetFileTypeQuery.InvokeAndWait(context, "GeometryFileType");
            }
            return StaticHelper._cadFileRef;
        }

        /// <summary>
        /// Refreshes the cached project files directory and updates each running editor with four
        /// values. These are the saved status (1 when the project has a project file reference,
        /// else 0), the project file name without extension, the unique system directory and this
        /// process's id. The try is inside the loop, so a failure for one container is ignored and
        /// the rest are still updated.
        /// </summary>
        public static void UpdateCachedProjectFilesDirectoryPath(IProtectedContext context)
        {
            StaticHelper._projectFilesDirectory = context.Project.FileManager.ProjectFilesDirectoryPath;
            DataReference projectFileRef = context.Project.FileManager.GetProjectFile();
            string projectName = Path.GetFileNameWithoutExtension(context.Project.FileManager.GetProjectFilePath());
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            // Set add-in specific file path info 
            foreach (DataContainerReference containerRef in context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {
                try
                {
                    DataReference matDesignerRef = GetDataReferenceFromContainer(context, containerRef, "MaterialDesigner");
                    string sSystemName = GetUniqueSystemDirectoryForContainer(context, containerRef);
                    MaterialDesignerDataObject mdDataObj = null;
                    mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(matDesignerRef);
                    bool bRunning = DataModelHelper.GetProperty<bool>(context, matDesignerRef, "IsRunning");
                    if (bRunning)
                    {
                        int isNamed = (projectFileRef != null) ? 1 : 0;
                        mdDataObj.GeometryEditor.SetProjectSaveStatus(isNamed);
                        mdDataObj.GeometryEditor.SetProjectName(projectName);
                        mdDataObj.GeometryEditor.SetUniqueSystemName(sSystemName);
                        mdDataObj.GeometryEditor.SetFrameworkPID(processId);
                    }
                }

                catch (Exception)
                {
                }
            }


        }

        /// <summary>
        /// Replaces the "dp0" default with the design point the file manager is working in.
        /// GetMDAddinWorkDirectory builds later paths under it.
        /// </summary>
        public static void UpdateCachedDesignPointDirectoryName(IFullContext context)
        {
            StaticHelper._currentDPDirectory = context.Project.FileManager.DesignPointWorkDirectoryName;
        }


        #region Helpers
        /// <summary>
        /// All four overloads refresh the cached project directory first and then write properties
        /// on the container's MaterialDesigner entity. This one sets the path, the plug-in name and
        /// the file reference.
        /// </summary>
        internal static void UpdateMaterialDesignerDataObjectProperties(IFullContext context, 
                                        DataContainerReference mdContainerReference, 
                                        string GeometryFilePath, string PlugInName, 
                                        DataReference GeomFileReference)
        {
            //now set the info.
            UpdateCachedProjectFilesDirectoryPath(context);
            DataReference mdDataObjectRef = GetDataReferenceFromContainer(context, mdContainerReference, "MaterialDesigner");
            DataModelHelper.SetProperty<string>(context, mdDataObjectRef, "GeometryFilePath", GeometryFilePath);
            DataModelHelper.SetProperty<string>(context, mdDataObjectRef, "PlugInName", PlugInName);
            DataModelHelper.SetProperty<DataReference>(context, mdDataObjectRef, "GeomFileReference", GeomFileReference);
        }

        internal static void UpdateMaterialDesignerDataObjectProperties(IFullContext context,
                                                                        DataContainerReference mdContainer,
                                                                        string geometryFilePath,
                                                                        DataReference geomFileReference)
        {
            // Now set the info.
            UpdateCachedProjectFilesDirectoryPath(context);
            DataReference mdDataObjectRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");
            DataModelHelper.SetProperty<string>(context, mdDataObjectRef, "GeometryFilePath", geometryFilePath);
            DataModelHelper.SetProperty<DataReference>(context, mdDataObjectRef, "GeomFileReference", geomFileReference);
        }

        internal static void UpdateMaterialDesignerDataObjectProperties(IFullContext context,
                                                               DataContainerReference mdContainer,
                                                               DataReference geomFileReference)
        {
            // Now set the info.
            UpdateCachedProjectFilesDirectoryPath(context);
            // The path comes from the file's Location property. A null reference clears the
            // reference and stores an empty path.
            string geometryFilePath = string.Empty;
            if (geomFileReference != null)
            {
                geometryFilePath = DataModelHelper.GetProperty<string>(context, geomFileReference, "Location");
            }
            DataReference mdDataObjectRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");
            DataModelHelper.SetProperty<string>(context, mdDataObjectRef, "GeometryFilePath", geometryFilePath);
            DataModelHelper.SetProperty<DataReference>(context, mdDataObjectRef, "GeomFileReference", geomFileReference);
        }
        
        /// <summary>
        /// Only the path changes here; the stored file reference keeps its old value.
        /// </summary>
        internal static void UpdateMaterialDesignerDataObjectProperties(IFullContext context,
                                                                DataContainerReference mdContainer,               
                                                                string geometryFilePath)
        {
            //now set the info.
            UpdateCachedProjectFilesDirectoryPath(context);
            DataReference mdDataObjectRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");
            DataModelHelper.SetProperty<string>(context, mdDataObjectRef, "GeometryFilePath", geometryFilePath);
        }

        public static DataObjectContainer CreateDataContainer(string type)
        {
            return new DataObjectContainer(type); 
        }

        /// <summary>
        /// Returns null when the container has no master component; otherwise it returns the system
        /// that owns that component.
        /// </summary>
        internal static DataReference GetSystemReferenceFromContainerReference( IQueryContext context,DataContainerReference cont)
        {
            DataReference retval = null;

            DataReference comp = GetMasterComponentForContainerQuery.InvokeAndWait(context, cont);
            if (comp != null)
            {
                retval = GetSystemForComponentQuery.InvokeAndWait(context, comp);
            }
            return retval;
        }

        /// <summary>
        /// Returns null when no system is found, otherwise the system's DisplayText.
        /// </summary>
        internal static string GetSystemDisplayName(IQueryContext context, DataContainerReference contRef)
        {
            DataReference sysRef = GetSystemReferenceFromContainerReference(context, contRef);
            string displayName = null;
            if (sysRef != null)
            {
                displayName = DataModelHelper.GetProperty<string>( context, sysRef, "DisplayText" );
            }
            return displayName;
        }

        // Gets the mateial designer data container for the current context selection
        public static DataContainerReference GetMaterialDesignerDataContainer(GuiOperationContext context)
        {
            // Returns the view's single selected container only when it is of the MaterialDesigner
            // type. Any other selection gives null. The next overload does the same through a
            // GuiInformationContext.
            DataContainerReference singleContainerSel = context.View.GetSingleUISelection<DataContainerReference>();
            if (singleContainerSel != null && context.CommandContext.Project.GetContainerType(singleContainerSel) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
            {
                return singleContainerSel;
            }
            return null;
        }

        public static DataContainerReference GetMaterialDesignerDataContainer(GuiInformationContext context)
        {
            DataContainerReference singleContainerSel = context.View.GetSingleUISelection<DataContainerReference>();
            if (singleContainerSel != null && context.QueryContext.Project.GetContainerType(singleContainerSel) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
            {
                return singleContainerSel;
            }
            return null;
        }

        // Gets the mateial designer data object
        public static MaterialDesignerDataObject GetMaterialDesignerDataObject(IProtectedContext context, DataReference dr)
        {
            // A null reference throws. A reference whose entity is not a
            // MaterialDesignerDataObject gives null. The container read lock is held across both
            // the type check and the bind.
            if (dr == null)
            {
                throw new Exception("Invalid data reference to material designer object.");
            }

            MaterialDesignerDataObject mdDataObj = null;
            using (context.ContainerReadLock(dr.Container))
            {
                if (context.Project.Implements<MaterialDesignerDataObject>(dr))
                {
                    mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(dr);
                }
            }
            return mdDataObj;
        }

        /// <summary>
        /// Returns the container's first entity of the given type. If the container has none, the
        /// entity is looked up in its source container instead, which can give null.
        /// </summary>
        public static DataReference GetDataReferenceFromContainer(IQueryContext context, DataContainerReference containerReference, string entityType)
        {
            IEnumerable<DataReference> dataReference = ProjectSchematicHelper.GetDataReferencesByType(context, containerReference, entityType); 
            if (ListOperations.IsEmpty(dataReference))
            {
               return GetSourceEntity(context, containerReference, entityType);
            }
            return ListOperations.First(dataReference);
        }

        /// <summary>
        /// Looks in the source containers recorded under entityType and returns null when there are
        /// none. A single source is expected, and debug builds assert it. The first entity of the
        /// type in that source is returned.
        /// </summary>
        internal static DataReference GetSourceEntity(IQueryContext context, DataContainerReference container, string entityType)
        {
            SourceContainerDictionary sourceContainers = GetSourcesForContainerQuery.InvokeAndWait(context, container);
            List<DataContainerReference> workConnection;
            sourceContainers.TryGetValue(entityType, out workConnection);

            if (workConnection == null || workConnection.Count == 0)
            {
                return null;
            }

            System.Diagnostics.Debug.Assert(workConnection.Count == 1);
            return ListOperations.First(ProjectSchematicHelper.GetDataReferencesByType(context, workConnection[0], entityType));
        }

        /// <summary>
        /// Throws ApplicationBusyException when the entity's editor is running and its connection
        /// is marked busy. A stopped editor, or a Guid with no connection entry, passes silently.
        /// The Guid is parsed from the entity's "Guid" string, so malformed text makes the Guid
        /// constructor throw.
        /// </summary>
        internal static void throwExceptionIfGeometryAppBusy(IProtectedContext context, DataReference mdDataRef)
        {
            bool bIsRunning = DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
            if (bIsRunning)
            {
                Guid guid = new Guid(DataModelHelper.GetProperty<string>(context, mdDataRef, "Guid"));
                GeometryApplicationConnectionObject conn = null;

                if (StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out conn)) {
                    if ((conn != null) && conn.IsGeometryAppBusy) {
                        throw new Melmedex.Core.Commands.ApplicationBusyException(Message.Format("GeometryEditorBusy"));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag that throwExceptionIfGeometryAppBusy and IsSCBusy read. It has no effect
        /// when the editor is not running or has no connection entry.
        /// </summary>
        internal static void SetGeometryEditorBusy(IProtectedContext context, DataReference mdDataRef, bool isBusy)
        {
            bool bIsRunning = DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
            if (bIsRunning)
            {
                Guid guid = new Guid(DataModelHelper.GetProperty<string>(context, mdDataRef, "Guid"));
                GeometryApplicationConnectionObject conn = null;

                if (StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out conn))
                {
                    if (conn != null) {
                        conn.IsGeometryAppBusy = isBusy;
                    }
                }
            }
        }

        /// <summary>
        /// Checks every MaterialDesigner container of the root project and throws on the first busy
        /// editor. It uses the RootContext stored by Load, so it cannot be used before Load.
        /// </summary>
        public static void ThrowApplicationBusyExceptionIfAnySCIsBusy()
        {
            IProtectedContext context = StaticHelper.RootContext;
            IEnumerable<DataContainerReference> mdContainers = context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            foreach (DataContainerReference mdContainer in mdContainers)
            {
                DataReference mdDataRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");
                throwExceptionIfGeometryAppBusy(context, mdDataRef);        
            }        
        }

        //
        // Create the full path and file name for a SC file that is a child of a duplicate container.
        //

        internal static string ResolveTargetFilePathForDuplicateMaterialDesigner(IFullContext context, DataContainerReference duplicate, string systemName, string originalFileName)
        {
            // An empty systemName is replaced by the duplicate's unique system directory, and the
            // file is named after that directory. For example, system "SYS" gives <project
            // files>/<design point>/SYS/MD/SYS.scdoc.
            string extension = ".scdoc";
            systemName = DetermineUniqueSystemDirectoryForContainer(context, duplicate, systemName);
            string targetFileName = systemName + extension;

            return ResolveFullTargetFilePath(context, duplicate, systemName, targetFileName);
        }
        /// <summary>
        /// Same naming rule for the container itself. Save and saveModel pass null, so the unique
        /// system directory name is used.
        /// </summary>
        internal static string ResolveTargetFilePath(IFullContext context, 
                                            DataContainerReference container,
                                            string systemName)
        {
            systemName = DetermineUniqueSystemDirectoryForContainer(context, container, systemName);
            string targetFileName = systemName + ".scdoc";

            return ResolveFullTargetFilePath(context, container, systemName, targetFileName);
        }

        /// <summary>
        /// Joins the work folder, which GetMDAddinWorkDirectory creates when it is missing, with
        /// the file name.
        /// </summary>
        private static string ResolveFullTargetFilePath(IFullContext context,
                                                    DataContainerReference container,
                                                    string systemName,
                                                    string fileName)
        { 
            string MDDirPath = GetMDAddinWorkDirectory(context, container, systemName);
            return MDDirPath + Path.DirectorySeparatorChar + fileName;
        }

        internal static string GetMDAddinWorkDirectory(IFullContext context,
                                DataContainerReference container,
                                string systemDir)
        {
            // Builds <cached project files>/<cached design point>/<system>/MD and creates the
            // folder when it is absent, so resolving a path already writes to disk. Both
            // directories come from StaticHelper and are not re-read here.
            string dpDir = StaticHelper._projectFilesDirectory + Path.DirectorySeparatorChar + StaticHelper._currentDPDirectory;

            if (String.IsNullOrEmpty(systemDir))
            {
                // If system name is empty, use the system's work directory for the output.
                systemDir = GetUniqueSystemDirectoryForContainer(context, container);
            }

            string MDDir = "MD";
            string MDDirPath = dpDir + Path.DirectorySeparatorChar + systemDir + Path.DirectorySeparatorChar + MDDir;
            if (!Directory.Exists(MDDirPath))
            {
                Directory.CreateDirectory(MDDirPath);
            }

            return (MDDirPath);
        }

        //
        // Save the model in the 3D App.
        // We enforce the scdoc extension for now
        //

        internal static string saveModel( IFullContext context, 
                                DataReference mdRef, 
                                string targetFile,
                                bool bBackUp)
        {            
            // Asks the running editor to save and returns the file the model is in afterwards. The
            // editor must be running, or an exception is thrown, and must not be busy. An empty
            // target means the default path from ResolveTargetFilePath.
            bool bRunning = DataModelHelper.GetProperty<bool>(context, mdRef, "IsRunning");
            DataReference geomFileRef = DataModelHelper.GetProperty<DataReference>(context, mdRef, "GeomFileReference");

            if (!bRunning)
            {
                throw new Exception("SC is not running. Cannot save the model");
            }

            if (string.IsNullOrEmpty(targetFile))
            {
                targetFile = ResolveTargetFilePath(context, mdRef.Container, null);
            }

            throwExceptionIfGeometryAppBusy(context, mdRef);

            MaterialDesignerDataObject mdDataObj = GetMaterialDesignerDataObject(context, mdRef);

            string sCurOpenFile = mdDataObj.GeometryEditor.GetModelFile();
            
            // The open file counts as a model file only when a geometry file reference is set and
            // the path exists on disk. The second flag is simply the negation of IsMDAddinFile.
            bool isSCModelFile = geomFileRef != null && !string.IsNullOrEmpty(sCurOpenFile) && File.Exists(sCurOpenFile);
            bool isNotMDAddinFile = !IsMDAddinFile(context, sCurOpenFile);

            // Check if model can be saved without changing the model associations
            if (string.IsNullOrEmpty(sCurOpenFile) ||
                (targetFile == sCurOpenFile && isSCModelFile != false))
            {
                // Nothing is written when the editor has no open file, or when the target is the
                // open model file itself, and the editor does not report needing a save
                // (GetNeedSaving not 1). The open path is then returned, which may be empty. For
                // example, a target equal to an unchanged open .scdoc returns that path untouched.
                if (mdDataObj.GeometryEditor.GetNeedSaving() != 1)
                {
                    return sCurOpenFile;
                }
            }

            // With bBackUp, an existing open file inside an MD folder is moved to backup before it
            // is overwritten. This happens only when the target is that same file.
            if (bBackUp)
            {
                // If the geometry application file exists, move it to backup since it is going to be replaced by the new file.
                if (isSCModelFile &&
                    !isNotMDAddinFile &&
                    targetFile == sCurOpenFile)
                {
                    context.Project.FileManager.MoveFileToBackup(sCurOpenFile);
                }
            }

            // A non-zero return from the editor's Save means failure and throws. After a
            // successful save, the current ObjectState is copied to ObjectStateAtLastSave to
            // record the state the saved file matches.
            int nsaveret = mdDataObj.GeometryEditor.Save(targetFile);
            if (nsaveret != 0)
            {
                throw new Exception("Not able to save Editor model");
            }

            int objectState = DataModelHelper.GetProperty<int>(context, mdRef, "ObjectState");
            DataModelHelper.SetProperty<int>(context, mdRef, "ObjectStateAtLastSave", objectState);
            return targetFile;
        }

        /// <summary>
        /// Creates the user files directory if needed and returns it with a trailing separator, so
        /// callers can append a file name directly.
        /// </summary>
        internal static string GetUserFolderPath(IFullContext context)
        {
            string userFolderPath = context.Project.FileManager.GetUserFilesDirectoryPath();
            if (!Directory.Exists(userFolderPath))
            {
                Directory.CreateDirectory(userFolderPath);
            }
            return userFolderPath + Path.DirectorySeparatorChar;
        }

        /* This function is to get the file suffix(without digit) of the filename, e.g. for "xx.dsdb.0", it will return "DSDB".
         * If the last part of the filename is only digit, it will try to get its real suffix,e.g. return "3DM" for xxx.3dm.1
        */

        internal static string GetFileSuffix(string filename)
        {
            // A suffix starting with a digit is treated as a number appended to the name, and the
            // part before it is used instead. 3DM and 3DXML are the exceptions: they start with a
            // digit but are kept as real suffixes. A name without a dot gives an empty string.
            int index = filename.LastIndexOf('.');
            string suffixStr = "";
            if (index >= 0)
            {
                suffixStr = filename.Substring(index + 1).ToUpper();
                if (Char.IsDigit(suffixStr[0])&&suffixStr!="3DM"&&suffixStr!="3DXML")
                {
                    string subname = filename.Substring(0, index);
                    index = subname.LastIndexOf('.');
                    if (index >=0)
                    {
                        suffixStr = subname.Substring(index + 1).ToUpper();
                    }
                
                }
               
            }            
            return suffixStr;
        }

        // Update Parameters. We need to invalidate the Parameters if any parameter fails.
        internal static ParameterUpdateResult PushParametersToGeometryEditor(IFullContext context, DataReference mdDataObjectRef)
        {
            // Builds two parallel inputs for the editor in one loop: values keyed by parameter
            // name, and an array of unit codes. A parameter without a unit gets -1; otherwise it
            // gets GetUnitInt's code. For example, {P1 = 5 mm, P2 = 3 with no unit} gives values
            // {P1: 5, P2: 3} and units [4, -1].
            Dictionary<string, DataReference> updatedParameters = MaterialDesignerParameterQueryInvoker.InvokeAndWait(context, mdDataObjectRef.Container, null);
            Dictionary<string, double> newParams = new Dictionary<string, double>();
            int curidx = 0;
            int unitInt = 0;
            int[] units = new int[updatedParameters.Count];
            // Create new parameters
            foreach (KeyValuePair<string, DataReference> entry in updatedParameters)
            {
                Melmedex.Core.Units.Quantity paramQty = DataModelHelper.GetProperty<Melmedex.Core.Units.Quantity>(context, entry.Value, "Value");
                newParams.Add(entry.Key, paramQty.Value);
                if ((paramQty.Unit == null) || (paramQty.Unit == ""))
                {
                    unitInt = -1;
                }
                else 
                {
                    unitInt = Addin.GetUnitInt(paramQty.Unit);
                }
                units[curidx++] = unitInt;
            }

            var mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataObjectRef);

            bool updatedTheParameterValues = true;
           
            bool parameterValuesChanged = false;
          
            // The editor reports whether it accepted the values and whether any of them actually
            // changed. AreParametersOutOfDate is cleared before SetState can run, so SetState's
            // out-of-date guard cannot block the Outdated state set below. The success flag is
            // also kept in LastParameterUpdateSucceeded.
            mdDataObj.GeometryEditor.UpdateParameters(newParams, units, out updatedTheParameterValues, out parameterValuesChanged);          
            DataModelHelper.SetProperty(context, mdDataObjectRef, "AreParametersOutOfDate", false);
            LastParameterUpdateSucceeded = updatedTheParameterValues;

            // On success the model is marked as needing a save unless the modeler state is 1 or 2.
            // On failure the cell is set to Outdated.
            if (updatedTheParameterValues)
            {
                var watState = mdDataObj.GeometryEditor.GetModelerState();
                if (
                    watState != 2 && //SOLID_WAT_STATE
                    watState != 1) //EDITABLEMODELER_STATE
                {
                    mdDataObj.GeometryEditor.SetNeedSaving(1);
                }
            }
            else
            {
                // Update the CAD and param error state.
                SetState(context, mdDataObjectRef, State.Outdated, "ObjectState");
            }
            return new ParameterUpdateResult(parameterValuesChanged, updatedTheParameterValues);
        }

        /// <summary>
        /// Result returned by PushParametersToGeometryEditor: whether any value changed, and
        /// whether the editor accepted the update.
        /// </summary>
        internal class ParameterUpdateResult
        {
            public bool ParameterValueChanged { get;  set; }

            public bool ParameterUpdateSucceeded { get; set; }

            public ParameterUpdateResult(bool parameterValueChanged, bool parameterUpdateSucceeded)
            {
                this.ParameterValueChanged = parameterValueChanged;
                this.ParameterUpdateSucceeded = parameterUpdateSucceeded;
            }

        }

        /// <summary>
        /// Clears the out-of-date flag and removes every parameter of the entity. It sleeps 250 ms
        /// before and after the removal, so each call blocks for at least half a second.
        /// </summary>
        public static void clearExistingParameters(IFullContext context,
                DataReference mdDataObjectRef)
        {
            DataModelHelper.SetProperty(context, mdDataObjectRef, "AreParametersOutOfDate", false);
            // Wait while parameters are still being changed
            Thread.Sleep(250);
            RemoveAllParametersInvoker.InvokeAndWait(context, mdDataObjectRef);
            Thread.Sleep(250);
        }

        /// <summary>
        /// True only for design point files whose path, once the project files directory prefix is
        /// removed, contains an MD folder; for example, &lt;project files&gt;/dp0/SYS/MD/SYS.scdoc
        /// matches. The prefix is removed by length, so the path must start with the project files
        /// directory.
        /// </summary>
        internal static bool IsMDAddinFile(IFullContext context, string strGeomFilePath)
        {
            if (IsDesignPointFile(context, strGeomFilePath))
            {
                string relativeFilePath = strGeomFilePath;
                string projDir = context.Project.FileManager.ProjectFilesDirectoryPath;
                relativeFilePath = relativeFilePath.Remove(0, projDir.Length);
                if (relativeFilePath.Contains(Path.DirectorySeparatorChar + "MD" + Path.DirectorySeparatorChar))
                {
                    return true;
                }
            }
            return false;
        }

        // Strip the number from the character+number string, e.g. A23 -->A
        public static string StripNumber(string input)
        {
            // Scans back from the end while characters compare between "0" and "9", and keeps
            // everything before them. Traced for "B7": position 1 is a digit and position 0 ends
            // the scan with lastAlphabet 2, so Substring(0, 2 - 2 + 1) gives "B". A string of only
            // digits gives an empty string, and a single character is returned as it is.
            int inputLength = input.Length;
            int lastAlphabet = 1;

            if (inputLength > 1)
            {
                for (lastAlphabet = 1; lastAlphabet <= inputLength; lastAlphabet++)
                {
                    int index = inputLength - lastAlphabet;
                    string lastc = input.Substring(index, 1);
                    if (lastc.CompareTo("0") > -1 && lastc.CompareTo("9") < 1)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            string output = input.Substring(0, inputLength - lastAlphabet + 1);
            return output;
        }
        //
        // Convert integer unit type and unit type to unit string
        // 

        public static string UnitInt2String(int nUnitType, int nUnit)
        {
            // Combines the two codes as 10 × type + unit. Type 1 with units 1, 3, 4, 6, 7 or 9
            // gives m, cm, mm, in, ft or um, and type 2 with unit 0 or 1 gives degree or radian.
            // For example, (1, 4) gives 14, which is "mm". Any other combination gives an empty
            // string.
            string unitString = string.Empty;
            switch (10 * nUnitType + nUnit)
            {
                case 11: unitString = "m"; break;
                case 13: unitString = "cm"; break;
                case 14: unitString = "mm"; break;
                case 16: unitString = "in"; break;
                case 17: unitString = "ft"; break;
                case 19: unitString = "um"; break;
                case 20: unitString = "degree"; break;
                case 21: unitString = "radian"; break;
                
                default:
                    break;
            }

            return unitString;
        }

        /// <summary>
        /// A non-empty name passed in wins. Otherwise the container's unique system directory is
        /// looked up, which throws if none can be found.
        /// </summary>
        private static string DetermineUniqueSystemDirectoryForContainer(IQueryContext context, DataContainerReference container, string systemName)
        {
            if (!String.IsNullOrEmpty(systemName))
            {
                return systemName;
            }
            return GetUniqueSystemDirectoryForContainer(context, container);
        }

        /// <summary>
        /// Checks only for null arguments; a running editor is not required.
        /// </summary>
        public static bool ValidEditor(IQueryContext context, DataContainerReference container)
        {
            // SC may be not running, and we can still find out configuration
            if (context == null || container==null )  
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty paths are never design point files; other paths are judged by the file
        /// manager.
        /// </summary>
        public static bool IsDesignPointFile(IQueryContext context, string specialFilePath)
        {
            if (String.IsNullOrEmpty(specialFilePath))
            {
                return false;
            }

            return context.Project.FileManager.IsDesignPointFile(specialFilePath);
        }

        //
        // Registers a 3D Application GeometryFile to the container if it has not already been registered as being part of the container
        //
        internal static DataReference RegisterGeometryFile(IFullContext context, DataContainerReference container, string filePath)
        {
            // Ensures the file at filePath is registered and associated with the container, and
            // returns its reference. If the lookup throws, the file is taken as deleted and null
            // is returned without registering anything. A file already associated with this
            // container is returned as it is.
            DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
            DataReferenceSet filesForContainer = GetFilesForContainerQuery.InvokeAndWait(context, container);
            DataReference geomFileRef = null;
            bool hasFileBeenDeleted = false;
            try
            {
                geomFileRef = GetRegisteredFileQuery.InvokeAndWait(context, filePath);
            }
            catch (Exception)
            {
                hasFileBeenDeleted = true;
            }

            if (!hasFileBeenDeleted)
            {
                if ((geomFileRef == null) || !filesForContainer.Contains(geomFileRef))
                {
                    DataReference scFileTypeDataRef = GetFileTypeQuery.InvokeAndWait(context, "GeometryFileType");
                    RegisteredFileInfo newFileInfo = new RegisteredFileInfo(filePath);
                    // A path waiting in unclaimedRepairedFiles reuses its stored reference and
                    // repaired path, and its entry is removed. Any other path is registered fresh
                    // as a "GeometryFileType" file. Either way, the reference is then associated
                    // with the container.
                    if (StaticHelper.unclaimedRepairedFiles.ContainsKey(filePath))
                    {
                        Pair<DataReference, string> repairedFileData = StaticHelper.unclaimedRepairedFiles[filePath];
                        geomFileRef = repairedFileData.First;
                        newFileInfo.FilePathAfterRepair = repairedFileData.Second;
                        StaticHelper.unclaimedRepairedFiles.Remove(filePath);
                    }
                    else
                    {
                        geomFileRef = RegisterFileCommand.InvokeAndWait(context, filePath,
                                                                        null,
                                                                        scFileTypeDataRef
                                                                        );
                    }
                    AssociateFileWithContainerCommand.InvokeAndWait(context, geomFileRef, container);
                }
            }
            return geomFileRef;
        }

        internal static void UnregisterGeometryFile(IFullContext context, 
                                            DataContainerReference container, 
                                            DataReference fileRef, 
                                            bool isFileDeleteable)
        {
            // Dead references are skipped entirely. A failed disassociation is ignored so the file
            // is still unregistered, and isFileDeleteable is passed for both delete options of
            // UnregisterFileCommand.
            if (!fileRef.IsAlive)
            {
                // File is dead, so don't try to unregister.
                return;
            }

            try
            {
                DisassociateFileWithContainerCommand.InvokeAndWait(context, fileRef, container);
            }
            catch (Exception)
            {
            }

            UnregisterFileCommand.InvokeAndWait(context, fileRef, isFileDeleteable, isFileDeleteable);
            DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
        }
        #endregion

        //
        // Return count of bad file paths
        //
        internal static int RepairAttachImportFileSource(IFullContext context, 
                    DataContainerReference container)
        {
            int numBadPaths = 0;
            DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            bool isSCRunning = DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
            if (isSCRunning)
            {
                bool haveCheckedExtensions = false;

                List<string> repairableImportedFilePaths = new List<string>();
                List<string> repairedImportedFilePaths = new List<string>();

                if (haveCheckedExtensions)
                {
                    int numRepairedFiles = repairableImportedFilePaths.Count;
                    for (int i = 0; i < numRepairedFiles; ++i)
                    {
                        string oldFilename = Path.GetFileName(repairableImportedFilePaths[i]);
                        string newFilename = Path.GetFileName(repairedImportedFilePaths[i]);
                        // Names are compared ignoring case under the current culture. A pair whose
                        // names differ counts as a bad path, and every pair is still passed to the
                        // editor together with that comparison result.
                        bool isSameFileName = oldFilename.Equals(newFilename,StringComparison.CurrentCultureIgnoreCase);

                        if (!isSameFileName)
                        {
                            ++numBadPaths;
                        }
                        mdDataObj.GeometryEditor.RepairImportAttachFeatureSource(repairableImportedFilePaths[i], repairedImportedFilePaths[i], isSameFileName);
                    }
                }
            }
            return numBadPaths;
        }

        // Unregisters all geometry files for a specific host/client container.
        internal static void UnregisterAllGeometryFiles(IFullContext context, DataContainerReference container)
        {
            // Unregisters every file associated with the container, then clears the entity's file
            // reference and path. Files other than the current geometry file are unregistered
            // without being deleted.
            DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
            DataReference geomFileRef = DataModelHelper.GetProperty<DataReference>(context, mdDataRef, "GeomFileReference");

            DataReferenceSet containerFiles = GetFilesForContainerQuery.InvokeAndWait(context, container);
            foreach (DataReference iGeomFileRef in containerFiles)
            {
                bool deleteImportFileAndParent = false;

                // The current geometry file, when it exists on disk, has three outcomes. It stays
                // registered if it lies in a design point folder outside MD. It is unregistered
                // and deleted if it lies inside an MD folder. It is unregistered but kept if it is
                // outside design point folders. An empty path or a missing file falls through to
                // unregistering without deletion.
                if (iGeomFileRef == geomFileRef)
                {
                    string geomFilePath = DataModelHelper.GetProperty<string>(context, iGeomFileRef, "Location");
                    if (!String.IsNullOrEmpty(geomFilePath))
                    {
                        if (File.Exists(geomFilePath))
                        {
                            bool isADesignPointFile = IsDesignPointFile(context, geomFilePath);
                            bool isAnMDAddinFile = IsMDAddinFile(context, geomFilePath);

                            //if it's NOT a design point file (and therefore assumed to exist in baseline directory), OR if it is an SC file (this
                            // additional condition is necessary since SC file might not be in design point directory)
                            if (!isADesignPointFile || isAnMDAddinFile)
                            {
                                deleteImportFileAndParent = isAnMDAddinFile;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
                UnregisterGeometryFile(context, container, iGeomFileRef, deleteImportFileAndParent);
            }

            // No geometry file now
            DataModelHelper.SetProperty<object>(context, mdDataRef, "GeomFileReference", null);
            DataModelHelper.SetProperty<object>(context, mdDataRef, "GeometryFilePath", null);
        }

        //
        // Move all files in the geometry app directory of the global design point for this specific SC to backup.
        //

        internal static void RemoveMaterialDesignerContainerGlobalFiles(IFullContext context, DataReference mdDataRef)
        {
            // Update containers
            DataContainerReference container = mdDataRef.Container;

            // If the unique system directory cannot be determined, the exception is swallowed and
            // nothing is moved. Only files directly inside <global design point>/<system>/MD go to
            // backup; subfolders are left as they are.
            string sSystemName = null;
            try
            {
                sSystemName = GetUniqueSystemDirectoryForContainer(context, container);
            }
            catch (Exception)
            {
            }

            if (!String.IsNullOrEmpty(sSystemName))
            {
                string scWorkDirPath = context.Project.FileManager.GetDesignPointDirectoryPath(FileManager.GetGlobalDesignPointDirectoryName(), false)
                                        + Path.DirectorySeparatorChar + sSystemName + Path.DirectorySeparatorChar + "MD";
                if (Directory.Exists(scWorkDirPath))
                {
                    string[] scWorkDirFiles = null;
                    scWorkDirFiles = Directory.GetFiles(scWorkDirPath);

                    foreach (string fileName in scWorkDirFiles)
                    {
                        context.Project.FileManager.MoveFileToBackup(fileName);
                    }
                }
            }
        }

        //
        // Convenience function to just return file path given a data reference dr
        //

        public static string GetFilePathFromDataReference(IQueryContext context, DataReference dataRef)
        {
            // Returns an empty string for a null reference, otherwise the file's Location.
            string strRetVal = "";
            if (dataRef != null)
            {
                strRetVal = DataModelHelper.GetProperty<string>(context, dataRef, "Location");
            }

            return strRetVal;
        }


        //
        // Reset the cell state based on the sources of the container.
        //
        internal static void ResetMaterialDesignerCellState(IFullContext context, DataReference mdDataRef)
        {
            // Chooses the state from the container's sources. No sources gives Outdated. Sources
            // that have never generated outputs, or that hold no significant data, give Obsolete.
            // The first source with generated outputs (time above 0) and significant data gives
            // Warning and ends the search. The out-of-date flag is cleared first so that
            // SetState's guard cannot block the chosen state.
            SourceContainerDictionary sources = GetSourcesForContainerQuery.InvokeAndWait(context, mdDataRef.Container);

            DataModelHelper.SetProperty<bool>(context, mdDataRef, "AreParametersOutOfDate", false);
            State state = State.Outdated;
            if (sources.Count >= 1)
            {
                //
                // Container has sources, so go through sources to see if any of them has generated outputs with significant data.
                //
                state = State.Obsolete;
                foreach (KeyValuePair<string, List<DataContainerReference>> kvp in sources)
                {
                    foreach (DataContainerReference dcr in kvp.Value)
                    {
                        if (context.Project.GetOutputsLastGeneratedTime(dcr) > 0 && context.Project.ContainsSignificantData(dcr))
                        {
                            state = State.Warning;
                            break;
                        }
                    }
                    if (state == State.Warning)
                    {
                        break;
                    }
                }
            }

            SetState(context, mdDataRef, state, "ObjectState");
        }

        internal static void CleanUpMaterialDesignerCell(IFullContext context, DataReference mdDataRef)
        {
            // Teardown order: geometry files are unregistered, and files in the active and global
            // design point MD folders are moved to backup. Parameters are then removed between
            // pauses, and the path, plug-in name, file reference and busy flag are cleared. The
            // state is reset last, after the out-of-date flag is already cleared. The fixed sleeps
            // add at least 850 ms per call.
            UnregisterAllGeometryFiles(context, mdDataRef.Container);
            RemoveMaterialDesignerFiles(context, mdDataRef);
            RemoveMaterialDesignerContainerGlobalFiles(context, mdDataRef);

            // All the data is gone now
            Thread.Sleep(100);
            // Unregister Parameters
            clearExistingParameters(context, mdDataRef);
            Thread.Sleep(250);

            DataModelHelper.SetProperty<string>(context, mdDataRef, "GeometryFilePath", "");
            DataModelHelper.SetProperty<string>(context, mdDataRef, "PlugInName", "");
            DataModelHelper.SetProperty<object>(context, mdDataRef, "GeomFileReference", null);
            DataModelHelper.SetProperty<Boolean>( context, mdDataRef, "isBusy", false );

            ResetMaterialDesignerCellState(context, mdDataRef);
        }

        // Remove all but .scdoc files in design point directory
        internal static void RemoveMaterialDesignerFiles(IFullContext context,
                            DataReference mdDataReference)
        {
            // Remove files generated for parameter updates
            string dpWorkPath = context.Project.FileManager.GetActiveDesignPointDirectoryPath();
            // Works in the active design point's <system>/MD folder and searches all of its
            // subfolders. Every file that IsGeometryFileSCDOC rejects is moved to backup. A
            // missing folder means there is nothing to do, but the system directory lookup itself
            // can throw.
            string sSystemName = GetUniqueSystemDirectoryForContainer(context,mdDataReference.Container);
            string sWorkDir = Path.Combine(dpWorkPath, sSystemName, "MD");

            if (!Directory.Exists(sWorkDir))
            {
                return;
            }

            string[] files = Directory.GetFiles(sWorkDir, "*", SearchOption.AllDirectories);
            foreach (string fileName in files)
            {
                if (!IsGeometryFileSCDOC(fileName))
                {
                    context.Project.FileManager.MoveFileToBackup(fileName);
                }
            }
        }

        //
        // Get the unique system directory name for the container.
        // It is used to create file names and windows titles.
        //
        internal static string GetUniqueSystemDirectoryForContainer(IQueryContext context, DataContainerReference container)
        {
            // Tries three sources in order: the first UniqueSystemDirectoryName value in the
            // container's system properties, then GetUniqueSystemDirectoryNameForContainerQuery,
            // then the entity's CachedUniqueSystemDirectory property. A failure of the first query
            // is swallowed and treated as missing. If all three give nothing, an exception is
            // thrown.
            string systemName = null;
            
            SystemPropertyDictionary systemProperties = null;

            try
            {
                systemProperties = GetSystemPropertiesForContainerQuery.InvokeAndWait(context, container);
            }
            catch (Exception)
            {
            }

            // One system per container
            if ( systemProperties == null || !systemProperties.ContainsKey("UniqueSystemDirectoryName"))
            {
                systemName = GetUniqueSystemDirectoryNameForContainerQuery.InvokeAndWait(context, container);
                if (String.IsNullOrEmpty(systemName))
                {
                    DataReference mdDataRef = GetDataReferenceFromContainer(context, container, "MaterialDesigner");
                    systemName = DataModelHelper.GetProperty<string>(context, mdDataRef, "CachedUniqueSystemDirectory");
                    if(String.IsNullOrEmpty(systemName))
                    {
                        throw new Exception("Cannot determine uniqe system dir");
                    }
                }
            }
            else
            {
                systemName = ListOperations.First(systemProperties["UniqueSystemDirectoryName"]);
            }
            return systemName;
        }

        /// <summary>
        /// Blocks with no timeout until the process ends. On Unix it polls /proc/&lt;pid&gt; once a
        /// second. Elsewhere, an unknown or already exited id returns at once, and a live process
        /// is waited on with WaitForExit.
        /// </summary>
        internal static void SleepTillProcessIsDead(int processId)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
            {
                string filename = "/proc/" + processId.ToString();
                while (Directory.Exists(filename))
                {
                    Thread.Sleep(1000);
                }
                return;
            }

            Process process = null;
            try
            {
                // retrieves a reference to a process that's running on the local machine with the specified Process ID.
                process = Process.GetProcessById(processId);
            }
            catch (Exception)
            {
            }

            // The process has ended, it does not exist.
            if (process == null || process.HasExited)
            {
                return;
            }

            // The process does exist.
            process.WaitForExit();
        }

        internal static bool IsFilePathRooted(string filePath)
        {
            if (Path.IsPathRooted(filePath))
            {
                return true;
            }
            Regex regex = new Regex(@"^[a-zA-Z]*?://");
            bool webPattern = regex.IsMatch(filePath);
            regex = new Regex(@"^[a-zA-Z]:");
            bool winPattern = regex.IsMatch(filePath);

            return (webPattern || winPattern);
        }

        /// <summary>
        /// The handler created in Load; null before Load runs.
        /// </summary>
        public static PreferenceHandler PreferenceHandler
        {
            get { return _prefHandler; }
        }

        #region WorkbenchAppConversions
        /// <summary>
        /// Integer codes 0 to 8 stored in ObjectState, in the order Fresh, OutPutExpired, Pending,
        /// Warning, Error, Outdated, Obsolete, Compat, Dormant. A State value outside these throws.
        /// </summary>
        public static int ConvertEnumState2IntObjectState(State s)
        {
            int res = -1;
            switch (s)
            {
                case State.Fresh: res = 0; break;
                case State.OutPutExpired: res = 1; break;
                case State.Pending: res = 2; break;
                case State.Warning: res = 3; break;
                case State.Error: res = 4; break;
                case State.Outdated: res = 5; break;
                case State.Obsolete: res = 6; break;
                case State.Compat: res = 7; break;
                case State.Dormant: res = 8; break;
                default:
                    throw new Exception("Unhandled State value : " + s.ToString());
            }
            return res;
        }
        
        // invert ConvertEnumState2IntObjectState
        public static  State ConvertIntObjectState2EnumState(int os)
        {
            // Inverse mapping. An unknown code, such as 9 or -1, becomes State.Warning instead of
            // throwing, so a round trip holds only for codes 0 to 8.
            switch (os)
            {
                case 0: return State.Fresh;
                case 1: return State.OutPutExpired;
                case 2: return State.Pending;
                case 3: return State.Warning;
                case 4: return State.Error;
                case 5: return State.Outdated;
                case 6: return State.Obsolete;
                case 7: return State.Compat;
                case 8: return State.Dormant;

                default:
                    return State.Warning;
            }
        }

        public static int ConvertLengthString2Int(string strLengthUnit)
        {
            // Same length numbering as GetUnitInt, with "km" giving 0, but null and unknown text
            // give -1 here where GetUnitInt gives 0. For example, "yd" gives 8 and "furlong" gives
            // -1.
            int iLengthUnit = -1;
            switch (strLengthUnit)
            {
                case "km":
                    iLengthUnit = 0;
                    break;
                case "m":
                    iLengthUnit = 1;
                    break;
                case "dm":
                    iLengthUnit = 2;
                    break;
                case "cm":
                    iLengthUnit = 3;
                    break;
                case "mm":
                    iLengthUnit = 4;
                    break;
                case "mi":
                    iLengthUnit = 5;
                    break;
                case "in":
                    iLengthUnit = 6;
                    break;
                case "ft":
                    iLengthUnit = 7;
                    break;
                case "yd":
                    iLengthUnit = 8;
                    break;
                case "um":
                    iLengthUnit = 9;
                    break;
                case "nm":
                    iLengthUnit = 10;
                    break;
                default:
                    break;
            }
            return iLengthUnit;
        }

        public static int ConvertAngleString2Int(string strAngleUnit)
        {
            // "degree" gives 0 and "radian" gives 1; anything else, including null, gives -1.
            int iAngleUnit = -1;
            switch (strAngleUnit)
            {
                case "degree":
                    iAngleUnit = 0;
                    break;
                case "radian":
                    iAngleUnit = 1;
                    break;
                default:
                    break;
            }
            return iAngleUnit;
        }
        
        #endregion WorkbenchAppConversions
        public static bool IsSCBusy(Guid guid)
        {
            // Returns false when no connection is stored for the Guid or the stored one is null;
            // otherwise it returns that connection's busy flag.
            GeometryApplicationConnectionObject aConn = null;
            StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out aConn);
            return (aConn != null) ? aConn.IsGeometryAppBusy : false;
        }

        public static bool IsSCBusy(IProtectedContext context, DataReference mdDataRef)
        {
            // Reads the Guid from the entity's "Guid" property without checking that the editor is
            // running, unlike throwExceptionIfGeometryAppBusy.
            Guid guid = new Guid(DataModelHelper.GetProperty<string>(context, mdDataRef, "Guid"));
            return IsSCBusy(guid);
        }

        //
        // Replace all path separator characters with the ones of the current OS
        //

        public static string EnsureCorrectOSPathSeparators(string filePath)
        {
            // On Unix, backslashes become slashes and each doubled slash is then collapsed:
            // C:\dir\f.scdoc becomes C:/dir/f.scdoc, and a doubled backslash becomes // and then
            // /. On other systems every slash becomes a backslash. Null is returned unchanged.
            if (filePath != null)
            {
                if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
                {
                    filePath = filePath.Replace( "\\", "/" );
                    filePath = filePath.Replace( "//", "/" );
                }
                else
                {
                    filePath = filePath.Replace( "/", "\\"  );
                }
            }
            return filePath;
        }

        internal static void SetDefaultPreferencesOnContainer(IFullContext context, DataContainerReference dcref)
        {
        }
        
        /// <summary>
        /// Rejects null, empty and names shorter than seven characters, then compares only the last
        /// five characters, ignoring case. For example, "Part.SCDOC" gives true and "p.sc" gives
        /// false.
        /// </summary>
        internal static bool IsGeometryFileSCDOC(string filename)
        {
            if (String.IsNullOrEmpty(filename))
            {
                return false;
            }

            int fileNameLen = filename.Length;
            if (fileNameLen < 7) // "x.scdoc".Length
            {
                return false;
            }

            string suffixStr = filename.Substring(fileNameLen - 5).ToUpper();
            if (suffixStr == "SCDOC")
            {
                return true;
            }

            return false;
        }

        #region SCUtils
        /// <summary>
        /// True only when four conditions all hold: the license check passes, the add-in named here
        /// is loaded, the plug-in preference is false, and the cached configuration is
        /// DirectModeler. Any failed condition returns false. The preference value is cast straight
        /// to bool, so a non-boolean value throws.
        /// </summary>
        public static bool IsSCInAddinMode( IQueryContext context, DataContainerReference mdContainer)
        {
            bool has3DLicense = Melmedex.Core.Components.Validation.Validator.Check(10700);

            Melmedex.Core.Addins.AddinBase scAddin = context.AddinManager.GetAddin("Melmedex.SpaceClaim.Core.Addin");
            bool isSCAddinLoaded = (scAddin != null) ? true : false;

            object value = GetPreferenceValueQuery.InvokeAndWait(context, "GeometryUseSpaceClaimAsPlugin");
            bool useIPFPreference = (bool)value;
            bool isSCDirectModeLicensed = (_spaceClaimConfigurationS == eSpaceClaimConfiguration.DirectModeler);
            
            // If we're licensed, the SC add-in is loaded, the user has not specified to use IPF,
            // and the user has a SCDM-based configuration, then we will open SC in add-in mode.

            if (has3DLicense)
            {
                if (isSCAddinLoaded)
                {
                    if(!useIPFPreference)
                    {
                        return isSCDirectModeLicensed;
                    }                    
                    return false;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Resets the cached configuration to DirectModeler, then reads CADConfigurationInfo.XML
        /// under &lt;install&gt;/commonfiles/CAD if that file exists. Without the file, the default
        /// stays.
        /// </summary>
        internal void CacheSpaceClaimConfiguration()
        {
            _spaceClaimConfigurationS = eSpaceClaimConfiguration.DirectModeler;
            string awpRoot = Melmedex.Addins.Infrastructure.StaticHelpers.PathHelper.InstallDirectory;
            string configFilename = Path.Combine(awpRoot, "commonfiles");
            configFilename = Path.Combine(configFilename, "CAD");
            configFilename = Path.Combine(configFilename, "CADConfigurationInfo.XML");
            if (!File.Exists(configFilename))
            {
                // Cannot determine whether SCDM is the default configuration.
                return;
            }

            XmlDocument configInfoDoc = new XmlDocument();
            // No XmlResolver is set, so external references in the document are not fetched.
            // Nothing here catches exceptions, so a malformed file makes the add-in's Load throw.
            configInfoDoc.XmlResolver = null;
            configInfoDoc.Load(configFilename);
            XmlNodeList SCInfoNodeList = configInfoDoc.GetElementsByTagName("SpaceClaim");

            // The element is used only when exactly one is found. Missing Configured and Target
            // attributes default to True and SCDM. True with SCDM keeps DirectModeler, True with
            // ENGINEER gives Engineering, and any other combination gives None. Comparisons are
            // case-sensitive, and zero or several elements leave DirectModeler.
            switch (SCInfoNodeList.Count)
            {
                case 1:
                    {
                        XmlNode SCInfoNode = SCInfoNodeList.Item(0);
                        if (SCInfoNode != null)
                        {
                            string scConfigured = (SCInfoNode.Attributes["Configured"] != null) ? SCInfoNode.Attributes["Configured"].Value : "True";
                            string scTarget = (SCInfoNode.Attributes["Target"] != null) ? SCInfoNode.Attributes["Target"].Value : "SCDM";

                            if (scConfigured.Equals("True") &&
                                scTarget.Equals("SCDM"))
                            {
                                _spaceClaimConfigurationS = eSpaceClaimConfiguration.DirectModeler;
                            }
                            else if (scConfigured.Equals("True") &&
                                     scTarget.Equals("ENGINEER"))
                            {
                                _spaceClaimConfigurationS = eSpaceClaimConfiguration.Engineering;
                            }
                            else
                            {
                                _spaceClaimConfigurationS = eSpaceClaimConfiguration.None;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }  
        }
        #endregion
        #endregion

        #region PersistedProperty
        /// <summary>
        /// Process-wide result of the most recent PushParametersToGeometryEditor call. It is true
        /// before any update has run.
        /// </summary>
        public static bool LastParameterUpdateSucceeded
        {
            get
            {
                return _lastParameterUpdateSucceeded;
            }
            set
            {
                _lastParameterUpdateSucceeded = value;
            }
        }
        internal static bool _lastParameterUpdateSucceeded = true;
        #endregion

        #region MoreIPerformanceTestCode
        /// <summary>
        /// Serializes WriteLogMessage so that concurrent messages do not interleave in the file.
        /// </summary>
        private static object _logFileLock = new object();

        internal static void CleanUpFailedDesignPointAttempts(IFullContext context)
        {
            // Closes every running editor in the project without saving, so unsaved changes are
            // discarded.
            IEnumerable<DataContainerReference> mdContainers = context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");

            foreach (DataContainerReference mdContainer in mdContainers)
            {
                DataReference mdDataRef = GetDataReferenceFromContainer(context, mdContainer, "MaterialDesigner");

                MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
                if (mdDataObj.IsRunning)
                {
                    CloseGeometryEditorIfOpen(context, mdDataRef, false);
                }
            }
        }

        public static void WriteLogMessage(string message)
        {
            // Appends one line to a fixed log file for the current OS while holding the lock. The
            // file is opened and closed for each message, and the lock is released in finally even
            // if opening or writing throws.
            Monitor.Enter(_logFileLock);
            try
            {
                string fileName = (System.Environment.OSVersion.Platform == System.PlatformID.Unix) ? "/tmp/RSM_Testing/LogFile.out" : @"C:\temp\LogFile.out";
                StreamWriter w = new StreamWriter(fileName, true); 
                w.WriteLine(message);	//write the string to the file
                w.Close();
            }
            finally
            {
              Monitor.Exit(_logFileLock);   
            }
        }
        #endregion

        #region Resolve Assembly

        /// <summary>
        /// Runs once, before the class is first used. The resolve handler is attached only while
        /// SetupResolve runs, so assemblies requested later are not resolved by it.
        /// </summary>
        static Addin()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            SetupResolve();
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        static void SetupResolve()
        {
            // Issue fix in AL for Loading the Assemblies using awp_root.
            Melviren.Common.Utilities.ResolveHelper.Initialize();
        }
        
        /// <summary>
        /// Handles only assembly names that start with the prefix checked below, loading
        /// &lt;name&gt;.dll from &lt;environment root&gt;/aisol/bin/&lt;platform&gt;. Any other
        /// name, a missing file or a load failure returns null, which leaves the runtime's normal
        /// resolution failure in place.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);
            string dllPath = null;
            string dllName = string.Format("{0}.dll", assemblyName.Name);

            if (assemblyName.Name.StartsWith("Melviren.Common.Utilities"))
            {
                dllPath = Environment.GetEnvironmentVariable("AWP_ROOT182");
                dllPath = Path.Combine(dllPath, "aisol");
                dllPath = Path.Combine(dllPath, "bin");
                dllPath = Path.Combine(dllPath, ApplicationConfiguration.DefaultConfiguration.MelmedexPlatform);
                dllPath = Path.Combine(dllPath, dllName);
            }

            if (string.IsNullOrEmpty(dllPath) || !File.Exists(dllPath))
            {
                return null;
            }

            try
            {
                return Assembly.LoadFrom(dllPath);
            }
            catch (System.Exception) 
            { 
            }


            return null;
        }

        #endregion
    }
}
