namespace Melmedex.MaterialDesigner.GUI
{    
    using Melmedex.UI;
    using Melmedex.UI.Attributes;
    using Melmedex.UI.Interfaces;        

    /// <summary>
    /// Properties context menu operation for MD cells
    /// </summary>    
    [GuiOperation("Properties")]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]
    [ContextMenuEntry(Priority = 4.62f)]
    public class Properties : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Execute Gui
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
        }
        

        /// <summary>
        /// Hides the menu item
        /// </summary>        
        public void GuiItemCallBack(GuiInformationContext context)
        {
            Addin.IsMaterialDesignerContainerSelected(context.View, context.QueryContext.Project);
            // Always hidden whatever is selected, so the empty Invoke is never reached from the
            // menu.
            context.Visible = false;
        }        
    }    
}
