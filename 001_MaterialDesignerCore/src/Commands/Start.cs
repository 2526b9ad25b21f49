using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.Core.Locale;
using Melmedex.MaterialDesigner.Core.DataModel;
using System;
using System.IO;


namespace Melmedex.MaterialDesigner.Core.Commands
{
    [Command("Start", Namespace = "MaterialDesigner", Exposure = Melmedex.Core.DataSpecs.ExposureLevel.Private)]
	public class Start : ICommand, ICommandBase
    {
        internal int _licPref;

        [Parameter]
        public Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer;

        [Parameter(Default=false, IsOptional=true)]
        public bool startInBatchMode;

        [Parameter(Default=false, IsOptional=true)]
        public bool suppressUnitBox;

        [Parameter(Default=null, IsOptional=true)]
        public Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection;

        [Parameter(IsOptional=true, IsReturnValue=true)]
        public Melmedex.Core.Commands.Output<int> StartStatus;

        [Parameter(IsOptional=true, Default="")]
        public string StartupArguments;


        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_;
        
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private System.Collections.Generic.List<string> _argumentsList_;


        /// <summary>
        /// 
        /// Start command, starts a session of the material designer container's associated editor
        /// 
        /// </summary>
        public void Execute(Melmedex.Core.Commands.IFullContext context)
        {
            try
            {
                if (Addin.GetCommandContext() == null)
                {
                    Addin.SetCommandContext(context.CreateCallbackContext());
                }

                DataReference mdDataRef = Addin.GetDataReferenceFromContainer(context, this.MaterialDesignerContainer, "MaterialDesigner");
                
                MaterialDesignerDataObject mdObj =
                         context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);


                if (startInBatchMode)
                {
                    startInBatchMode = !Addin.GetDPUpdateMgr().IsInteractive;
                }
                int startStatus = mdObj.GeometryEditor.Start(context, MaterialDesignerContainer, startInBatchMode, suppressUnitBox, StartupArguments);

                if (StartStatus != null)
                {
                    StartStatus.Set(startStatus);
                }

                if (startStatus != 0)
                {
                    return;
                }


                System.Collections.Generic.Dictionary<string,object > preferenceData = Addin.PreferenceHandler.GetWB1Preferences(context);
                mdObj.GeometryEditor.UpdateAllWB2ToEditorPreferences(context, preferenceData);

                if (!suppressUnitBox)
                {
                    mdObj.GeometryEditor.FileNew();
                }

                mdObj.TemporaryPlugInName = mdObj.GeometryEditor.GetPlugInInstance();
                
                Addin.SetSystemName(context, MaterialDesignerContainer);

                //set project save status
                DataReference projectRef = context.Project.FileManager.GetProjectFile();
                mdObj.GeometryEditor.SetProjectSaveStatus((projectRef==null)?0:1);

                //set project name
                string projectName = Path.GetFileNameWithoutExtension(context.Project.FileManager.GetProjectFilePath());
                mdObj.GeometryEditor.SetProjectName(projectName);

                // set the systemName code property
                string systemName = Addin.GetUniqueSystemDirectoryForContainer(context, MaterialDesignerContainer);
                mdObj.GeometryEditor.SetUniqueSystemName(systemName);

                // set the PID
                int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
                mdObj.GeometryEditor.SetFrameworkPID(pid);
            }
            catch (System.Exception ex)
            {
                if (StartStatus != null)
                {
                    StartStatus.Set(2);
                }
                
                string tracebackMessage = Melmedex.Core.Locale.Message.Format("MaterialDesignerAbnormalClose") + "\n" + ex.Message + "\n" + ex.StackTrace;
                var abnormalEvent = new Melmedex.Core.Events.StandardMessageEvent(Melmedex.Core.Messaging.MessageType.Error, "MaterialDesignerAbnormalClose", "MDAddin", tracebackMessage, null, tracebackMessage, null);
                Melmedex.Core.Events.EventManager.FrameworkInstance.PublishAndWait(abnormalEvent);
            }
        }

        #region Standard Members



        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Melmedex.Core.Commands.Output<int> InvokeAsync(IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            context.InvokeAsync(_self);
            
            return outputObject;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public int InvokeAndWait(IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            Melmedex.Core.Commands.InvokeConfiguration _invokeConfiguration = new Melmedex.Core.Commands.InvokeConfiguration();
            _invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(_invokeConfiguration, _self).Wait();
            return outputObject.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Melmedex.Core.Commands.Output<int> InvokeAsync(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            context.InvokeAsync(progressMonitor, _self);
            return outputObject;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public int InvokeAndWait(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            Melmedex.Core.Commands.InvokeConfiguration _invokeConfiguration = new Melmedex.Core.Commands.InvokeConfiguration();
            _invokeConfiguration.WillBeWaitedFor = true;
            _invokeConfiguration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(_invokeConfiguration, _self).Wait();
            return outputObject.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Melmedex.Core.Commands.Output<int> InvokeAsync(IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            context.InvokeAsync(invokeConfiguration, _self);
            return outputObject;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public int InvokeAndWait(IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, _self).Wait();
            return outputObject.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Melmedex.Core.Commands.Output<int> InvokeAsync(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            CurrentContext.AsCommandContext.InvokeAsync(_self);
            return outputObject;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public int InvokeAndWait(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            Melmedex.Core.Commands.InvokeConfiguration _invokeConfiguration = new Melmedex.Core.Commands.InvokeConfiguration();
            _invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(_invokeConfiguration, _self).Wait();
            return outputObject.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Melmedex.Core.Commands.Output<int> InvokeAsync(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, _self);
            return outputObject;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public int InvokeAndWait(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _self = new Start();
            
            _self.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _self.SetstartInBatchMode(startInBatchMode);
            _self.SetsuppressUnitBox(suppressUnitBox);
            _self.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _self.SetStartStatus(outputObject);
            _self.SetStartupArguments(StartupArguments);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, _self).Wait();
            return outputObject.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Start Create()
        {
            Start _cmd_ = new Start();

            return _cmd_;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Start Create(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            Start _cmd_ = new Start();

            _cmd_.SetMaterialDesignerContainer(MaterialDesignerContainer);

            return _cmd_;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public Start Create(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<Object> MaterialDesignerConnection, string StartupArguments)
        {
            Start _cmd_ = new Start();

            _cmd_.SetMaterialDesignerContainer(MaterialDesignerContainer);
            _cmd_.SetstartInBatchMode(startInBatchMode);
            _cmd_.SetsuppressUnitBox(suppressUnitBox);
            _cmd_.SetMaterialDesignerConnection(MaterialDesignerConnection);
            Melmedex.Core.Commands.Output<int> outputObject = new Melmedex.Core.Commands.Output<int>();
            _cmd_.SetStartStatus(outputObject);
            _cmd_.SetStartupArguments(StartupArguments);

            return _cmd_;
        }
        #endregion
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference new_MaterialDesignerContainer)
        {
            MaterialDesignerContainer = new_MaterialDesignerContainer;
            _arguments_.Add("MaterialDesignerContainer");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetstartInBatchMode(bool new_startInBatchMode)
        {
            startInBatchMode = new_startInBatchMode;
            _arguments_.Add("startInBatchMode");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetsuppressUnitBox(bool new_suppressUnitBox)
        {
            suppressUnitBox = new_suppressUnitBox;
            _arguments_.Add("suppressUnitBox");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetMaterialDesignerConnection(Melmedex.Core.Commands.Output<Object> new_MaterialDesignerConnection)
        {
            MaterialDesignerConnection = new_MaterialDesignerConnection;
            _arguments_.Add("MaterialDesignerConnection");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetStartStatus(Melmedex.Core.Commands.Output<int> new_StartStatus)
        {
            StartStatus = new_StartStatus;
            _arguments_.Add("StartStatus");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.MaterialDesigner.Core.Commands.Start SetStartupArguments(string new_StartupArguments)
        {
            StartupArguments = new_StartupArguments;
            _arguments_.Add("StartupArguments");
            return this;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public int InvokeAndWait(IProtectedContext context)
        {
            if (StartStatus == null)
            {
                SetStartStatus(new Melmedex.Core.Commands.Output<int>());
            }
            context.InvokeAsync(this).Wait();
            return StartStatus.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.Output<int> InvokeAsync(IProtectedContext context)
        {
            if (StartStatus == null)
            {
                SetStartStatus(new Melmedex.Core.Commands.Output<int>());
            }
            context.InvokeAsync(this);
            return StartStatus;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public int InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            if (StartStatus == null)
            {
                SetStartStatus(new Melmedex.Core.Commands.Output<int>());
            }
            context.InvokeAsync(progressMonitor, this).Wait();
            return StartStatus.Get();
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.Output<int> InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            if (StartStatus == null)
            {
                SetStartStatus(new Melmedex.Core.Commands.Output<int>());
            }
            context.InvokeAsync(progressMonitor, this);
            return StartStatus;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public System.Collections.Generic.IEnumerable<string> _SpecifiedArguments_
        {
            get
            {
                return _argumentsList_;
            }
            set
            {
                _argumentsList_ = new System.Collections.Generic.List<string>(value);
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        static public string _GetDocumentation_(string paramName)
        {
            if (paramName.Length == 0)
            {
                return "<summary>\r\n Start command, starts a session of the material designer container's associated editor\r\n </summary>";
            }
            if (paramName=="MaterialDesignerContainer")
            {
                return @"The Material Designer Container data reference";
            }
            if (paramName=="startInBatchMode")
            {
                return @"Start the editor in batch mode";
            }
            if (paramName=="suppressUnitBox")
            {
                return "If the flag is true, the unit dialog box will not pop-up while calling Start command.\r\n By default it is false.  The unit box has been removed.";
            }
            if (paramName=="MaterialDesignerConnection")
            {
                return @"MaterialDesigner connection object -- not used";
            }
            if (paramName=="StartStatus")
            {
                return "Return value indicating start-up status";
            }
            if (paramName=="StartupArguments")
            {
                return "Additional arguments to send to the modeler. These are to be supplied as comand line options when we launch \r\n the geometry editor. SpaceClaim is the only one that consumes it right now.";
            }
            return null;
        }
        
        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private System.Collections.Generic.List<string> _arguments_
        {
            get
            {
                if (_argumentsList_ == null)
                {
                    _argumentsList_ = new System.Collections.Generic.List<string>();
                }
                return _argumentsList_;
            }
        }
    }
}
