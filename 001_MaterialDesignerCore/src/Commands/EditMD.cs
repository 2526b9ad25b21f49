using System.IO;
using System.Linq;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Core.Utilities;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.ProjectSchematic;
using Message = Melmedex.Core.Locale.Message;
using Melmedex.MaterialDesigner.Wrapper.Capability;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// <para>The Edit command starts MaterialDesigner session, if it is not already running. If 
    /// MaterialDesigner session is already running, this command brings the MaterialDesigner window
    /// in focus. </para> 
    /// <para>
    ///      If a scdoc file is assigned to material designer component, the file is loaded in the 
    /// MaterialDesigner. </para>
    /// <list>
    /// <listheader><term>Available options:</term></listheader>
    /// <item>
    ///     <term>Interactive </term>
    ///     <description> This optional boolean type argument indicates whether MaterialDesigner
    /// is to be started in Interactive mode or batch mode. Its default value is True</description>
    /// </item>
    /// </list>
    /// </summary>
    [Command("EditMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Default)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Edit")]
    public class EditMD : ICommand
    {
        /// <summary>
        /// The container for the MaterialDesigner data
        /// </summary>
        [Parameter]
        public DataContainerReference MaterialDesignerContainer;
        /// <summary>
        /// Whether to edit in batch mode
        /// </summary>
        [Parameter(Default = true, IsOptional = true)]
        public bool Interactive;
        /// <summary>
        /// Additional arguments to send to the modeler. These are to be supplied as comand line options when we launch 
        /// the geometry editor. SpaceClaim is the only one that consumes it right now.
        /// </summary>
        [Parameter(IsOptional = true, Default = "")]
        public string StartupArguments;

        /// <summary>
        /// Execute method
        /// </summary>
        public void Execute(IFullContext context)
        {
            // Declared outside the try so the catch block can put it in the warning; it stays
            // empty if the exception is raised before the path is read.
            string filePath = string.Empty;
            try
            {
                DataReference dataref = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner");
                MaterialDesignerDataObject mdDataObj = context.Project.Bind<MaterialDesignerDataObject>(dataref);

                filePath = dataref.GetProperty<string>(context, "GeometryFilePath");
                string pluginName = dataref.GetProperty<string>(context, "PlugInName");
                bool bFileIsSCDOC = Addin.IsGeometryFileSCDOC(filePath);
                bool bValidSCDOCFileName = Addin.IsGeometryFileSCDOC(filePath);

                //Check for Errors and throw appropriate error
                if ((string.IsNullOrEmpty(pluginName) || bFileIsSCDOC))
                {
                    // A missing file only blocks the start when no session is running yet; a
                    // running session is left as it is.
                    if (!string.IsNullOrEmpty(filePath) &&
                        !File.Exists(filePath) &&
                        !mdDataObj.IsRunning)
                    {
                        // Caught below and turned into a warning event, so the command ends
                        // normally without starting or opening anything.
                        throw new FileNotFoundException("File Not Found");
                    }
                }

                //if the geometry file path is specified then let the MD come up, we are loading a file
                //else if we are started in batch mode then come up as well
                bool startInBatchMode = !Interactive;
                // The unit dialog is skipped whenever a file is being loaded or the session runs
                // in batch mode, for example an empty path with Interactive true is the only case
                // that shows it.
                bool suppressUnitBox = !string.IsNullOrEmpty(filePath) || !Interactive;

                int startStatus = Start.InvokeAndWait(context, 
                                        MaterialDesignerContainer, 
                                        startInBatchMode, 
                                        suppressUnitBox, 
                                        null, 
                                        StartupArguments);

                //if the start blows then just get out - don't go ahead and do whatever else was being done
                if (startStatus == 1)
                {
                    // A start status of 1 means the start failed, so nothing after this may touch
                    // the editor.
                    return;
                }

                int geomOpenStatus = -1;
                // Checked after the start, so this branch only runs if the session actually came
                // up.
                if (mdDataObj.IsRunning)
                {

                    if (bValidSCDOCFileName)
                    {
                        geomOpenStatus = mdDataObj.GeometryEditor.Open(filePath);
                        // Any nonzero result marks the object as needing refresh and skips the
                        // plug-in sync, the saved-state baseline and RegisterFiles.
                        if (geomOpenStatus != 0)
                        {
                            Addin.SetState(context, dataref, State.ObjectStateNeedsRefreshOrUpdate, "ObjectState");
                            return;
                        }
                        string returnedPluginName = mdDataObj.GeometryEditor.GetPlugInInstance();

                        //if the plugin has changed from what we think it was then reset the pluginname
                        string propertyPluginName = dataref.GetProperty<string>(context, "PlugInName");
                        // The plug-in is read again after opening because the editor may report a
                        // different one than the stored property.
                        if (returnedPluginName != propertyPluginName)
                        {
                            mdDataObj.PlugInName = returnedPluginName;
                        }
                    }

                    // Records the state at this point as the baseline for later save comparisons.
                    mdDataObj.ObjectStateAtLastSave = dataref.GetProperty<int>(context, "ObjectState");
                    //Start up modeler interface
                    mdDataObj.GeometryEditor.RegisterFiles();
                }
            }
            catch (FileNotFoundException)
            {
                string fileNotFound = filePath + Message.Format("FileNotExistDetail");
                IEvent fileNotFoundEvent = new StandardMessageEvent(
                                                MessageType.Warning,
                                                "FileNotFound",
                                                "MDAddin",
                                                fileNotFound,
                                                null,
                                                fileNotFound,
                                                null);
                // Only FileNotFoundException is handled here; any other exception propagates to
                // the caller.
                EventManager.FrameworkInstance.PublishAndWait(fileNotFoundEvent);
            }
        }
    }
}
