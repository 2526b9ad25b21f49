/*
 * Receives callbacks from a separate geometry application process over .NET Remoting and turns
 * them into project data-model operations for one material designer cell. Each instance is bound
 * to the cell through a DataReference given at construction and a command context supplied later
 * through SetCommandContext; most callbacks use both, so the context must be set before the remote
 * side starts calling. Parameter-creation callbacks record the new parameter references in a
 * session list, which onFileSave clears and RemoveParametersCreatedDuringTheSession walks to
 * delete them again. Several callbacks look up the cell's connection object in a static dictionary
 * keyed by the cell's Guid property to update busy, termination and deletion-queue state, and
 * onLogSCExit removes the cell's helper from a second static dictionary before resetting or
 * exiting the cell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Runtime.Remoting;

using Melmedex.Core;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using Melmedex.UI;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.MaterialDesigner.Wrapper;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Events;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Persistence.Commands;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.Persistence;
using Melmedex.Core.Preference.Queries;

using Melmedex.UI.Standard;

using Melviren.IPC.Remoting.Common;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Deriving from MarshalByRefObject means the remote process calls this object through a proxy
    /// and the methods run in the hosting process. How long the proxy stays valid is set in
    /// InitializeLifetimeService.
    /// </summary>
    public class MaterialDesignerCallbackHelper : MarshalByRefObject, ISpaceClaimCallbackHelper, IMDCallbackHelper
    {
        /// <summary>
        /// Stays null until SetCommandContext is called. Only onStateChange and
        /// getCurrentWorkingDirectory check it for null; the other callbacks dereference it
        /// directly.
        /// </summary>
        private IFullContext _commandContext = null;
        /// <summary>
        /// The cell's material designer data object. Its Container is used to find the sibling
        /// "MaterialDesigner" object and to register, reset and refresh files for the cell.
        /// </summary>
        private DataReference _mdRef = null;
        /// <summary>
        /// Parameter references returned by CreateParameterInvoker since the last successful
        /// onFileSave, kept so they can be removed again.
        /// </summary>
        private List<DataReference> _parametersCreatedDuringSCSession;
        /// <summary>
        /// Replaces the bound data object without touching the session parameter list.
        /// </summary>
        public void setMaterialDesignerDataReference(DataReference dr)
        {
            _mdRef = dr;
        }

        /// <summary>
        /// Matches bringToFrontInvoker's signature so it can be passed to Control.Invoke and run on
        /// the window's own thread.
        /// </summary>
        private delegate void bringToFrontDelegate();
        /// <summary>
        /// Access type given to parameters created by onParameterCreated. onParameterChanged passes
        /// the same value as a literal, and the output-parameter callbacks use a separate output
        /// value.
        /// </summary>
        private string _inputParamAccessType = "eGeometryParameterInput";
        private Object _callbackMutex = new Object();

        /// <summary>
        /// Starts with an empty session parameter list. The command context is not known yet and
        /// must be supplied through SetCommandContext.
        /// </summary>
        public MaterialDesignerCallbackHelper(DataReference dr)
        {
            _mdRef = dr;
            _parametersCreatedDuringSCSession = new List<DataReference>();
        }

        /// <summary>
        ///     This is used to lease the object to meet the lifetime required by caller.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // The base implementation creates the lease that governs how long the remoting proxy
            // stays reachable without calls.
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Lease timings can be changed only while the lease is still in its Initial state.
            // Once it is active, .NET rejects changes, so later calls return the lease unchanged.
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = RemotingLifeTimes.InitialLeaseTime;
                lease.SponsorshipTimeout = RemotingLifeTimes.SponsorshipTimeout;
                lease.RenewOnCallTime = RemotingLifeTimes.RenewOnCallTime;
            }
            // Returning the configured lease is what applies these times to this object's remoting
            // lifetime.
            return lease;
        }

        /// <summary>
        /// Must be called before any callback that reads the project, parameters or file manager.
        /// </summary>
        public void SetCommandContext( IFullContext context )
        {
            _commandContext = context;
        }

        /// <summary>
        /// Deletes each parameter recorded during the session through
        /// RemoveParameterCommand.InternalExecute with the stored reference. The list itself is
        /// left as it is; onFileSave is what clears it.
        /// </summary>
        public void RemoveParametersCreatedDuringTheSession()
        {
            foreach( var parameterRef in _parametersCreatedDuringSCSession )
            {
                RemoveParameterCommand.InternalExecute(_commandContext, _mdRef, parameterRef);
            }
        }

        /// <summary>
        /// Runs on the project window's thread because onRaiseProjectWindow marshals it there
        /// through Control.Invoke.
        /// </summary>
        private void bringToFrontInvoker()
        {
            // if the project workspace is undocked, bring the window to the front
            ((Melmedex.UI.Toolkit.Control)(Addin.GetGuiOperationContext().Workspace.FrameWindow.Window)).BringToFront();
        }

        /// <summary>
        /// Marshals the bring-to-front call synchronously onto the window's thread. Any exception
        /// is discarded, so a window that cannot be raised never fails the remote call.
        /// </summary>
        public void onRaiseProjectWindow()
        {
            try
            {
                // Can't use InvokeOperation as this wait to open the window then invoke operation.
                MaterialDesignerCallbackHelper.bringToFrontDelegate bd = new MaterialDesignerCallbackHelper.bringToFrontDelegate(this.bringToFrontInvoker);
                ((Melmedex.UI.Toolkit.Control)(Addin.GetGuiOperationContext().Workspace.FrameWindow.Window)).Invoke(bd, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the status code sent by the geometry application onto the sibling
        /// "MaterialDesigner" object's schematic state. For example, 2 sets UpdateRequired and 1
        /// sets Error. Nothing happens when the context or data reference is missing.
        /// </summary>
        public void onStateChange(int stateValue)
        {
            if (_commandContext != null && _mdRef != null)
            {
                // Get SpaceClaim data reference
                DataReference dr = Addin.GetDataReferenceFromContainer(_commandContext, _mdRef.Container, "MaterialDesigner");

                // Change state based upon return value of SpaceClaim callback call
                switch (stateValue)
                {
                    // -1 and 0 both mean up to date. Any value other than -1, 0, 1 or 2 matches no
                    // case and leaves the state unchanged.
                    case -1:
                    case 0:
                        {
                            Addin.SetState(_commandContext, dr, ProjectSchematic.State.UpToDate, "State");
                            break;
                        }
                    case 1:
                        {
                            Addin.SetState(_commandContext, dr, ProjectSchematic.State.Error, "State");
                            break;
                        }
                    case 2:
                        {
                            Addin.SetState(_commandContext, dr, ProjectSchematic.State.UpdateRequired, "State");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Decides whether a file the geometry application just saved must become the cell's new
        /// registered geometry file. For example, if the cell references a.scdoc and b.scdoc is
        /// saved, the paths differ, so the old registration may be dropped and b.scdoc is
        /// registered and written into the cell's properties.
        /// </summary>
        public void onFileSave(string filename)
        {
            // A path that does not exist on disk ends the call early, before the session parameter
            // list is cleared.
            if (File.Exists(filename) == false)        // for some reason, donot get the fault saved file, so just ignore.
            {
                return;
            }

            DataReference geomRef = null;
            string filePath = string.Empty;

            bool createNewGeomRef = false;
            // Get SpaceClaim data reference
            geomRef = DataModelHelper.GetProperty<DataReference>(_commandContext, _mdRef, "GeomFileReference");
            if (geomRef != null && geomRef.IsAlive == false)
            {
                filePath = DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "GeometryFilePath");
            }
            // Only a live reference is compared with the saved name. A null or dead reference
            // always leads to a new registration.
            if (geomRef != null && geomRef.IsAlive)
            {
                filePath = DataModelHelper.GetProperty<string>(_commandContext, geomRef, "Location");

                // check to see if the input geometry is actually the same with current geometry reference in material designer cell

                if (filePath != filename)
                {
                    // The comparison is an exact string match, so the same file spelled with
                    // different letter case or separators also counts as a new file.
                    createNewGeomRef = true;
                }
            }
            else
            {
                // if the geomRef is not alive or cannot be found, always create new geomeRef
                createNewGeomRef = true;
            }

            if (createNewGeomRef)
            {
                // unregister stale geometry file if it was a strange case where the original node was saved as something else
                // if geomRef is not null, it must not equals to the saved scdoc name
                if (geomRef != null && geomRef.IsAlive)
                {
                    bool isCommonFileFormatAddinFile = Addin.IsMDAddinFile(_commandContext, filePath);
                    bool isNonDesignPointFile = !Addin.IsDesignPointFile(_commandContext, filePath);

                    // must do the unregistration; else we end up with n number of links pointing to the same input geometry.
                    // if the input geometry actually got changed in fact, we wont do an enormous amount of work in vain since these
                    // relations would be recreated by the queries called after this unregistration.

                    // First query is to avoid accidentally unregistering a file ingested by a design point.
                    bool shouldUnregister = isNonDesignPointFile && Addin.IsGeometryFileSCDOC(filePath) ||
                                     isCommonFileFormatAddinFile && _commandContext.Project.FileManager.GetDesignPointNameFromFile(filename) == _commandContext.Project.FileManager.BaseDesignPointDirectoryName;

                    // && binds tighter than ||: the old file is unregistered either when it is not
                    // a design-point file and is a geometry document, or when it is an addin file
                    // and the saved file belongs to the base design point directory.
                    if (shouldUnregister) Addin.UnregisterGeometryFile(_commandContext, _mdRef.Container, geomRef, isCommonFileFormatAddinFile);
                }

                // existing geom ref is somthing else;
                geomRef = Addin.RegisterGeometryFile(_commandContext, _mdRef.Container, filename);

                // Writes the saved file name and its new registration into the cell's data object.
                // The session parameter list is then cleared whether or not a new registration was
                // made.
                Addin.UpdateMaterialDesignerDataObjectProperties(_commandContext, _mdRef.Container, filename, geomRef);
            }

            // Clean up cached parameter.
            _parametersCreatedDuringSCSession.Clear();
        }

        /// <summary>
        /// Queues a file for deletion after the geometry application stops. Null or empty paths and
        /// paths already queued are ignored, and nothing is queued when the cell has no connection
        /// object.
        /// </summary>
        public void onQueueFileForPostSCStopRemoval(string filePath)
        {
            // new Guid throws if the cell's Guid property is null or not in GUID format, and the
            // exception reaches the remote caller.
            Guid materialDesignerGUID = new Guid(DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "Guid"));

            GeometryApplicationConnectionObject geomAppConnObject = null;
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(materialDesignerGUID, out geomAppConnObject))
            {
                if (!String.IsNullOrEmpty(filePath) && !geomAppConnObject.FilesForPostStopDeletion.Contains(filePath))
                {
                    geomAppConnObject.FilesForPostStopDeletion.Add(filePath);
                }
            }
        }
        /// <summary>
        /// Records on the cell's connection object whether the geometry process may be terminated.
        /// The call is a no-op when the cell has no connection object.
        /// </summary>
        public void onAllowProcessTermination(bool allowTermination)
        {
            Guid materialDesignerGUID = new Guid(DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "Guid"));

            GeometryApplicationConnectionObject geomAppConnObject = null;
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(materialDesignerGUID, out geomAppConnObject))
            {
                geomAppConnObject.AllowProcessTermination = allowTermination;
            }
        }

        /// <summary>
        /// Resolves where the cell's file is saved and, when asked, moves that file and the files
        /// of its companion directory to backup. Returns the resolved path, or an empty string
        /// after any failure, which is also reported to the user as an error.
        /// </summary>
        public string onCloseSC(bool moveFileToBackup)
        {
            bool exceptionCaught = false;
            string absSavePath = "";
            try
            {
                // Passing null as the last argument leaves the target path to be derived from the
                // cell's container alone.
                absSavePath = Addin.ResolveTargetFilePath(_commandContext, _mdRef.Container, null);

                // The move is attempted only when a backup was requested and the resolved file
                // actually exists.
                if (moveFileToBackup && !String.IsNullOrEmpty(absSavePath) && File.Exists(absSavePath))
                {
                    _commandContext.Project.FileManager.MoveFileToBackup(absSavePath);
                }

                // Move the saved scdoc's corresponding directory too.
                string scdocDirPath = absSavePath + ".MelmedexModeling";
                // The suffix makes this string non-empty even when absSavePath is empty, so in
                // practice the directory existence test decides.
                if (moveFileToBackup && !String.IsNullOrEmpty(scdocDirPath) && Directory.Exists(scdocDirPath))
                {
                    // Directory.GetFiles lists only the files at the top level, so files in
                    // subdirectories are not backed up.
                    String[] scdocFiles = Directory.GetFiles(scdocDirPath);
                    _commandContext.Project.FileManager.BackupFiles(scdocFiles);
                }
            }
            catch (System.Exception)
            {
                // Any failure in resolving or backing up clears the returned path, so the caller
                // sees no save location.
                absSavePath = "";
                exceptionCaught = true;
            }

            if( exceptionCaught)
            {
                // The localized message text is followed directly by the project files directory
                // path, with no separator added.
                var message = Message.Format("SaveFailedBecauseOfNoPermission")
                            + _commandContext.Project.FileManager.ProjectFilesDirectoryPath;

                Melmedex.Core.Events.StandardMessageEvent standardErrorMessage = new StandardMessageEvent(MessageType.Error, "ExceptionTypeString", "MDAddin", message, null, null, null);
                // PublishAndWait blocks until the message event has been published, before the
                // empty path is returned.
                EventManager.FrameworkInstance.PublishAndWait(standardErrorMessage);
            }
            
            return absSavePath;
        }

        /// <summary>
        /// Creates an input parameter with length dimension and unit type -1, meaning default
        /// units. A non-null result is recorded so the session can remove it later.
        /// </summary>
        public void onParameterCreated(string parameterName, double parameterValue)
        {
            int dimensionType = (int)Melmedex.Units.DataModel.DimensionType.Length;
            int unitType = -1;  //Default Units
            string accessType = _inputParamAccessType;

            var pdRef = CreateParameterInvoker.InvokeAndWait(_commandContext, _mdRef, parameterName, accessType, parameterValue, dimensionType, unitType, null, null, null);
            if (pdRef != null)
            {
                _parametersCreatedDuringSCSession.Add(pdRef);
            }
        }

        /// <summary>
        /// When a parameter is changed from SpaceClaim, WorkbenchMD should be notified and parametervalue
        /// stored should be updated accordingly
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        public void onParameterChanged(string parameterName, double parameterValue)
        {
            // Updates an input parameter's value, clears the cell's out-of-date flag and then
            // refreshes the schematic state.
            int dimensionType = (int)Melmedex.Units.DataModel.DimensionType.Length;
            int unitType = -1;
            string accessType = "eGeometryParameterInput";

            DataReference dr = Addin.GetDataReferenceFromContainer(_commandContext, _mdRef.Container, "MaterialDesigner");
            // The object state is read before the parameter change, so the state that is
            // re-applied afterwards is the state from before the change.
            int objectState = DataModelHelper.GetProperty<int>(_commandContext, dr, "ObjectState");

            ChangeParameterInvoker.InvokeAndWait(_commandContext, _mdRef, parameterName, parameterValue, dimensionType, unitType, accessType);

            // Clears AreParametersOutOfDate because the value now matches what the geometry
            // application reports.
            DataModelHelper.SetProperty<bool>(_commandContext, _mdRef, "AreParametersOutOfDate", false);

            // The state is re-applied only for UpToDate or Error. The raw integer goes to
            // onStateChange, which reads it with its own -1, 0, 1, 2 table.
            if (Addin.ConvertIntObjectState2EnumState(objectState) == ProjectSchematic.State.UpToDate || Addin.ConvertIntObjectState2EnumState(objectState) == ProjectSchematic.State.Error)
            {
                onStateChange(objectState);
            }
        }

        public void onParameterRenamed(string parameterName, string newParameterName)
        {
        }

        public void onParameterCreated2(string parameterName, double parameterValue, int unitType, int unit, int nReadOnly)
        {
        }

        public void onParameterChanged2(string parameterName, double parameterValue, int unitType, int unit, int nReadOnly)
        {
        }

        /// <summary>
        /// Unlike creation and change, removal is wrapped in a handler passed to FrameworkAutoEvent
        /// rather than invoked directly in this call.
        /// </summary>
        public void onParameterRemoved(string parameterName)
        {
            Melmedex.Addins.Infrastructure.Remoting.RemotingEventHelper.FrameworkAutoEvent(true, new Melmedex.Addins.Infrastructure.Remoting.FrameworkEventHandler(() =>
                {
                    RemoveParameterCommand.InvokeAndWait(_commandContext, _mdRef, parameterName);
                }));
        }

        /// <summary>
        /// Returns 1 when the framework reports it is busy and 0 otherwise. Any other exception
        /// propagates to the remote caller.
        /// </summary>
        public int onSaveProject()
        {
            // there are two scenarios, if app is running in interactive mode(UISpaceClaim), we save project by calling save operation to let UI refresh when operations completed.
            // if it's batch mode, then we call save command directly.

            try
            {
                // In interactive mode, the save runs as a UI operation so the interface can
                // refresh when it finishes. Otherwise the save command is invoked directly.
                if (UIManager.IsRunningInteractively)
                {
                    // operation awaits to complete and allow refresh of UI
                    UIManager.Instance.InvokeOperation(typeof(SaveProjectOperation));
                }
                else
                {
                    SaveCommand.InvokeAndWait(_commandContext);
                }
                
            }
            catch (FrameworkBusyException)
            {
                // let SpaceClaim addin know that is it because the framework is busy
                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Registers an imported file against the cell's container. The returned reference is not
        /// kept.
        /// </summary>
        public void registerImportedFile(string filename)
        {
            Addin.RegisterGeometryFile(_commandContext, _mdRef.Container, filename);
        }
        /// <summary>
        /// Looks up the registration for the file and does nothing if none exists. It unregisters
        /// when the file is an addin file or is not a design-point file, always passing false for
        /// the addin flag. Failures are discarded.
        /// </summary>
        public void unregisterImportedFile(string filename)
        {
            DataReference geomRef = Melmedex.Core.FileManagement.Queries.GetRegisteredFileQuery.InvokeAndWait(_commandContext, filename);
            if( geomRef != null )
            {
                bool isCommonFileFormatAddinFile = Addin.IsMDAddinFile(_commandContext, filename);
                bool isNonDesignPointFile = !Addin.IsDesignPointFile( _commandContext, filename );

                if( isCommonFileFormatAddinFile || isNonDesignPointFile)
                {
                    try
                    {
                        Addin.UnregisterGeometryFile(_commandContext, _mdRef.Container, geomRef, false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }            
        }

        /// <summary>
        /// Returns null instead of throwing when no command context has been set.
        /// </summary>
        public string getCurrentWorkingDirectory()
        {
            if (_commandContext != null)
            {
                return _commandContext.Project.FileManager.GetActiveDesignPointDirectoryPath();
            }
            else { return null; }
        }

        /// <summary>
        /// Any nonzero value marks the geometry application as busy; 0 clears the flag.
        /// </summary>
        public void onBusyStateChange(int isBusy)
        {
            Guid matDesignerId = new Guid(DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "Guid"));

            GeometryApplicationConnectionObject geomApp = null;
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(matDesignerId, out geomApp))
            {
                geomApp.IsGeometryAppBusy = isBusy == 0 ? false : true;
            }
        }

        public string onGetUserFolderPath()
        {
            return Addin.GetUserFolderPath(_commandContext);
        }

        /// <summary>
        /// Appends a directory separator to the preference value. For example, "D:\perm" becomes
        /// "D:\perm\". On any failure, falls back to the user folder path, to which no separator is
        /// appended.
        /// </summary>
        public string onGetPermanentFilesFolderPath()
        {
            var path = String.Empty;
            try
            {
                path = GetPreferenceValueQuery.InvokeAndWait(_commandContext, "ProjectPermanentFilesFolder") as string;
                path = path + System.IO.Path.DirectorySeparatorChar;
            }
            catch (Exception)
            {
                path = onGetUserFolderPath();
            }
            return path;
        }

        /// <summary>
        /// Hands control back to the workbench after the geometry was refreshed, by running the
        /// refresh on the cell's container.
        /// </summary>
        public void onRefreshInput()
        {
            // Called from addin when geometry is refreshed and now we have to give control back to workbench.
            RefreshMDInvoker.InvokeAndWait(_commandContext, _mdRef.Container);
        }
        /// <summary>
        /// Returns true when at least one modified upstream container has outputs generated at a
        /// time above zero. For example, timestamps 0 and 123 give true, while all zeros fall
        /// through to the AreSCParametersOutOfDate property. That property is separate from the
        /// AreParametersOutOfDate flag that onParameterChanged clears.
        /// </summary>
        public bool DoesNeedRefresh()
        {
            bool needRefresh = false;
            bool shouldRefresh = false;
            // Determine if any upstream data has changed before saving so the cell is refreshed after save and state is set
            // correctly.
            ReadOnlyCollection<DataContainerReference> modifiedDCRefs = GetModifiedUpstreamContainersQuery.InvokeAndWait(_commandContext, _mdRef.Container);
            // This tentative result survives only if the loop below finds an upstream container
            // that has generated outputs.
            needRefresh = modifiedDCRefs.Count > 0;

            foreach (DataContainerReference dcRef in modifiedDCRefs)
            {
                // A timestamp of zero or less is treated as no outputs ever generated, so a change
                // in that container alone does not force a refresh.
                long currentOutputDirectoryTimeStamp = _commandContext.Project.GetOutputsLastGeneratedTime(dcRef);

                if (currentOutputDirectoryTimeStamp > 0)
                {
                    shouldRefresh = true;
                    break;
                }

            }

            if (shouldRefresh == false) needRefresh = false;

            if (needRefresh == false)
            {
                // The property is read only when the upstream check did not already decide that a
                // refresh is needed.
                needRefresh = DataModelHelper.GetProperty<bool>(_commandContext, _mdRef, "AreSCParametersOutOfDate");
            }

            return needRefresh;
        }

        /// <summary>
        /// Cleans the cell, resets its container under a write lock and then restarts
        /// significant-data tracking. This order means tracking starts from the reset state. Any
        /// failure in these steps is discarded.
        /// </summary>
        public void onCleanUpGeometryCell()
        {
            try
            {
                Addin.CleanUpMaterialDesignerCell(_commandContext, _mdRef);
                // The using block releases the container write lock even if the reset throws, and
                // tracking is restarted only after the lock is released.
                using (_commandContext.ContainerWriteLock(_mdRef.Container))
                {
                    _commandContext.Project.ResetForClean(_mdRef.Container);
                }
                _commandContext.Project.StartTrackingSignificantData(_mdRef.Container);
            }
            catch
            { }

        }
        /// <summary>
        /// Reads the named property from the sibling "MaterialDesigner" object as text. A missing
        /// object, a null value or any other failure yields an empty string.
        /// </summary>
        public string GetGeometryCellPreference(string preferenceName)
        {
            string preferenceValue = string.Empty;
            try
            {
                DataReference dr = Addin.GetDataReferenceFromContainer(_commandContext, _mdRef.Container, "MaterialDesigner");
                object value = DataModelHelper.GetProperty<object>(_commandContext, dr, preferenceName);
                preferenceValue = value.ToString();
            }
            catch (Exception)
            {
            }
            return preferenceValue;
        }

        /// <summary>
        /// Returns the parent directory of the project's temporary directory, or an empty string if
        /// it cannot be obtained.
        /// </summary>
        public string GetWB2TemporaryFolder()
        {
            string preferenceValue = string.Empty;
            try
            {
                preferenceValue = System.IO.Path.GetDirectoryName( _commandContext.Project.FileManager.GetProjectTemporaryDirectoryPath() );
            }
            catch (Exception)
            {
            }
            return preferenceValue;
        }
        public string GetWbICEngineCellPreference(string pName)
        {
            string preferenceValue = string.Empty;
            try
            {
                GetSourcesForContainerQuery.InvokeAndWait( _commandContext, _mdRef.Container );
            }
            catch( Exception )
            {}
            return preferenceValue;
        }
        
        public void onSetUnitInAddin(string unitSystemName)
        {

        }
        /// <summary>
        /// Handles the geometry application's exit in a fixed order: detach from the connection
        /// object, drop the registered callback helper, reset the cell if its file is gone, and
        /// issue Exit only if none is already running.
        /// </summary>
        public void onLogSCExit()
        {
            bool isExitCommand = true;
            // get application connection

            Guid materialDesignerGUID = new Guid(DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "Guid"));
            GeometryApplicationConnectionObject geomAppConnectionObject = null;
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(materialDesignerGUID, out geomAppConnectionObject))
            {
                // If the cell has no connection object, isExitCommand stays true, so no Exit is
                // issued from here.
                isExitCommand = geomAppConnectionObject.IsExitCommandBeingExecuted;
                // Clearing the connection object's helper reference stops it from calling into the
                // exited application.
                geomAppConnectionObject.SpaceClaimHelper = null;

                MaterialDesignerCallbackHelper callbackHelper = null;
                if (Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(materialDesignerGUID, out callbackHelper))
                {
                    // Removes the helper stored for this cell's Guid, so later lookups no longer
                    // find it.
                    Addin.StaticHelper._SpaceClaimCallbackHelpers.Remove( materialDesignerGUID );
                    callbackHelper = null;
                }
            }

            // Reset the cell if its geometry file no longer exists.
            string filePath = DataModelHelper.GetProperty<string>(_commandContext, _mdRef, "GeometryFilePath");
            // File.Exists also returns false for a null or empty path, so a cell with no recorded
            // geometry file is reset too.
            if (!File.Exists(filePath))
            {
                ResetMDInvoker.InvokeAndWait(_commandContext, _mdRef.Container);
            }
            // if Exit() has been executed before, there is no need to call Exit again otherwise double exit may happens.
            if (isExitCommand == false)
            {
                // We use Pretend version here since the entire process system is not setup properly in initialization
                Exit exitCommand = new Exit();
                // The Exit command targets only this cell's container.
                exitCommand.MaterialDesignerContainer = _mdRef.Container;
                Addin.StaticHelper.RootContext.PretendToInvoke(exitCommand);
            }
        }
        /// <summary>
        /// Publishes the text as an error event with a fixed type string and source, and blocks
        /// until it is published.
        /// </summary>
        public void PostSCErrorMessage(string message)
        {
            Melmedex.Core.Events.StandardMessageEvent standardErrorMessage = new StandardMessageEvent(MessageType.Error, "ExceptionTypeString", "MDAddin", message, null, null, null);
            EventManager.FrameworkInstance.PublishAndWait(standardErrorMessage);

        }
        /// <summary>
        /// Same as PostSCErrorMessage, but with warning severity.
        /// </summary>
        public void PostSCWarningMessage(string message)
        {
            Melmedex.Core.Events.StandardMessageEvent standardWarningMessage = new StandardMessageEvent(MessageType.Warning, "ExceptionTypeString", "MDAddin", message, null, null, null);
            EventManager.FrameworkInstance.PublishAndWait(standardWarningMessage);
        }

        /// <summary>
        /// Converts the project's length unit name into the integer code used across the remoting
        /// interface.
        /// </summary>
        public int GetProjectLengthUnit()
        {
            string value = Addin.GetLengthUnit(_commandContext);
            return Addin.ConvertLengthString2Int(value);
        }

        /// <summary>
        /// Converts the project's angle unit name into the integer code used across the remoting
        /// interface.
        /// </summary>
        public int GetProjectAngleUnit()
        {
            string value = Addin.GetAngleUnit(_commandContext);
            return Addin.ConvertAngleString2Int(value);
        }
        /// <summary>
        /// Delegates to Utilities.BackupFile with the cell's command context and a true flag.
        /// </summary>
        public void BackupFile(string filename)
        {
            Utilities.BackupFile(_commandContext, filename, true);
        }

        /// <summary>
        /// Same as onParameterCreated but with the output access type. The result goes into the
        /// same session list, so output parameters are also removed by
        /// RemoveParametersCreatedDuringTheSession.
        /// </summary>
        public void onOutputParameterCreated(string parameterName, double parameterValue)
        {
            int dimensionType = (int)Melmedex.Units.DataModel.DimensionType.Length;
            int unitType = -1;  //Default Units
            string accessType = "eGeometryParameterOutput";

            var pdRef =  CreateParameterInvoker.InvokeAndWait(_commandContext, _mdRef, parameterName, accessType,
                parameterValue, dimensionType, unitType, null, null, null);
            if (pdRef != null)
            {
                _parametersCreatedDuringSCSession.Add(pdRef);
            }
        }

        /// <summary>
        /// Updates an output parameter's value only. Unlike the input-parameter change, it neither
        /// clears the out-of-date flag nor re-applies the schematic state.
        /// </summary>
        public void onOutputParameterChanged(string parameterName, double parameterValue)
        {
            int dimensionType = (int)Melmedex.Units.DataModel.DimensionType.Length;
            int unitType = -1;
            string accessType = "eGeometryParameterOutput";

            DataReference dr = Addin.GetDataReferenceFromContainer(_commandContext, _mdRef.Container, "MaterialDesigner");
            int objectState = DataModelHelper.GetProperty<int>(_commandContext, dr, "ObjectState");

            ChangeParameterInvoker.InvokeAndWait(_commandContext, _mdRef, parameterName, parameterValue, dimensionType, unitType, accessType);
        }

        /// <summary>
        /// Removes an output parameter by name through the same FrameworkAutoEvent wrapping used by
        /// onParameterRemoved.
        /// </summary>
        public void onOutputParameterRemoved(string parameterName)
        {
            Melmedex.Addins.Infrastructure.Remoting.RemotingEventHelper.FrameworkAutoEvent(true, new Melmedex.Addins.Infrastructure.Remoting.FrameworkEventHandler(() =>
            {
                RemoveParameterCommand.InvokeAndWait(_commandContext, _mdRef, parameterName);
            }));
        }
    }
}
