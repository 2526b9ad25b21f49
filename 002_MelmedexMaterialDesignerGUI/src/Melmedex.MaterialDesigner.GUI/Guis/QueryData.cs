/*
 * Provides a debug context-menu item, visible for MD selections, that shows two message boxes. The
 * first lists every property of the container's MaterialDesigner data reference, followed by those
 * of each other data reference in the container. The second lists every file path from
 * GetAllFilesQuery, with registered-file details appended.
 */
namespace Melmedex.MaterialDesigner.GUI
{
    using Melmedex.Addins.Infrastructure.Execution;
    using MaterialDesigner.Core.DataModel;
    using Melmedex.Core.Commands.Standard;
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.FileManagement.Queries;
    using Melmedex.UI;
    using Melmedex.UI.Attributes;
    using Melmedex.UI.Interfaces;
    using Melmedex.UI.Toolkit;
    using System;
    using Melmedex.MaterialDesigner.Core;
    using Melmedex.Core.DataModel.ProjectSystem;

    /// <summary>
    /// Custom debug query of an MD data
    /// </summary>
    [GuiOperation("Query Data (Debug)", AllowNestedOperations = true)]
    [VisibilityAttribute(AttributeOptions.MelmedexRestrictedLevel)]
    [ContextMenuEntry(IsDefault = false, Priority = 4.3f)]
    public class QueryData : IGuiOperation, IGuiOperationContainer
    {
        /// <summary>
        /// Gets visibility of the menu item
        /// </summary>  
        public void GuiItemCallBack(GuiInformationContext context)
        {
            context.Visible = Addin.IsMaterialDesignerContainerSelected(context.View, context.QueryContext.Project);
        }

        /// <summary>
        /// Execute Gui
        /// </summary>        
        public void Invoke(GuiOperationContext context)
        {
            DataContainerReference md_container = Melmedex.MaterialDesigner.Core.Addin.GetMaterialDesignerDataContainer(context);
            if (md_container == null)
            {
                return;
            }

            DataReference mdDataReference = Melmedex.MaterialDesigner.Core.Addin.GetDataReferenceFromContainer(context.CommandContext, md_container, "MaterialDesigner");
            String data = "MaterialDesignerDataObject:\n";

            // The container read lock covers only the property reads and is released before the
            // first dialog opens.
            using (context.CommandContext.ContainerReadLock(md_container))
            {
                var properties = context.Project.GetProperties(mdDataReference);

                foreach (var item in properties)
                {
                    // Each property becomes a "key: value" line, and a blank line separates one
                    // data reference's block from the next.
                    data += item.Key + ": " + item.Value + "\n";
                }

                data += "\n";

                var allDataReferences = context.Project.GetAllDataReferences(md_container);
                foreach (var dataReference in allDataReferences)
                {
                    // The MaterialDesigner reference is skipped here because its properties were
                    // already printed at the top.
                    if (dataReference != mdDataReference)
                    {
                        properties = context.Project.GetProperties(dataReference);
                        foreach (var item in properties)
                        {
                            data += item.Key + ": " + item.Value + "\n";
                        }

                        data += "\n";
                    }
                }             
            }

            MessageBox.Show(data);
            data = "";
            var results = GetAllFilesQuery.InvokeAndWait();

            foreach (var filePath in results)
            {
                data += filePath + " ";
                // Each line is the path and a space, followed by the registered-file result only
                // when the path is registered; an unregistered path shows alone.
                if (IsFileRegisteredQuery.InvokeAndWait(context.CommandContext, null, filePath))
                    data += GetRegisteredFileQuery.InvokeAndWait(context.CommandContext, filePath);
                data += "\n";
            }

            MessageBox.Show(data);
        }
        
    }   
}
