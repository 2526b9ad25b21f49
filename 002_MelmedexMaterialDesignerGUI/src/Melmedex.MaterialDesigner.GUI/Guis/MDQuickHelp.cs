/*
 * Placeholder "Quick Help" context-menu operation whose Invoke only shows an under-construction
 * message.
 */
namespace Melmedex.MaterialDesigner.GUI
{    
    using Melmedex.UI;
    using Melmedex.UI.Attributes;
    using Melmedex.UI.Interfaces;
    using Melmedex.UI.Toolkit;    

    [GuiOperation("Quick Help")]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]
    [ContextMenuEntry(Priority = 53.71f)]
    public class MDQuickHelp : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Execute Gui
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
            MessageBox.Show("Under Construction: Quick Help");
        }
        

        /// <summary>
        /// Hides the menu item
        /// </summary>        
        public void GuiItemCallBack(GuiInformationContext context)
        {
            // Always hidden, whatever the selection, so the item does not appear in the context
            // menu.
            context.Visible = false;
        }        
    }    
}
