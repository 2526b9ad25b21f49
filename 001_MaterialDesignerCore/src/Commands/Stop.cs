using System;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.ProjectSchematic;
using Melmedex.MaterialDesigner.Core.DataModel;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    ///     <para>The Stop command shuts down the running session of of the Geometry Editor immediately, 
    ///          without saving its unsaved data. </para>
    ///     <para>The editor session can not be stopped if it is busy in importing or exporting 
    ///          CAD files. In such situations, this command throws an ApplicationBusyException exception.</para>
    /// </summary>
    [Command("Stop", Exposure = ExposureLevel.Protected, Namespace = "MaterialDesigner")]
    [DataContainerMethodForJournalingAttribute("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Stop")]
    public class Stop : ICommand
    {
        /// <summary>
        /// A switch to indicate whether to update the cell state or not, default is true, and can be set to false by DoNotUpdateCellState method
        /// </summary>
        bool _updateCellState = true;

        /// <summary>
        /// The Material Designer Container data reference
        /// </summary>
        [Parameter]
        public DataContainerReference MaterialDesignerContainer;

        /// <summary>
        /// Call this method if not to update the cell state in Project Schematic
        /// </summary>
        public void DoNotUpdateCellState()
        {
            _updateCellState = false;
        }

        /// <summary>
        /// Call the Stop command
        /// </summary>
        /// <param name="context">Command context object.</param>
        public void Execute(IFullContext context)
        {
            DataReference mdDataRef = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer,
                                                                 "MaterialDesigner");
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);

            Guid guid = new Guid(DataModelHelper.GetProperty<string>(context, mdDataRef, "Guid"));

            // A busy editor is refused before anything of the stop is applied
            GeometryApplicationConnectionObject busyConnection = null;
            // A missing or null connection entry counts as not busy. The stop then goes ahead, and
            // so does the later check in KillSCProcessAndRemoveTemporaryFiles.
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out busyConnection) && busyConnection != null && !busyConnection.AllowProcessTermination)
                throw new ApplicationBusyException(Message.Format("MaterialDesignerBusyForStop", new object[0]));

            mdDataObj.GeometryEditor.RemoveParametersCreatedDuringTheSession(guid);

            // Without a geometry file reference the cell falls back to NeverSolved. Otherwise it
            // returns to the state recorded at the last save.
            State theState = State.NeverSolved;

            DataReference oGeomDataRef = DataModelHelper.GetProperty<DataReference>(context, mdDataRef, "GeomFileReference");
            if (oGeomDataRef != null)
            {
                int ncellstate = DataModelHelper.GetProperty<int>(context, mdDataRef, "ObjectStateAtLastSave");
                theState = Addin.ConvertIntObjectState2EnumState(ncellstate);

                // A saved state that converts to Unknown becomes NeedsUpdate, so the cell is never
                // set to Unknown here.
                if (theState == State.Unknown) theState = State.NeedsUpdate;
            }

            // The state is still computed when a caller has called DoNotUpdateCellState. It is
            // just not written to "ObjectState".
            if (_updateCellState == true)
                Addin.SetState(context, mdDataRef, theState, "ObjectState");

            KillSCProcessAndRemoveTemporaryFiles(context, mdDataRef);

            string geomFilePath = DataModelHelper.GetProperty<string>(context, mdDataRef, "GeometryFilePath");

            // Changing the property requires the container write lock.
            using (context.ContainerWriteLock(mdDataRef.Container))
                context.Project.SetProperty(mdDataRef, "TemporaryPlugInName", "");
        }

        /// <summary>
        /// Kill the Geometry Editor session immediately
        /// </summary>
        internal void KillSCProcessAndRemoveTemporaryFiles(IFullContext context, DataReference mdDataRef)
        {
            // Throws ApplicationBusyException when the connection does not allow termination. If
            // no connection entry exists, nothing happens. An exception while closing the editor
            // does not reach the caller.
            MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            Guid guid = new Guid(mdDataObj.Guid);

            GeometryApplicationConnectionObject geoAppConnObj = null;

            Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out geoAppConnObj);

            if (geoAppConnObj != null)
            {
                if (geoAppConnObj.AllowProcessTermination)
                {
                    try
                    {

                        if (mdDataObj.IsRunning)
                        {
                            Addin.CloseGeometryEditorIfOpen(context, mdDataRef, false);

                            // The status data is reset only when the editor was running and has
                            // just been closed.
                            geoAppConnObj.ResetGeometryEditorStatusData();
                        }
                    }
                    catch { }
                }
                else
                {
                    throw new ApplicationBusyException(Message.Format("MaterialDesignerBusyForStop", new object[0]));
                }
            }
        }
    }
}
