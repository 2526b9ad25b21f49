/*
 * Defines two public commands on a MaterialDesigner container, DeleteMD and ResetMD, each taking
 * the container and delegating to Addin's static helpers. DeleteMD tears down a deleted container:
 * it refuses while the editor is busy, then releases upstream connections, closes the editor
 * without saving, removes parameters, unregisters geometry files and backs up global work files.
 * ResetMD closes the editor and returns the cell to its initial data and state.
 */
using System;
using System.Collections.Generic;

using Melmedex.Addins.Infrastructure.Contributions;
using Melmedex.Addins.Infrastructure;
using Melmedex.Addins.Infrastructure.Commands;

using Melmedex.Core.Packaging;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Modeler;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Core.Context;
using Melmedex.Core.Packaging.AddinManagement;

using Melmedex.Core.Units;

using Melmedex.Addins.Infrastructure.PropertyScopeModel;

using Melmedex.Core.UI;
using Melmedex.Core.UI.GUIXml;
using Melmedex.Core.UI.Toolkit;
using Melmedex.Core.UI.Shell;
using Melmedex.Core.UI.PropertySystem;
using Melmedex.Core.UI.ValueModel;
using Melmedex.Core.Beans.PropertySystem;
using Melmedex.Addins.Infrastructure.ValueModel;
using Melmedex.Addins.Infrastructure.Graphing;
using Melmedex.Core.Graphing;
using Melmedex.Core.Units.DataModel;

using Melmedex.MaterialDesigner.Wrapper.Interop;
using Melmedex.Common.Interop.DSConfigIntf;

using Melmedex.Addins.Infrastructure.ProjectInfo;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Addins.Infrastructure.StaticHelpers.ParameterSetHelpers;

using Melmedex.MaterialDesigner.Core.Exceptions;



namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// DeleteMD Command: Callback command to allow clean-up of deleted Material Designer containers
    /// </summary> 
    [Command("DeleteMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Public)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Delete")]
    public class DeleteMD : ICommand
    {

        /// <summary>The material designer container</summary>
        [Parameter]
        public DataContainerReference Container;

        public void Execute(IFullContext context)
        {
            DataReference dr = Addin.GetDataReferenceFromContainer(context, Container, entityType:"MaterialDesigner");

            // Checked first, so a busy editor raises ApplicationBusyException before anything is
            // released or closed.
            Addin.throwExceptionIfGeometryAppBusy(context, dr);

            //Delete all upstream connections
            Dictionary<DataReference, Guid> upstreamConnections = DataModelHelper.GetProperty<Dictionary<DataReference, Guid>>(context, dr, "UpstreamConnections");

            // Each upstream connection is released using the Guid stored for it.
            foreach (KeyValuePair<DataReference, Guid> upstreamConnection in upstreamConnections)
            {
                Addins.Infrastructure.DataTransfer.TransferDataHelper.ReleaseDataConnection(context, upstreamConnection.Key, upstreamConnection.Value);
            }

            // Closed without saving, so unsaved editor changes are discarded.
            Addin.CloseGeometryEditorIfOpen(context, dr, saveIfModified:false);

            Addin.clearExistingParameters(context, dr);

            Addin.UnregisterAllGeometryFiles(context, dr.Container);

            // Files in the global design point MD folder are moved to backup rather than deleted.
            Addin.RemoveMaterialDesignerContainerGlobalFiles(context, dr);
        }
   
    }

    /// <summary>
    /// Reset the Material Designer Container
    /// </summary>
    [Command("ResetMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Public)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Reset")]
    public class ResetMD : ICommand
    {

        /// <summary>The Material Designer Container data reference</summary>
        [Parameter]
        public DataContainerReference Container;

        public void Execute(IFullContext context)
        {
            DataReference dataReference = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");

            Addin.CloseGeometryEditorIfOpen(context, dataReference, saveIfModified:false);

            // Closed before this cleanup, which unregisters files, backs up work files, clears
            // parameters and properties, and resets the state.
            Addin.CleanUpMaterialDesignerCell(context, dataReference);

            Addin.SetDefaultPreferencesOnContainer(context, Container);
        }

    }








}
