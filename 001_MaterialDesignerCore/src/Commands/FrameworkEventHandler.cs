/*
 * Subscribes, in its constructor, to framework events about systems, projects, design points,
 * files, the session and view layout, and reacts to each by walking the project's MaterialDesigner
 * containers. For each container it resolves the "MaterialDesigner" data object through
 * Addin.GetDataReferenceFromContainer, then reads or writes its properties through DataModelHelper
 * or a bound MaterialDesignerDataObject. Before-events (system delete, project replace, revert,
 * save) call Addin.throwExceptionIfGeometryAppBusy per container; after-events (replaced, design
 * point changed, relinked, repaired) refresh cached directories and geometry file properties.
 * Update-all design point runs are bracketed through the shared DesignPointUpdateManager: the
 * Update handler sets its IsDPUpdateAll flag and begins, and the AllUpdatesCompleted handler
 * clears the flag and finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Melmedex.Addins.Infrastructure.Events;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Commands;
using Melmedex.Core.Events;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Preference.Queries;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Events;
using Melmedex.Utilities;
using Melmedex.UI;
using Melmedex.UI.Toolkit;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// All behaviour is reached through the event subscriptions made in the constructor; the
    /// handlers are private and share only the _dpUpdateMgr field, with everything else read fresh
    /// from the event arguments or the project on each call.
    /// </summary>
    internal class FrameworkEventHandler
    {
        /// <summary>
        /// Design point update manager fetched once in the constructor; its IsDPUpdateAll flag
        /// carries state from frameworkEvents_AboutToUpdateDPs to frameworkEvents_CompletedDPs, and
        /// its IsOptimized flag decides whether frameworkEvents_DesignPointChanged re-points and
        /// reloads geometry.
        /// </summary>
        private DesignPointUpdateManager _dpUpdateMgr;

        /// <summary>
        /// Registers Handlers for Framework events
        /// </summary>
        internal FrameworkEventHandler()
        {
            // Most subscriptions go to this shared FrameworkEvents instance; the update and
            // all-updates-completed events come from DesignPointEventSource instead, and the view
            // coordinate change comes from the nested UIEvents source.
            FrameworkEvents mFrameworkEvents = FrameworkEvents.Instance;
            mFrameworkEvents.SystemFullyCreated += frameworkEvents_SystemFullyCreated;
            mFrameworkEvents.SystemAboutToDelete += frameworkEvents_SystemAboutToDelete;
            mFrameworkEvents.EntityModified += frameworkEvents_EntityModified;
            mFrameworkEvents.ProjectAboutToReplace += frameworkEvents_ProjectAboutToReplace;
            mFrameworkEvents.ProjectAboutToRevert += frameworkEvents_ProjectAboutToRevert;
            mFrameworkEvents.ProjectAboutToSave += frameworkEvents_ProjectAboutToSave;
            mFrameworkEvents.ProjectReplaced += frameworkEvents_ProjectReplaced;
            mFrameworkEvents.ProjectUnarchived += frameworkEvents_ProjectUnarchived;
            mFrameworkEvents.ProjectSaved += frameworkEvents_ProjectSaved;
            mFrameworkEvents.ProjectUnitSystemChanged += frameworkEvents_ProjectUnitSystemChanged;
            DesignPointEventSource.GetEventSource().Update += frameworkEvents_AboutToUpdateDPs;
            DesignPointEventSource.GetEventSource().AllUpdatesCompleted += frameworkEvents_CompletedDPs;
            mFrameworkEvents.DesignPointChanged += frameworkEvents_DesignPointChanged;
            mFrameworkEvents.AboutToDeleteDesignPointFilesFromPartialUpdate += frameworkEvents_AboutToDeleteDesignPointFilesFromPartialUpdate;
            mFrameworkEvents.FilesRelinked += frameworkEvents_FilesRelinked;
            mFrameworkEvents.FilesRepaired += frameworkEvents_FilesRepaired;
            mFrameworkEvents.SessionExiting += frameworkEvents_SessionExiting;
            mFrameworkEvents.UIEvents.ViewCoordinateMapChanged += UIEvents_ViewCoordinateMapChanged; 
            // The same manager instance is used by every later handler call, so state set on it in
            // one handler is visible in the others.
            _dpUpdateMgr = Addin.GetDPUpdateMgr();
        }

        private void frameworkEvents_ProjectUnitSystemChanged(object sender, FrameworkEventArgs e)
        {
            // Without a context there is no project to query, so the handler does nothing.
            if (e.Context == null)
            {
                return;
            }
            
            // Get current length and angle units (just calling these will store the unit string in AddinStatic class)

            string lengthUnit = Addin.GetLengthUnit(e.Context);
            string angleUnit = Addin.GetAngleUnit(e.Context);
          
            // Runs once per MaterialDesigner container in the project; a project with none makes
            // the loop body never run.
            foreach (DataContainerReference dataContainerReference in e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                    "MaterialDesigner");
                
                var bound = e.Context.Project.Bind<MaterialDesignerDataObject>(MaterialDesigner);

                bool isRunning = DataModelHelper.GetProperty<bool>(e.Context, MaterialDesigner, "IsRunning");
            }                
        }
        
        /// <summary>
        /// Handler for system fully created event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameworkEvents_SystemFullyCreated(object sender, FrameworkEventArgs e)
        {
            // The "System" entry is cast directly, so a value of another type throws
            // InvalidCastException here, while a missing entry that comes back as null is passed
            // on to the property read below.
            DataReference system = (DataReference)e.EventInformation.GetData("System");
            
            IEnumerable<DataContainerReference> containedContainers = null;

            // Reads the list of containers the new system holds; the null check below skips
            // systems for which the property yields nothing.
            containedContainers = DataModelHelper.GetProperty<IEnumerable<DataContainerReference>>(e.Context, system, "ContainsContainers");
            
            if (containedContainers != null)
            {                                
                foreach (DataContainerReference containedContainer in containedContainers)
                {
                    // ignore non-MD containers
                    if (e.Context.Project.GetContainerType(containedContainer) != "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                        continue;                                        

                    // Each MaterialDesigner container holds a data object named
                    // "MaterialDesigner", which carries the properties read here and in every
                    // other handler.
                    DataReference mdDataObjRef = Addin.GetDataReferenceFromContainer(e.Context, containedContainer, "MaterialDesigner");

                    DataModelHelper.GetProperty<string>(e.Context, mdDataObjRef, "GeometryFilePath");

                    // Only systems whose geometry editor is flagged as running have their name
                    // pushed through Addin.SetSystemName; stopped ones are left alone.
                    bool isRunning = DataModelHelper.GetProperty<bool>(e.Context, mdDataObjRef, "IsRunning");
                    if (isRunning)
                    {
                        Addin.SetSystemName(e.Context, containedContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Handler for system about to delete event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameworkEvents_SystemAboutToDelete(object sender, FrameworkEventArgs e)
        {
            // A null context means no project to inspect, so deletion proceeds without any busy
            // check.
            if (e.Context == null)
            {
                return;
            }
            // The "as" cast yields null when the entry is missing or of another collection type,
            // and the null check that follows then skips the loop.
            ReadOnlyCollection<DataContainerReference> dataContainers = e.EventInformation.GetData("DataContainers") as ReadOnlyCollection<DataContainerReference>;

            if (dataContainers != null)
            {
                foreach (DataContainerReference containedContainer in dataContainers)
                {
                    // ignore non-MD containers
                    if (e.Context.Project.GetContainerType(containedContainer) != "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                        continue;

                    // The busy check runs once per MaterialDesigner container being deleted;
                    // non-MaterialDesigner containers in the same deletion were already skipped
                    // above.
                    DataReference mdDataObjRef = Addin.GetDataReferenceFromContainer(e.Context, containedContainer, "MaterialDesigner");

                    // can't delete/cut from clipboard during geometry service operations
                    Addin.throwExceptionIfGeometryAppBusy(e.Context, mdDataObjRef);
                }
            }
            
        }

        /// <summary>
        /// In this EntityModified handler I detect changes to some properties
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameworkEvents_EntityModified(object sender, FrameworkEventArgs e)
        {
            // Only StandardDataEvent payloads carry the "Entity" and change-usage entries; other
            // event shapes are ignored entirely.
            StandardDataEvent dataEvent = e.EventInformation as StandardDataEvent;
            if (dataEvent != null)
            {
                DataReference dataReference = dataEvent.GetData("Entity") as DataReference;
                if (dataReference != null)
                {
                    // The change-usage map is cast directly, so a null entry stays null and is
                    // checked before use, while a value of another type would throw here.
                    Melmedex.Utilities.Collections.ReadOnlyDictionary<string, SpecUsage> propertyChanges =
                        (Melmedex.Utilities.Collections.ReadOnlyDictionary<string, SpecUsage>)dataEvent.GetData("PropertyChangeUsages");

                    DataContainerReference container = dataReference.Container;
                    // The owning container's type decides the branch: MaterialDesigner containers
                    // are examined for parameter and data object changes, anything else only for
                    // System entities.
                    string containerType = e.Context.Project.GetContainerType(container);

                    if (containerType == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {
                        // Matches every data type whose name begins with "ParameterAdapter", so
                        // any adapter variant is treated the same way.
                        if (dataReference.Type.StartsWith("ParameterAdapter"))
                        {
                            // Counts only a change to "Value" whose usage is not SpecUsage.None;
                            // for example, a map holding Value with usage None, or holding only
                            // other keys, leaves the system state untouched.
                            if (propertyChanges != null && propertyChanges.ContainsKey("Value") && propertyChanges["Value"] != SpecUsage.None)
                            {
                                string access = DataModelHelper.GetProperty<string>(e.Context, dataReference, "Access");
                                // Parameters whose Access is eGeometryParameterOutput are skipped,
                                // so only value changes on non-output parameters mark the system
                                // as needing an update.
                                if (access == "eGeometryParameterOutput")
                                {
                                    return;
                                }

                                DataReference mdDataObjRef = Addin.GetDataReferenceFromContainer(e.Context, container, "MaterialDesigner");
                                // Marks the owning system's ObjectState as NeedsUpdate; the
                                // AreParametersOutOfDate flag set next is written after this state
                                // change.
                                Addin.SetState(e.Context, mdDataObjRef, State.NeedsUpdate, "ObjectState");

                                // bug 1137055: calling ObjectState update state flag isn't enough since Geom App doesn't refresh in
                                // this scenario due to other checks in SC. This is a hack to get it to refresh.
                                DataModelHelper.SetProperty(e.Context, mdDataObjRef, "AreParametersOutOfDate", true);

                            }
                        }
                        else if (dataReference.Type == "MaterialDesigner")
                        {
                            // Only containers the project reports as holding significant data are
                            // checked further.
                            if (e.Context.Project.ContainsSignificantData(dataReference.Container))
                            {
                                // ObjectState is stored as an int and converted to the State enum;
                                // only a system currently UpToDate goes on to inspect the changed
                                // property names.
                                State state = Addin.ConvertIntObjectState2EnumState(DataModelHelper.GetProperty<int>(e.Context, dataReference, "ObjectState"));
                                if (state == State.UpToDate)
                                {
                                    // The "Properties" entry names the changed properties; when it
                                    // is missing or not a string collection the handler returns.
                                    IEnumerable mdPropertyChanges = dataEvent.GetData("Properties") as ReadOnlyCollection<string>;
                                    if (mdPropertyChanges == null)
                                        return;
                                    bool mdReset = false;
                                    foreach (string mdPropertyChange in mdPropertyChanges)
                                    {
                                        if (mdReset)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else if (dataReference.Type == "System")
                    {                                             
                        // For System entities the changed property names are scanned one by one; a
                        // missing list ends the handler.
                        IEnumerable systemPropertyChanges = dataEvent.GetData("Properties") as ReadOnlyCollection<string>;
                        if (systemPropertyChanges == null)
                            return;
                        foreach (string propertyChanged in systemPropertyChanges)
                        {
                            // A DisplayText change calls Addin.UpdateSystemName with the whole
                            // event information, once for each DisplayText entry in the list.
                            if (propertyChanged == "DisplayText")
                            {
                                Addin.UpdateSystemName(e.Context, e.EventInformation);
                            }
                        }
                    }
                }
            }
        }

        private void frameworkEvents_ProjectAboutToReplace(object sender, FrameworkEventArgs e)
        {            
            // The busy check runs before the close call for each container, and containers are
            // handled in turn, so with two systems the first one's editor is already closed by the
            // time the second is checked.
            IEnumerable<DataContainerReference> dataContainerReferences =
                e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            
            foreach (DataContainerReference dataContainerReference in dataContainerReferences)
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                                                                 "MaterialDesigner");
                Addin.throwExceptionIfGeometryAppBusy(e.Context, MaterialDesigner);
                Addin.CloseGeometryEditorIfOpen(e.Context, MaterialDesigner, false);
            }
        }
        
        private void frameworkEvents_ProjectAboutToRevert(object sender, FrameworkEventArgs e)
        {
            if (e.Context == null)
            {
                return;
            }
            // Same sequence as before replacement: per container, check the geometry app's busy
            // state and then close an open editor without the flag set.
            IEnumerable<DataContainerReference> dataContainerReferences =
                e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            
            foreach (DataContainerReference dataContainerReference in dataContainerReferences)
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                                                                 "MaterialDesigner");
                Addin.throwExceptionIfGeometryAppBusy(e.Context, MaterialDesigner);
                Addin.CloseGeometryEditorIfOpen(e.Context, MaterialDesigner, false);
            }
        }

        private void frameworkEvents_ProjectAboutToSave(object sender, FrameworkEventArgs e)
        {
            if (e.Context == null)
            {
                return;
            }
            // Before saving only the busy check runs; unlike replace and revert, open geometry
            // editors stay open across a save.
            IEnumerable<DataContainerReference> dataContainerReferences =
                e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            
            foreach (DataContainerReference dataContainerReference in dataContainerReferences)
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                                                                 "MaterialDesigner");
                Addin.throwExceptionIfGeometryAppBusy(e.Context, MaterialDesigner);
            }           
        }

        private void frameworkEvents_ProjectReplaced(object sender, FrameworkEventArgs e)
        {
            // Cached design point directory name and project files path are refreshed first, so
            // the path lookups in the loop below run against the replaced project's locations.
            Addin.UpdateCachedDesignPointDirectoryName(e.Context);
            Addin.UpdateCachedProjectFilesDirectoryPath(e.Context);

            IEnumerable<DataContainerReference> dataContainerReferences =
                e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");

            foreach (DataContainerReference dataContainer in dataContainerReferences)
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainer,
                                                                 "MaterialDesigner");

                // check if the file path has been replaced in the data model
                DataReference dataModelGeomReference = DataModelHelper.GetProperty<DataReference>(e.Context, MaterialDesigner, "GeomFileReference");
                // Systems without a GeomFileReference have no geometry file to reconcile and are
                // skipped.
                if (dataModelGeomReference != null)
                {
                    string dataModelGeomFilePath = DataModelHelper.GetProperty<string>(e.Context, MaterialDesigner, "GeometryFilePath");
                    string fileSystemGeomFilePath = Addin.GetFilePathFromDataReference(e.Context, dataModelGeomReference);
                    // The stored path is replaced whenever it differs from the path resolved from
                    // the file reference; this is an ordinal string comparison, so a path
                    // differing only by letter case also counts as changed and is rewritten.
                    if (fileSystemGeomFilePath != dataModelGeomFilePath)
                    {
                        // file has changed, update the properties so we don't have stale data
                        DataModelHelper.SetProperty(e.Context, MaterialDesigner, "GeometryFilePath", fileSystemGeomFilePath);
                    }
                }
            }            
        }

        private void frameworkEvents_ProjectUnarchived(object sender, FrameworkEventArgs e)
        {
            // Unarchiving only needs the cached project files directory path refreshed; no
            // per-system properties are touched.
            Addin.UpdateCachedProjectFilesDirectoryPath(e.Context);
        }

        private void frameworkEvents_ProjectSaved(object sender, FrameworkEventArgs e)
        {
            string path = Path.GetFileNameWithoutExtension(e.Context.Project.FileManager.GetProjectFilePath());
            int PID = Process.GetCurrentProcess().Id;
            string version = Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.VersionInfo.VersionString;

            //Use the preference query to see if temp directory has been set
            string prefValue = GetPreferenceValueQuery.InvokeAndWait(e.Context, "ProjectTemporaryFilesFolder") as string;
            
            // Each MaterialDesigner container is visited once after saving, computing its unique
            // system directory through Addin.GetUniqueSystemDirectoryForContainer.
            foreach (DataContainerReference dataContainerReference in e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {
                // The try wraps each container on its own, so an exception for one container is
                // caught and dropped and the loop carries on with the next.
                try
                {
                    DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                                                     "MaterialDesigner");
                    string dummy = Addin.GetUniqueSystemDirectoryForContainer(e.Context, dataContainerReference);
                }
                catch (Exception)
                {

                }                
            }
        }

        private void frameworkEvents_AboutToUpdateDPs(object sender, UpdateEventArgs e)
        {
            // Acts only for update-all-design-points runs or project updates via RSM; any other
            // update passing through this event source is ignored.
            if (UpdateEventHelper.IsUpdateAllDesignPointsUpdate(e) || UpdateEventHelper.IsProjectUpdateViaRsm(e)) // Workbench calls the systemupdate command during the project update
            {
                // Only the After phase of the action starts tracking; Before and other phases fall
                // through with no effect.
                if (e.ActionState == ActionState.After)
                {
                    if (e.Context == null)
                    {
                        return;
                    }
                    // The flag is set before beginUpdate so that frameworkEvents_CompletedDPs
                    // knows this run was started here and must be finished.
                    _dpUpdateMgr.IsDPUpdateAll = true;
                    _dpUpdateMgr.beginUpdate(e.Context);
                }
            }            
        }

        private void frameworkEvents_CompletedDPs(object sender, AllUpdatesCompletedEventArgs e)
        {
            // Completion is handled only when the flag was raised by an update-all run; other
            // completion events leave the manager untouched.
            if (_dpUpdateMgr.IsDPUpdateAll)
            {
                // Clearing the flag before handleDPCompletion means a second completion event
                // without a new begin does nothing, even if handleDPCompletion throws.
                _dpUpdateMgr.IsDPUpdateAll = false;
                // The completion event arguments are not consulted; the command context comes from
                // Addin.GetCommandContext and the true argument is passed on every call.
                _dpUpdateMgr.handleDPCompletion(Addin.GetCommandContext(), true);
            }
        }

        private void frameworkEvents_DesignPointAboutToChange(object sender, FrameworkEventArgs e)
        {
        }  
      
        /// <summary>
        /// Assumes that when this event is raised, a DesignPoint has been switched in (we are in DM)
        /// Hence, we need to change the cached Geometry Path to point to the selected DP, and get rid of
        /// old geometry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameworkEvents_DesignPointChanged(object sender, FrameworkEventArgs e)
        {
            // The update manager is told about the switch first, then the cached design point
            // directory name and project files path are refreshed, and only then are individual
            // systems examined.
            _dpUpdateMgr.handleDPChange(e.Context);

            Addin.UpdateCachedDesignPointDirectoryName(e.Context);
            Addin.UpdateCachedProjectFilesDirectoryPath(e.Context);
            
            // for each material designer system
            foreach (DataContainerReference dataContainerReference in e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {                
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                 "MaterialDesigner");
                
                DataReference fileReference = DataModelHelper.GetProperty<DataReference>(e.Context, MaterialDesigner, "GeomFileReference");
                
                // Systems with no GeomFileReference have nothing to re-point and are skipped.
                if (fileReference != null)
                {
                    string geometryFilePath = DataModelHelper.GetProperty<string>(e.Context, MaterialDesigner,
                                                                                   "GeometryFilePath");
                    
                    bool isRunning = DataModelHelper.GetProperty<bool>(e.Context, MaterialDesigner, "IsRunning");
                    // Re-pointing happens only when the current geometry path is recognized as a
                    // design point file and the update manager is not in optimized mode; either
                    // condition failing leaves the system as it is.
                    if (Addin.IsDesignPointFile(e.Context, geometryFilePath) && !_dpUpdateMgr.IsOptimized)
                    {
                        // SC will always notify the observers when the DP is changed and that will take care
                        // of ensuring that the link is correct and ensuring that schematogeom is set correctly/file reloaded

                        // However, we do still need to set the Details View and JournalFilePath here because they are uncached
                        DataReference dpFileReference = null;
                        // Passing null as the third argument differs from the partial-update
                        // handler, which passes the base design point directory name to the same
                        // query.
                        dpFileReference = GetDesignPointFileQuery.InvokeAndWait(e.Context, fileReference, null);

                        // When no design point file is found the data object properties are left
                        // unchanged, yet a running editor below is still reopened on its current
                        // path.
                        if (dpFileReference != null)
                        {
                            Addin.UpdateMaterialDesignerDataObjectProperties(e.Context, dataContainerReference,
                                                                      dpFileReference);    
                        }

                        // Update properties of GeomApp - must happen after new file is copied and added above
                        if (isRunning)
                        {
                            // The path is read from the bound object after the properties update
                            // above, so the editor opens whatever GeometryFilePath now holds,
                            // followed by RegisterFiles.
                            var bound = e.Context.Project.Bind<MaterialDesignerDataObject>(MaterialDesigner);

                            bound.GeometryEditor.Open(bound.GeometryFilePath);
                            bound.GeometryEditor.RegisterFiles();
                        }
                    }
                }
            }            
        }

        private void frameworkEvents_AboutToDeleteDesignPointFilesFromPartialUpdate(object sender, FrameworkEventArgs e)
        {
            // The affected files are the design point files about to be deleted by the partial
            // update; each system's geometry reference is looked up in this collection.
            ReadOnlyCollection<DataReference> files = e.EventInformation.GetData("AffectedFiles") as ReadOnlyCollection<DataReference>;

            // for each material designer system
            foreach (DataContainerReference dataContainerReference in e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                    "MaterialDesigner");

                // file reference to the actual file the DM is pointing to
                DataReference fileReferenceInDataModel = null;
                fileReferenceInDataModel = DataModelHelper.GetProperty<DataReference>(e.Context, MaterialDesigner, "GeomFileReference");

                // set the file path (and other init-like properties) to the new DP file if it is one                
                if (fileReferenceInDataModel != null)
                {
                    // check to see if this file is the one that will be deleted and needs to be repointed
                    if (files.Contains(fileReferenceInDataModel))
                    {
                        // NOTE: must rebind cached DP location here since we just updated a parameter, no other way to notify
                        // ObserverSubscriber class that we're changing data source
                        DataReference dpFileReference = GetDesignPointFileQuery.InvokeAndWait(e.Context, fileReferenceInDataModel,
                                                                      e.Context.Project.FileManager.BaseDesignPointDirectoryName);
                        // If no replacement file is found the system keeps its old reference to
                        // the soon-deleted file.
                        if (dpFileReference != null)
                        {
                            Addin.UpdateMaterialDesignerDataObjectProperties(e.Context, dataContainerReference, dpFileReference);
                        }
                    }
                }
            }            
        }

        private void frameworkEvents_FilesRelinked(object sender, FrameworkEventArgs e)
        {
            // for each material designer system
            IEnumerable<DataContainerReference> dataContainerReferences =
                e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");            
            foreach (DataContainerReference dataContainerReference in dataContainerReferences)
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                 "MaterialDesigner");
                // The system's current geometry file reference, matched below against each
                // relinked file.
                DataReference fileReference = DataModelHelper.GetProperty<DataReference>(e.Context, MaterialDesigner, "GeomFileReference");

                // replaced files
                DataReference[] files = e.EventInformation.GetData("AffectedFiles") as DataReference[];
                foreach (DataReference file in files)
                {
                    // Matching is by object identity, so only the very same DataReference instance
                    // held by the system triggers an update; an equal but distinct object does
                    // not.
                    if (Object.ReferenceEquals(file, fileReference))
                    {
                        Addin.UpdateMaterialDesignerDataObjectProperties(e.Context, dataContainerReference, file);                        
                    }
                }
            }
        }

        private void frameworkEvents_FilesRepaired(object sender, FrameworkEventArgs e)
        {
            // The two arrays are parallel: AffectedFiles[i] is the repaired reference and
            // OldFilePaths[i] is the path it had before repair, so both must have matching lengths
            // for the index loop below.
            DataReference[] filesFromDM = e.EventInformation.GetData("AffectedFiles") as DataReference[];
            string[] filesFromFileSystem = e.EventInformation.GetData("OldFilePaths") as string[];

            for (int i = 0; i < filesFromDM.Length; i++)
            {
                DataReference repairedFileReference = filesFromDM.GetValue(i) as DataReference;
                string oldFilePath = filesFromFileSystem.GetValue(i) as string;
                // The new path is read from the repaired reference's Location property after the
                // repair.
                string newFilePath = DataModelHelper.GetProperty<string>(e.Context, repairedFileReference, "Location");

                // for each material designer system
                IEnumerable<DataContainerReference> dataContainerReferences =
                     e.Context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
                // Tracks whether any MaterialDesigner system uses this repaired file; several
                // systems may share one reference and each gets updated.
                bool claimed = false;
                foreach (DataContainerReference dataContainerReference in dataContainerReferences)
                {
                    DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(e.Context, dataContainerReference,
                                 "MaterialDesigner");
                    // A system claims the file when its GeomFileReference equals the repaired
                    // reference, and its data object properties are refreshed from that reference.
                    if (DataModelHelper.GetProperty<DataReference>(e.Context, MaterialDesigner, "GeomFileReference") == repairedFileReference)
                    {
                        Addin.UpdateMaterialDesignerDataObjectProperties(e.Context, dataContainerReference, repairedFileReference);
                        claimed = true;
                    }
                }

                // A file no system claimed is kept only if its new path has the geometry file
                // type; for example, a repaired file whose type differs from the GeometryFileType
                // result is dropped.
                if (!claimed && (GetFileTypeQuery.InvokeAndWait(e.Context, "GeometryFileType") == GetFileTypeOfFileQuery.InvokeAndWait(e.Context, newFilePath)))
                {
                    // repair did not claim this file for any DP's, so it will have to wait until startup runs
                    // and starupHandler can take it off the unclaimedRepairedFile list and update the system
                    // that truly needs that link
                    Addin.StaticHelper.unclaimedRepairedFiles.Add(oldFilePath, Pair.Make<DataReference, string>(repairedFileReference, newFilePath));                                                        
                }
            }
        }

        /// <summary>
        /// Using the framework SessionExiting event here, and we will close the editor if it is
        /// still open when the user exits the application. This will allow the user to save or discard its changes
        /// but prevent deadlock if the user tries to close the editor after exiting the application and receiving the
        /// "really exit while the other application is running" dialog. In most applications this was unavoidable
        /// due to the lack of a framework event, but in this case we do have an event and we can use it to our advantage.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frameworkEvents_SessionExiting(object sender, FrameworkEventArgs e)
        {
            // The context comes from the event information's "CommandContext" entry rather than
            // from e.Context.
            IProtectedContext context = e.EventInformation.GetData("CommandContext") as IProtectedContext;

            // We need to close all geometry editors upon closing the Workbench session so we don't accidentally
            // cause Workbench to crash later

            foreach (DataContainerReference dataContainerReference in context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
            {
                DataReference MaterialDesigner = Addin.GetDataReferenceFromContainer(context, dataContainerReference,
                                 "MaterialDesigner");

                // TryBind is used here, whereas the other handlers call Bind, and IsRunning on the
                // result decides whether this system's editor is closed.
                var bound = context.Project.TryBind<MaterialDesignerDataObject>(MaterialDesigner);

                // Only running editors are closed; stopped systems need no action before the
                // session ends.
                if (bound.IsRunning)
                {
                    Addin.CloseGeometryEditorIfOpen(context, MaterialDesigner, false);
                }
            }
            
        }

        private void UIEvents_ViewCoordinateMapChanged(object sender, FrameworkEventArgs e)
        {
            // Only ViewCoordinateMapChangedEvent payloads are handled; other event information is
            // ignored.
            ViewCoordinateMapChangedEvent viewCoordinateMapChanged = e.EventInformation as ViewCoordinateMapChangedEvent;
            if (viewCoordinateMapChanged != null)
            {
                // The context is taken from CurrentContext rather than the event arguments, as a
                // query context for reads and a command context for the busy check.
                var context = CurrentContext.AsQueryContext;
                foreach (var container in CurrentContext.AsQueryContext.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner"))
                {
                    var dataReference = Addin.GetDataReferenceFromContainer(context, container,
                                     "MaterialDesigner");

                    var bound = CurrentContext.AsQueryContext.Project.Bind<MaterialDesignerDataObject>(dataReference);

                    bool isBusy = Addin.IsSCBusy(CurrentContext.AsCommandContext, dataReference);

                    // The system id is pushed only when the editor is running, not in batch mode
                    // and not busy; any one of these failing skips the container for this change.
                    if (bound.IsRunning && !bound.IsSCRunningInBatchMode && !isBusy)
                    {
                        List<Coordinate> coordinates;
                        // TryGetValue leaves coordinates null when the view has no entry for this
                        // container, and the null check below then skips it.
                        viewCoordinateMapChanged.View.CoordinateMap.TryGetValue(container, out coordinates);

                        if (coordinates != null)
                        {
                            // Only the first coordinate is used: it is turned into an alphabetic
                            // label and passed through Addin.StripNumber before comparison.
                            var IDLabel = Addin.StripNumber(IDManager.GetAlphabeticLabelFromCoordinate(coordinates[0]));

                            // The label is cached on the data object so the editor is told only on
                            // a real change; for example, a cached label of "B" and a new label of
                            // "B" make no SetSystemId call.
                            if (bound.CachedCellID != IDLabel)
                            {
                                bound.GeometryEditor.SetSystemId(IDLabel);
                                bound.CachedCellID = IDLabel;
                            }
                        }
                    }
                }
            }
        }        
    }
}
