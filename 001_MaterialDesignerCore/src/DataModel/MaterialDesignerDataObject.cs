/*
 * Holds the persisted and session-only state of a Material Designer data entity: where its
 * geometry comes from, which plug-in opens it, a per-instance guid, the map of upstream
 * connections and some migration flags. The guid is the key into the shared Addin.StaticHelper
 * connection table, and IsRunning checks that table for a live connection. GeometryFilePath
 * converts between absolute paths and paths stored relative to
 * Addin.StaticHelper._projectFilesDirectory, so that directory must be set before paths are
 * assigned or read. The geometry editor is created on first access and then reused.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.DataObjects.Events;
using Melmedex.Core.DataModel.DataSpec;
using Melmedex.Core.DataModel.Geometry;
using Melmedex.Core.DataModel.Geometry.Exceptions;
using Melmedex.Core.DataModel.Geometry.ItemEvents;
using Melmedex.Core.DataModel.ProjectSystem.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataSpecs.Common;
using Melmedex.Core.FileManagement;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.MaterialDesigner.Core.DataModel.DataObjects;
using Melmedex.MaterialDesigner.Core.Queries;
using Melmedex.MaterialDesigner.Wrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
    [DataEntity(
        "MaterialDesigner",
        MemberApplicabilityHandler = typeof(MaterialDesignerDataObjectMemberApplicabilityHandler),
        IsParameterizable = false,
        Exposure = ExposureLevel.Public,
        JournalVariableName = "mdProperties"
        )]
    public class MaterialDesignerDataObject : DataObject
    {
        #region Data Definition
        // Geometry data
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation)]
        public DataReference EngineeringDataTransfer;

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation)]
        public DataReference GeomFileReference;

        /// <summary>
        /// Backing store for GeometryFilePath. It holds a path relative to the project files
        /// directory when the assigned path lay under it, or else the path exactly as assigned. The
        /// GeometryFilePath getter may rewrite it in place.
        /// </summary>
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly)]
        public string _geometryFileRelativePath;//path relative to project file

        /// <summary>
        /// Backing store for PlugInName. It is written only by the PlugInName setter and is hidden
        /// on reads while TemporaryPlugInName is non-empty.
        /// </summary>
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly)]
        public string _geometryPlugInName;

        // Additional data to control geometry editing...
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, label: "DEBUG ONLY: Temp CAD PlugIn (Active SC Edit)", group: "Geometry Source", isPersistent: false, @default: "")]
        public string TemporaryPlugInName;

        // This is the guid this object was created with.  Assigning a new guid 
        // will cause this object to recreate a new application connection object.
        [Spec(ExposureLevel.Hidden, @default: null, access: SpecAccess.Safe, usage: SpecUsage.Presentation)]
        public string Guid;

        // This Dictionary maps the upstream Engineering Data reference to the guid of the external connection
        // (of which this is the downstream consumer)
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation)]
        public Dictionary<DataReference, Guid> UpstreamConnections;

        /// <summary>
        /// Cached editor that the GeometryEditor getter fills on demand. Setting it to null makes
        /// the next read build a new one.
        /// </summary>
        private BaseGeometryEditor _geometryEditor = null;
#endregion

        #region PMDB Migration

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly)]
        public bool AreParametersOutOfDate;
        
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: false)]
        public bool IsGeomCellUpdating;

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: false)]
        public bool IsGeomCellRefreshing;

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: false)]
        public string CachedCellID = "";

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: false)]
        public string CachedSystemTypeAbbr = "";

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: false)]
        public string CachedUniqueSystemDirectory = "";
        
        /// <summary>
        /// Plain field with no Spec attribute. It is read and written only through
        /// IsSCRunningInBatchMode.
        /// </summary>
        bool _isSpaceClaimRunningInBatchMode = false;

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, access: SpecAccess.ReadOnly, isPersistent: true)]
        public bool AreParametersMigratedFromLegacyDatabaseImport = false;
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, @default: 5)]
        public int ObjectState;
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, isPersistent: false, @default: 5)]
        public int ObjectStateAtLastSave;
        #endregion

        public MaterialDesignerDataObject(string name, DataObjectContainer container)
            : base(name, container)
        {
            // Each new instance gets a fresh guid in string form. IsRunning parses it with new
            // Guid(...), so a null or malformed value there would throw instead of returning
            // false.
            Guid = System.Guid.NewGuid().ToString();
            // This goes through the property setter, and an empty value takes its else branch,
            // leaving the backing field as "".
            GeometryFilePath = "";
            PlugInName = "";
            TemporaryPlugInName = "";

            // Starts empty, so callers can add entries without a null check.
            UpstreamConnections = new Dictionary<DataReference, Guid>();
            _geometryEditor = null;
        }

        [Spec(
       label: "Geometry File Name",
       group: "Geometry Source",
       usage: SpecUsage.Presentation,
       access: SpecAccess.ReadOnly,
       isPersistent: false)]
        public string GeometryFilePath
        {
            get
            {
                // A path that was never set reads as "" rather than being combined with the
                // project directory.
                if (String.IsNullOrEmpty(this._geometryFileRelativePath))
                    return "";

                // Absolute paths, which the setter keeps for files outside the project files
                // directory, come back unchanged.
                if (Addin.IsFilePathRooted(this._geometryFileRelativePath))
                    return this._geometryFileRelativePath;

                // Without a known project files directory a relative path cannot be resolved, so
                // the method falls through to return "".
                if (!String.IsNullOrEmpty(Addin.StaticHelper._projectFilesDirectory))
                {
                    // Rebases paths that live under some other "dpN" folder onto the current one;
                    // "dpall" paths and paths already under the current folder are left alone.
                    // Example: with current folder "dp0", "dp3/SYS/a.x" finds the separator at
                    // index 3 and becomes "dp0" + "/SYS/a.x".
                    if (this._geometryFileRelativePath.StartsWith("dp") &&
                        !this._geometryFileRelativePath.StartsWith("dpall") &&
                        !this._geometryFileRelativePath.StartsWith(Addin.StaticHelper._currentDPDirectory))
                    {
                        // The platform separator is tried first, then both literal separators, so
                        // paths saved on either kind of system can still be split. A path with no
                        // separator at all cannot be rebased and throws.
                        int idxPathSeparator = this._geometryFileRelativePath.IndexOf(Path.DirectorySeparatorChar);
                        if (idxPathSeparator == -1)
                            idxPathSeparator = this._geometryFileRelativePath.IndexOf('\\');
                        if (idxPathSeparator == -1)
                            idxPathSeparator = this._geometryFileRelativePath.IndexOf('/');
                        if (idxPathSeparator == -1)
                            throw new InvalidOperationException(String.Format("Unable to parse the geometry file path: {0}", this._geometryFileRelativePath));
                        // The rewrite is stored back into the field, so a getter call changes the
                        // object's state and later reads skip this branch.
                        this._geometryFileRelativePath = Addin.StaticHelper._currentDPDirectory + this._geometryFileRelativePath.Substring(idxPathSeparator);
                    }
                    return Path.Combine(Addin.StaticHelper._projectFilesDirectory, this._geometryFileRelativePath);
                }
                return "";
            }
            set
            {
                string geometryFilePath = value;

                // The prefix test ignores case. A value outside the directory, or any value while
                // the directory is unknown, is stored as given.
                if (!String.IsNullOrEmpty(geometryFilePath) &&
                    !String.IsNullOrEmpty(Addin.StaticHelper._projectFilesDirectory) &&
                    geometryFilePath.StartsWith(Addin.StaticHelper._projectFilesDirectory, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Because the StartsWith check above passed with the same comparison, this
                    // index is 0.
                    int projectFilesDirectoryIndex = geometryFilePath.IndexOf(Addin.StaticHelper._projectFilesDirectory, StringComparison.CurrentCultureIgnoreCase);

                    // Removes the directory plus one separator. Example: with the directory
                    // "/work/files" (11 characters), "/work/files/dp0/geo.x" loses 12 characters
                    // and is stored as "dp0/geo.x".
                    this._geometryFileRelativePath = geometryFilePath.Remove(
                        projectFilesDirectoryIndex,
                        Addin.StaticHelper._projectFilesDirectory.Length + Path.DirectorySeparatorChar.ToString().Length);

                }
                else
                {
                    // Null is stored as "", so the getter's empty check covers both null and
                    // empty.
                    this._geometryFileRelativePath = String.IsNullOrEmpty(geometryFilePath) ? "" : geometryFilePath;
                }

            }
        }

        [Spec(
            label: "CAD Plug-In",
            group: "Geometry Source",
            usage: SpecUsage.Presentation,
            access: SpecAccess.ReadOnly,
            isPersistent: false)]
        public string PlugInName
        {
            get
            {
                // This is a temporary property that exists only for the duration of the 
                // active edit session. This is a hack until SC can be integrated in the live edit.
                if (String.IsNullOrEmpty(TemporaryPlugInName))
                    return this._geometryPlugInName;
                else
                    return TemporaryPlugInName;
            }
            set
            {
                this._geometryPlugInName = value;
            }
        }

        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, isPersistent: false, access: SpecAccess.Safe)]
        public bool IsRunning
        {
            get
            {
                GeometryApplicationConnectionObject _geometryConnection = null;

                // Parsing happens on every read, and the result is the key into the shared
                // connection table.
                Guid myGuid = new Guid(Guid);

                Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(myGuid, out _geometryConnection);

                // A connection only counts as running when its SpaceClaimHelper is also set; a
                // table entry without one reads as not running.
                if (_geometryConnection != null && _geometryConnection.SpaceClaimHelper != null)
                    return true;
                // Reading this property has a side effect: when nothing is running, it clears the
                // temporary plug-in name, so PlugInName falls back to the persisted value.
                TemporaryPlugInName = "";
                return false;
            }
        }

        // Returns the geometry editor for the currently selected geometry.  For now, we limit 
        // the number of SpaceClaims that can be open to 1 at a time.
        public BaseGeometryEditor GeometryEditor
        {
            get
            {
                IFullContext context = Addin.GetCommandContext();
                // Returns null without creating or caching an editor when no command context is
                // available, so callers must check for null.
                if (context == null)
                    return null;

                if (_geometryEditor == null)
                {
                    // Created once per data object and then reused on later reads until the setter
                    // replaces it.
                    _geometryEditor = new SpaceClaimGeometryEditor(this);
                }
                return _geometryEditor;
            }
            set
            {
                _geometryEditor = value;
            }
        }

        /// <summary>
        /// This property gets whether SpaceClaim is running in batch mode or not.
        /// </summary>
        [Spec(ExposureLevel.Hidden, usage: SpecUsage.Presentation, isPersistent: false, access: SpecAccess.Safe)]
        public bool IsSCRunningInBatchMode
        {
            get
            {
                GeometryApplicationConnectionObject _geometryConnection = null;

                Guid myGuid = new Guid(Guid);

                Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(myGuid, out _geometryConnection);

                // The result comes only from the backing field, which is set through the setter.
                return _isSpaceClaimRunningInBatchMode;
            }
            set
            {
                _isSpaceClaimRunningInBatchMode = value;
            }
        }
    }
}
