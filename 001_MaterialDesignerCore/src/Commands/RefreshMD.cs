/*
 * Refreshes a material designer component from its modified upstream sources. RefreshMD.Execute
 * resolves the component's data object and does all of its work inside a RefreshMDCommandDisposer
 * scope, which sets IsGeomCellRefreshing on entry and, on exit, clears it and either closes the
 * geometry editor or resets its refreshing flag. If parameters are out of date, Execute launches
 * the editor when it is not running and pushes the parameters. It then copies transfer files from
 * modified EngineeringData connections into the component's MD directory. Finally it sets the
 * component state and signals the container as refreshed under a write lock.
 */
using Melmedex.Addins.Infrastructure.DataTransfer;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesigner.Core.UI;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Melmedex.Addins.Infrastructure.StaticHelpers;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// <para>Refresh command refreshes the input data in a material designer component by consuming all
    /// changed data from upstream (source) components. This command also updates the modified
    /// parameters in the geometry editor. </para>
    /// <para>After succesful execution of this command, the material designer component goes into "update
    /// required" state.</para>
    /// </summary>
    [Command("RefreshMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Unselectable)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "RefreshMD")]
    public partial class RefreshMD
    {
        /// <summary>
        /// <bf>The Material Designer Container data reference</bf>
        /// </summary>
        [Parameter]
        public DataContainerReference Container;

        /// <summary>
        /// Read only when the disposer is built in Execute, so LeaveSCOpenIfLaunched must be called
        /// before Execute to keep an editor launched by this command open afterwards.
        /// </summary>
        bool _leaveSCOpenIfLaunched;
        public void LeaveSCOpenIfLaunched()
        {
            _leaveSCOpenIfLaunched = true;
        }

        public void Execute(IFullContext context)
        {
            // Find the data object which corresponds to the input container.
            DataReference materialDesignerObjectRef = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");

            // Find the Material Designer object which owns this data object.
            MaterialDesignerDataObject materialDesigner = Addin.GetMaterialDesignerDataObject(context, materialDesignerObjectRef);
            // Dispose runs even when a UserReadableFailureException is thrown below. An editor
            // that was not running when this scope began is closed again at the end, unless
            // _leaveSCOpenIfLaunched was set.
            using (var disposer = new RefreshMDCommandDisposer(context, materialDesignerObjectRef, _leaveSCOpenIfLaunched))
            {
                bool parametersOutOfDate = DataModelHelper.GetProperty<bool>(context, materialDesignerObjectRef, "AreParametersOutOfDate");
                // Read once and not refreshed. The EngineeringData case below tests this same
                // snapshot, even if the editor was launched in the parameter branch.
                bool isRunning = DataModelHelper.GetProperty<bool>(context, materialDesignerObjectRef, "IsRunning");

                if (parametersOutOfDate)
                {
                    // Start the geometry editor
                    if (!isRunning)
                    {
                        // Launches the editor and waits for it. The bound object's own IsRunning
                        // is checked afterwards to confirm the launch worked.
                        EditMDInvoker.InvokeAndWait(context, Container, false, "");
                        if (!materialDesigner.IsRunning)
                        {
                            throw new UserReadableFailureException(Message.Format("RefreshFailed"));
                        }
                        // The refreshing flag is left set here. Dispose clears it later, or closes
                        // the editor.
                        materialDesigner.GeometryEditor.SetGeometryCellRefreshing(true);
                        materialDesigner.GeometryEditor.RefreshMaterials();
                    }

                    // Push the parameter values from the geometry cell to Material Designer.
                    Addin.ParameterUpdateResult result = Addin.PushParametersToGeometryEditor(context, materialDesignerObjectRef);
                    // On failure, the "State" property is set to RefreshRequired before throwing,
                    // so the component still asks for another refresh. Note that the status step
                    // at the end of Execute writes "ObjectState" instead.
                    if (!result.ParameterUpdateSucceeded)
                    {
                        Addin.SetState(context, materialDesignerObjectRef, State.RefreshRequired, "State");
                        string errorMessage = Message.Format("RefreshFailed") + Message.Format("  The parameter update failed for design point {0}", Addin.StaticHelper._currentDPDirectory);
                        // The failure shows as a popup when the TESTBENCH_RUN variable exists, and
                        // as an error message otherwise.
                        throw new UserReadableFailureException(errorMessage).OverrideVisibility(IsTestBenchRun() ? MessageType.Popup : MessageType.Error);
                    }
                }

                // Only connections whose container appears in this modified set are processed in
                // the loop below.
                var upstreamContainers = GetModifiedUpstreamContainersQuery.InvokeAndWait(context, Container);

                // Check for engineering data connections
                Dictionary<DataReference, Guid> upstreamConnections = DataModelHelper.GetProperty<Dictionary<DataReference, Guid>>(context, materialDesigner.GetDataReference(), "UpstreamConnections");
                //now refresh upstream connections
                foreach (var upstreamConnection in upstreamConnections)
                {
                    // Only consider the connections whose containers were modified.
                    if (upstreamContainers.Contains(upstreamConnection.Key.Container))
                    {
                        // Only "EngineeringData" connections are handled. Connections of any other
                        // type are skipped without effect.
                        switch (upstreamConnection.Key.Type)
                        {
                            case "EngineeringData":
                                if (!isRunning)
                                {
                                    // Relies on the isRunning snapshot, so this branch launches
                                    // the editor whenever it was not running at the start of
                                    // Execute.
                                    EditMDInvoker.InvokeAndWait(context, Container, false, "");
                                    if (!materialDesigner.IsRunning)
                                    {
                                        throw new UserReadableFailureException(Message.Format("RefreshFailed"));
                                    }
                                }

                                // Consume the data from EngineeringData
                                DataReference engDataToTransferToMD = TransferDataHelper.RetrieveData(context, upstreamConnection.Key, upstreamConnection.Value);
                                Guid connectionKey = upstreamConnection.Value;

                                var output = new Output<DataReference>();
                                var argumentDictionary = new ArgumentDictionary
                                {
                                    {"Entity", upstreamConnection.Key},
                                    {"ConnectionKey", connectionKey},
                                    {"Data", output}
                                };
                                // The transfer reference returned by RetrieveData is asked to run
                                // its own "RetrieveData" method. The result arrives through the
                                // Output placed under "Data", not through a return value.
                                context.InvokeMethodAndWait(engDataToTransferToMD, "RetrieveData", argumentDictionary);

                                DataReference retrievedDataObject = output.Get();
                                // A null result skips this connection: no backup, no copy and no
                                // material reload.
                                if (retrievedDataObject != null)
                                {
                                    string systemDirectoryName = GetUniqueSystemDirectoryNameForContainerQuery.InvokeAndWait(context, Container);
                                    string mdDirectory = null;
                                    if (!string.IsNullOrEmpty(systemDirectoryName))
                                    {
                                        // The MD subfolder of the component's active addin
                                        // directory is the destination for the transfer file.
                                        mdDirectory = context.Project.FileManager.GetActiveAddinDirectoryPath(systemDirectoryName, "MD");
                                    }
                                    // Backs up the existing material.engd before the transfer file
                                    // is copied over it.
                                    Utilities.BackupFile(context, Path.Combine(mdDirectory, "material.engd"), true);

                                    DataReference engDataTransferRef;
                                    // Each read lock is held only for one property read. The path
                                    // takes two hops: retrieved object, then its TransferFile
                                    // reference, then that reference's Location.
                                    using (context.ContainerReadLock(retrievedDataObject.Container))
                                    {
                                        engDataTransferRef = (DataReference)context.Project.GetProperty(retrievedDataObject, "TransferFile");
                                    }

                                    string transferFilePath;
                                    using (context.ContainerReadLock(engDataTransferRef.Container))
                                    {
                                        transferFilePath = (string)context.Project.GetProperty(engDataTransferRef, "Location");
                                    }
                                    // Copies the file at transferFilePath into mdDirectory, using
                                    // "material" as the name argument.
                                    Utilities.CopyFile(mdDirectory, transferFilePath, "material");

                                    // A running editor reloads its materials, with the refreshing
                                    // flag set around the reload and cleared afterwards.
                                    if (materialDesigner.IsRunning)
                                    {
                                        materialDesigner.GeometryEditor.SetGeometryCellRefreshing(true);
                                        materialDesigner.GeometryEditor.RefreshMaterials();
                                        materialDesigner.GeometryEditor.SetGeometryCellRefreshing(false);
                                    }

                                    Trace.WriteLine("Refreshed EngineeringData connected to Material Designer cell", "MD");
                                }
                                break;
                        }
                    }
                }

                // Refresh the current status of the MD cell
                string geomPath = DataModelHelper.GetProperty<string>(context, materialDesignerObjectRef, "GeometryFilePath");
                // Read again here because the editor may have been launched earlier in this
                // command.
                bool isSCRunning = DataModelHelper.GetProperty<bool>(context, materialDesignerObjectRef, "IsRunning");
                // A component that has a geometry file or a running editor can move to
                // UpdateRequired. One with neither goes back to RefreshRequired.
                if (!string.IsNullOrEmpty(geomPath) || isSCRunning)
                {
                    DataReference masterReference = GetMasterComponentForContainerQuery.InvokeAndWait(context, Container);
                    var componentState = GetComponentStateQuery.InvokeAndWait(context, masterReference).State;
                    // UpdateRequired is set only when the master component is UpToDate. In any
                    // other master state, this component's state is left unchanged.
                    if (componentState == State.UpToDate)
                    {
                        Addin.SetState(context, materialDesignerObjectRef, State.UpdateRequired, "ObjectState");

                    }
                }
                else
                {
                    Addin.SetState(context, materialDesignerObjectRef, State.RefreshRequired, "ObjectState");
                }

                // The refresh is signalled only after every copy and state change above has
                // completed.
                using (context.ContainerWriteLock(Container))
                {
                    context.Project.SignalRefreshed(Container);
                }
            }
        }

        bool IsTestBenchRun()
        {
            // Any value counts, including an empty one. Only the variable's absence returns false.
            return Environment.GetEnvironmentVariable("TESTBENCH_RUN") != null;
        }
    }

    /// <summary>
    /// Scoped guard used by Execute. The constructor marks the geometry cell as refreshing, and
    /// Dispose clears that mark and decides whether the editor stays open.
    /// </summary>
    internal class RefreshMDCommandDisposer : IDisposable
    {
        private DataReference _materialDesignerObjectRef;
        private IFullContext _context;
        private bool _leaveSCOpen;
        /// <summary>
        /// An editor that is already running when the refresh starts is always left open, and the
        /// busy check applies only to it. The leaveSCOpen argument matters only when the editor is
        /// not yet running.
        /// </summary>
        public RefreshMDCommandDisposer(IFullContext context, DataReference mdDataObjectRef, bool leaveSCOpen)
        {
            _materialDesignerObjectRef = mdDataObjectRef;
            _context = context;
            DataModelHelper.SetProperty<bool>(_context, _materialDesignerObjectRef, "IsGeomCellRefreshing", true);
            var isSCRunning = DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
            // TryBind is used only in the running branch, to set the editor's refreshing flag.
            var materialDesignerObject = _context.Project.TryBind<MaterialDesignerDataObject>(mdDataObjectRef);
            if (isSCRunning)
            {
                //throw busy exception if geom app is in busy state
                Addin.throwExceptionIfGeometryAppBusy(_context, _materialDesignerObjectRef);

                _leaveSCOpen = true;
                materialDesignerObject.GeometryEditor.SetGeometryCellRefreshing(true);
            }
            //check if user has journaled the command with leave sc open enabled
            else if (leaveSCOpen)
            {
                _leaveSCOpen = true;
            }
        }
        /// <summary>
        /// Can be called any time before Dispose to keep a running editor open at exit.
        /// </summary>
        public void leaveSCOpenOnExit()
        {
            _leaveSCOpen = true;
        }

        /// <summary>
        /// Clears the refreshing property first, then re-reads IsRunning, because the editor may
        /// have started or stopped during the command. If it is running, it is either closed
        /// through Exit or kept open with its refreshing flag reset. If it is not running, nothing
        /// else happens.
        /// </summary>
        public void Dispose()
        {
            DataModelHelper.SetProperty<bool>(_context, _materialDesignerObjectRef, "IsGeomCellRefreshing", false);

            var isSCRunning = DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
            var materialDesignerObject = _context.Project.TryBind<MaterialDesignerDataObject>(_materialDesignerObjectRef);
            if (isSCRunning)
            {
                if (!_leaveSCOpen)
                {
                    Exit.InvokeAndWait(_context, _materialDesignerObjectRef.Container);
                }
                else
                {
                    materialDesignerObject.GeometryEditor.SetGeometryCellRefreshing(false);
                }
            }

        }
    }
}
