/*
 * Provides the "New MD..." context-menu operation. GuiItemCallBack shows it only for an MD
 * selection whose editor is not running and which has no geometry file and at most one upstream
 * source. It disables the item for sharing slaves or for a selected data reference the unshareable
 * query rejects. Invoke runs the editor command and then always refreshes the cell, unlike EditMD,
 * which refreshes only after upstream changes.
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
    [GuiOperation("New MD...", AllowNestedOperations = true, ShortcutKeys = Keys.Control | Keys.N, ImageName = "material_designer")]
    [ValidationAttribute(10700)] // MD editing command code
    [ContextMenuEntry(Priority = 4.1f, IsDefault = true)]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]    
    public class NewMD : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Invokes function to edit Material Designer properties
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
            // MD editing has begun, so set the status bar
            String status = Message.Format("Starting MD...");

            ProjectSchematicView view = context.View as ProjectSchematicView;
            if (view == null)
            {
                return;
            }

            IComponentSelection cSelection = context.View.GetSingleUISelection<IComponentSelection>();
            // Also stops when there is no single component selection, so IsSharingSlave is never
            // called on null.
            if (cSelection == null || cSelection.IsSharingSlave())
            {
                return;
            }

            // Set the status bar
            using (StatusBarHelper helper = new StatusBarHelper(view, ToString(), status))
            {
                DataContainerReference containerRef = Melmedex.MaterialDesigner.Core.Addin.GetMaterialDesignerDataContainer(context);
                if (containerRef == null)
                {
                    return;
                }

                Melmedex.MaterialDesigner.Core.Addin.SetGuiOperationContext(context);

                // Edit, refresh and system-ID setup run in this order inside the status-bar scope,
                // with no condition on the refresh.
                Melmedex.MaterialDesigner.Core.Commands.EditMDInvoker.InvokeAndWait(context.CommandContext, containerRef, true, "");
                RefreshMDInvoker.InvokeAndWait(context.CommandContext, containerRef);
                Melmedex.MaterialDesigner.Core.Addin.SetSystemID(context.CommandContext, containerRef);
            }
        }

        /// <summary>
        /// Gets visiblily and enable state for "Edit..." context menu item
        /// </summary>        
        public void GuiItemCallBack(GuiInformationContext context)
        {
            context.Visible = Addin.IsMaterialDesignerContainerSelected(context.View, context.QueryContext.Project);
            if (context.Visible == true)
            {
                bool isRunning = Addin.IsEditorRunning(context); // If MD is open in GE, Disable New

                // A running editor hides the item outright rather than disabling it.
                if (isRunning == true)
                {
                    context.Visible = false;
                }
                else
                {                    
                    DataContainerReference containerdcr = null;
                    bool isGeometryContainer = Addin.IsGeometryFileDefined(context, out containerdcr);

                    // Disable "New" if cell is already shared
                    SourceContainerDictionary upstreamContainers = GetSourcesForContainerQuery.InvokeAndWait(context.QueryContext, containerdcr);
                    // Hidden when the container has a geometry file or more than one upstream
                    // source; e.g. a single source and no file keeps it visible.
                    if (upstreamContainers.Count > 1 || isGeometryContainer == true)
                    {
                        context.Visible = false;
                    }
                    else
                    {                        
                        IComponentSelection cSelection = context.View.GetSingleUISelection<IComponentSelection>();
                        if (cSelection.IsSharingSlave())
                        {
                            context.Enabled = false;
                        }

                        // A selected data reference disables the item when
                        // IsComponentUnshareableQuery returns false for it; with no data reference
                        // selected, this check is skipped.
                        DataReference geometryDefDataReference = context.View.GetSingleUISelection<DataReference>();
                        if (geometryDefDataReference != null)
                        {
                            bool unShareable = IsComponentUnshareableQuery.InvokeAndWait(context.QueryContext, geometryDefDataReference);
                            if (unShareable == false)
                            {
                                context.Enabled = false;
                            }
                        }
                    }
                }
            }

            // The label is set whenever the item ends up visible, including when it is disabled.
            if (context.Visible)
            {
                context.Text = Message.Format("New MD...");
            }
        }
    }
}
