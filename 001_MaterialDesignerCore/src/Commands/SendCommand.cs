using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Core.DataModel;
using System;
using Melmedex.Core.Locale;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    ///@cond COMMANDS
    [Command("SendCommand", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Advanced),
     DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "SendCommand")]
    public class SendCommand : ICommand
    {
        /// <summary>The Material Designer Container data reference</summary>
        [Parameter]
        public DataContainerReference MaterialDesignerContainer;
        /// <summary>Command string</summary>
        [Parameter]
        public string Command;
        /// <summary>Language of the command.</summary>
        [Parameter(IsOptional = true, Default = "Python")]
        public string Language;
        /// <summary>
        /// <para>
        /// The SendCommand sends a SCJournal or python command string to the Geometry Editor for  
        /// execution. If the editor is not open, it will be launched to execute 
        /// commands, and then closed. If 
        /// editor is already running, it will keep
        /// running after the command execution. </para>
        /// <para>If the editor is busy and not available for executing the 
        /// instruction, the SendCommand throws an ApplicationBusyException exception.
        /// </para>
        /// <list>
        /// <listheader><term>Available options:</term></listheader>
        /// <item>
        ///     <term>Command </term>
        ///     <description> SCJournal or Python command string containing scripting commands
        ///                   for the Geometry Editor</description>
        /// </item>
        /// <item>
        ///     <term>Language </term>
        ///     <description> Language of the command. Allowed values are: "SCJournal" and "Python". The default language is "Python"</description>
        /// </item>
        /// </list>
        /// </summary>
        public void Execute(IFullContext context)
        {
            var reference = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner");
            // The comparison is case-sensitive, so "python" is rejected, and so is a null
            // Language.
            if (Language != "SCJournal" && Language != "Python")
                throw new CommandArgumentException(Message.Format("The language '{0}' is not supported. Only 'Python' or 'SCJournal' are supported.", Language));

            // Construction either checks that a running editor is not busy or starts a transient
            // session. Dispose then closes only a session it started, even if writing or running
            // the script throws.
            using (IDisposable send = new SendScriptDisposer(context, reference))
            {
                string ext = ".scjournal";
                if (Language == "Python")
                ext = ".py";
                // A fresh GUID per call gives every script its own file in the project temporary
                // directory, so two sends never write to the same path.
                string scriptFilePath = context.Project.FileManager.GetProjectTemporaryDirectoryPath() + System.IO.Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + ext;
                System.IO.File.WriteAllText(scriptFilePath, Command);
                MaterialDesignerDataObject mddo = context.Project.Bind<MaterialDesignerDataObject>(reference);
                mddo.GeometryEditor.RunScript(scriptFilePath, true);
                System.IO.File.Delete(scriptFilePath);
            }
        }

        ///@endcond
    }

    /// <summary>
    /// Scoped helper that makes sure an editor is available for one script run. It keeps the
    /// editor's prior state: one already open stays open.
    /// </summary>
    internal class SendScriptDisposer : IDisposable
    {
        DataReference _materialDesignerObjectRef;
        IFullContext _context;
        /// <summary>
        /// True only when this instance launched the editor itself.
        /// </summary>
        bool _closeEditor = false;
        public  SendScriptDisposer(IFullContext context, DataReference mdDataObjRef)
        {
            _materialDesignerObjectRef = mdDataObjRef;
            _context = context;
            var isRunning = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
            if (isRunning){
                // A busy running editor makes the constructor throw before any script file is
                // written.
                Addin.throwExceptionIfGeometryAppBusy(context, mdDataObjRef);
            }
            else  // A transient edit session is needed to execute this script
            {
                EditMDInvoker.InvokeAndWait(_context, _materialDesignerObjectRef.Container, false, "");
                _closeEditor = true;
            }
        }

        public void Dispose()
        {
            //if the editor was launched transiently, then it should be shut down after the script is executed.
            var isRunning = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
            // IsRunning is read again, so an editor that has already exited is not asked to exit a
            // second time.
            if (isRunning)
            {
                // An editor that was running before the send is left open.
                if (_closeEditor) //close it the transient session
                {
                    Exit.InvokeAndWait(_context, _materialDesignerObjectRef.Container);
                }
            }
        }
    }
}
