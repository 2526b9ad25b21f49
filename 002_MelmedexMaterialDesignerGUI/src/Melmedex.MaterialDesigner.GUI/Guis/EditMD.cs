/*
 * Provides the "Edit..." context-menu operation for a Material Designer cell. GuiItemCallBack
 * decides visibility and enablement from the helpers in Addin: an MD selection, a defined geometry
 * file or a running editor, file access, sharing state and the Core editor check. Invoke opens the
 * editor for the selected container. When upstream data has changed, it then offers to refresh the
 * cell; a busy status-bar message shows while it runs.
 */
namespace Melmedex.MaterialDesigner.GUI
{    
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.MaterialDesigner.Core.Commands;
    using Melmedex.MaterialDesigner.Core.DataModel;
    using Melmedex.ProjectSchematic;
    using Melmedex.ProjectSchematic.Queries;
    using Melmedex.ProjectSchematic.View;
    using Melmedex.UI;
    using Melmedex.UI.Attributes;
    using Melmedex.UI.Interfaces;
    using Melmedex.UI.Toolkit;
    using Melmedex.Core.Locale;
    using Melmedex.UI.Views;
    using System;
    using Melmedex.Utilities.Cpp;using Melmedex.Utilities.Collections;
    using Melmedex.Core.DataModel;

    /// <summary>
    /// class to edit the MD properties
    /// </summary>
    [GuiOperation("Edit...", AllowNestedOperations = true, ShortcutKeys = Keys.Control | Keys.E, ImageName = "material_designer")]
    [ValidationAttribute(10700)] // MD editing command code
    [ContextMenuEntry(Priority = 4.2f, IsDefault = true)]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]    
    public class EditMD : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Invokes function to edit Material Designer properties
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
            // MD editing has begun, so set the status bar
            String status = Message.Format("Starting MD...");

            ProjectSchematicView view = context.View as ProjectSchematicView;
            // Nothing happens outside the project schematic or on a sharing-slave component; the
            // || short-circuits, so the selection is read only when the view is a
            // ProjectSchematicView.
            if (view == null || context.View.GetSingleUISelection<IComponentSelection>().IsSharingSlave())
            {
                return;
            }


            // Set the status bar
            using (StatusBarHelper helper = new StatusBarHelper(view, ToString(), status))
            {
                // Everything in this using block runs with the busy status shown; disposal clears
                // it on every exit, including the early return when no MD container is found.
                DataContainerReference containerRef = Melmedex.MaterialDesigner.Core.Addin.GetMaterialDesignerDataContainer(context);
                if (containerRef == null)
                {
                    return;
                }

                DataReference mdDataReference = Melmedex.MaterialDesigner.Core.Addin.GetDataReferenceFromContainer(context.CommandContext, containerRef, "MaterialDesigner");
                var pathOfFileToBeEdited = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<String>(context.CommandContext, mdDataReference, "GeometryFilePath");
                Melmedex.MaterialDesigner.Core.Addin.SetGuiOperationContext(context);

                // An update is required when no geometry file is defined for the selected MD
                bool updateRequired;
                // With no geometry file yet, the cell needs an update, and the upstream prompt
                // below is skipped.
                if (string.IsNullOrEmpty(pathOfFileToBeEdited))
                {
                    updateRequired = true;
                }
                else
                {
                    updateRequired = false;
                }

                bool updateMD = true;
                bool upstreamModified = false;

                // Check if upstream cells had been modified. Prompt for updating before allowing user to edit
                Output<SourceContainerDictionary> upstreamContainers = new Output<SourceContainerDictionary>();
                // Two signals count as upstream changes: the AreParametersOutOfDate flag, or a
                // modified upstream container whose outputs have a last-generated time above 0.
                // Example: the flag is false and the one upstream container has time 0, so
                // upstreamModified stays false, giving no prompt and no refresh.
                GetModifiedUpstreamContainersQuery.InvokeAndWait(context.CommandContext, Melmedex.MaterialDesigner.Core.Addin.GetMaterialDesignerDataContainer(context), upstreamContainers);
                bool isOutOfDate = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<Boolean>(context.CommandContext, mdDataReference, "AreParametersOutOfDate");
                if (upstreamContainers.Get().Count != 0 || isOutOfDate == true)
                {
                    if (isOutOfDate == true)
                    {
                        upstreamModified = true;
                    }
                    else
                    {
                        foreach (var item in upstreamContainers.Get())
                        {
                            foreach (DataContainerReference container in item.Value)
                            {
                                var timestamp = context.Project.GetOutputsLastGeneratedTime(container);
                                if (timestamp > 0)
                                {
                                    // Modified
                                    upstreamModified = true;
                                    break;
                                }
                            }
                            if (upstreamModified)
                                break;
                        }
                    }                    

                    // The user is asked only when a geometry file already exists; answering No
                    // skips the refresh, while any other result keeps updateMD true.
                    if (upstreamModified && !updateRequired)
                    {
                        DialogResult result = MessageBox.Show(((FrameWindow)UIManager.Instance.MainWindow).Window, Message.Format("UpstreamDataModified"), "MELMEDEX Workbench", MessageBoxType.Question, MessageBoxButtons.Yes | MessageBoxButtons.No);

                        // Open MD without updating upstream containers
                        if (result == DialogResult.No)
                        {
                            updateMD = false;
                        }
                    }
                }

                pathOfFileToBeEdited = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<String>(context.CommandContext, mdDataReference, "GeometryFilePath");                
                // The editor command always runs, before any refresh, whether or not the user
                // agreed to update.
                Melmedex.MaterialDesigner.Core.Commands.EditMDInvoker.InvokeAndWait(context.CommandContext, containerRef, true, ""); 

                // Update MD file
                if (updateMD)
                {
                    // Update Material Designer cell
                    if (upstreamModified)
                    {
                        // Refresh runs only when upstream changes were found and the user did not
                        // decline; with no geometry file there was no prompt, so found changes
                        // always lead to a refresh.
                        RefreshMDInvoker.InvokeAndWait(context.CommandContext, containerRef);
                    }
                }

                // The system ID is set last, after the edit and any refresh, on every path that
                // reaches the editor command.
                Melmedex.MaterialDesigner.Core.Addin.SetSystemID(context.CommandContext, containerRef);
            }
        }

        /// <summary>
        /// Gets visiblily and enable state for "Edit..." context menu item
        /// </summary>        
        public void GuiItemCallBack(GuiInformationContext context)
        {
            // Visibility starts from whether every selected item is an MD container; the later
            // checks only hide or disable further.
            context.Visible = Addin.IsMaterialDesignerContainerSelected(context.View, context.QueryContext.Project);
            if (context.Visible == true)
            {
                DataContainerReference containerdcr;
                bool isMDDefined = Addin.IsGeometryFileDefined(context, out containerdcr);
                bool isEditorRunning = Addin.IsGeometryEditorRunning(context);                
                SourceContainerDictionary upstreamContainers = GetSourcesForContainerQuery.InvokeAndWait(context.QueryContext, containerdcr);
                // Hidden when there is neither a geometry file nor a running editor. Example: a
                // running editor with no file stays visible, then is disabled below because
                // AllowAccessToSC needs a non-empty path.
                if (isMDDefined == false && isEditorRunning == false)
                {
                    context.Visible = false;
                }

                if (isMDDefined == true && context.Visible == true && Addin.AllowAccessToSC(context) == false)
                {
                    context.Enabled = false;
                }

                // Enabled is only set false in this method or finally replaced by ValidEditor, so
                // the value the framework passes in is the most it can end up as.
                if (context.Visible == true && context.Enabled == true)
                {
                    IComponentSelection cSelection = context.View.GetSingleUISelection<IComponentSelection>();
                    if (cSelection.IsSharingSlave())
                    {
                        context.Enabled = false;
                    }
                }

                if (context.Visible)
                {
                    if (Addin.AllowAccessToSC(context) == false)
                    {
                        context.Enabled = false;
                    }

                    context.Text = Message.Format("Edit...");
                    context.Image = "material_designer";

                    // ValidEditor is consulted only when every earlier check left the item
                    // enabled, and it receives the container found by IsGeometryFileDefined.
                    if (context.Enabled)
                        context.Enabled = Melmedex.MaterialDesigner.Core.Addin.ValidEditor(context.QueryContext, containerdcr);
                }
            }
        }
    }
}
