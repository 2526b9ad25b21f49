/*
 * Provides a "Stop" context-menu operation that shows a stopping status message while the Core
 * stop command runs for the selected Material Designer container.
 */
namespace Melmedex.MaterialDesigner.GUI
{
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.MaterialDesigner.Core.DataModel;
    using Melmedex.UI;
    using Melmedex.UI.Attributes;
    using Melmedex.UI.Interfaces;
    using Melmedex.Core.Locale;
    using MaterialDesigner.Core;

    /// <summary>
    /// Defines a gui to stop a running Material Designer editor
    /// </summary>
    [GuiOperation("Stop", AllowNestedOperations = true)]
    [ContextMenuEntry(Priority = 53.05f)]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]
    public class Stop : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Invoked when this gui gets called
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
            DataContainerReference container = Melmedex.MaterialDesigner.Core.Addin.GetMaterialDesignerDataContainer(context);
            if (container == null)
            {
                return;
            }

            using (new StatusBarHelper(context.View as ProjectSchematic.View.ProjectSchematicView, ToString(), Message.Format("StoppingGeometryEditor")))
            {
                Melmedex.MaterialDesigner.Core.Addin.SetGuiOperationContext(context);                
                // The GUI operation context is passed to Core before the stop command, the same
                // order EditMD and NewMD use before their commands.
                Melmedex.MaterialDesigner.Core.Commands.StopInvoker.InvokeAndWait(context.CommandContext, container);
            }
        }

        /// <summary>
        /// Called by UI framework to retrieve visibility and enable state of this operation
        /// </summary>        
        public void GuiItemCallBack(GuiInformationContext context)
        {
            // Visible only when IsGeometryEditorRunning reports true, which reflects the last
            // selected MD container, and the component is not a sharing slave; Enabled is left as
            // given.
            context.Visible = false;

            if (Addin.IsGeometryEditorRunning(context))
            {
                context.Visible = true;
            }

            if (context.Visible)
            {
                ProjectSchematic.IComponentSelection cSelection = context.View.GetSingleUISelection<ProjectSchematic.IComponentSelection>();
                if (cSelection.IsSharingSlave())
                {
                    context.Visible = false;
                }
            }
        }
    }
}
