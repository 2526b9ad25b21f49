using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Core.DataModel;
using System.IO;
using Melmedex.Core.Locale;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    ///@cond COMMANDS
    [Command("RunScript", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Advanced),
     DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "RunScript")]
    public class RunScript : ICommand
    {
        /// <summary>The Material Designer Container data reference</summary>
        [Parameter]
        public DataContainerReference MaterialDesignerContainer;
        /// <summary>Path of the script file</summary>
        [Parameter]
        public string ScriptFile;
        /// <summary>
        /// <para>Executes a script in the assigned geometry editor, which must be running. It will
        /// accept Python (.py) and SpaceClaim Script (.scscript) files. </para>
        /// <list>
        /// <listheader><term>Required Parameters:</term></listheader>
        ///   <item>
        ///     <term>ScriptFile</term>
        ///     <description>Path of the script file to be run.</description>
        ///   </item>
        /// </list>
        /// </summary>
        public void Execute(IFullContext context)
        {
            var reference = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner"); 
            MaterialDesignerDataObject mddo = context.Project.Bind<MaterialDesignerDataObject>(reference);

            // Null or empty is rejected here because the FileInfo constructor would throw its own
            // exception for either.
            if (string.IsNullOrEmpty(ScriptFile))
                throw new CommandArgumentException("Script file name argument is not valid.");
            var scriptFileInfo = new FileInfo(ScriptFile);
            string extension = scriptFileInfo.Extension;
            // Only the exact lowercase extensions .py, .scjournal and .scscript pass, because the
            // comparison is ordinal, so "script.PY" is rejected. A path with no extension yields
            // an empty Extension and is rejected too.
            if (extension != ".py" && extension != ".scjournal" && extension != ".scscript")
                throw new CommandArgumentException(Message.Format("The supplied script file is not a recognized file type for scripting"));

            // When the editor is not running, the command returns without running the script and
            // without raising an error.
            if (mddo.IsRunning)
            {
                // The busy check comes before the script is handed to the editor.
                Addin.throwExceptionIfGeometryAppBusy(context, reference);
                mddo.GeometryEditor.RunScript(ScriptFile, false);
            }
        }

        ///@endcond
    }
}
