using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melviren.IPC.Remoting.Connection;
using Melmedex.MaterialDesigner.Connector;

using Melmedex.MaterialDesigner.Wrapper;

using Melmedex.MaterialDesigner.Core.DataModel;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Establish SpaceClaim helper and Callback helper connection.
    /// </summary>
    [Command("StartMD", Namespace = "SpaceClaimEditor", Exposure = ExposureLevel.Advanced)]
    public partial class StartMD
    {
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<DataReference> InvokeAsync(IProtectedContext context, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            context.InvokeAsync(command);
            return _return_;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static DataReference InvokeAndWait(IProtectedContext context, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            InvokeConfiguration _invokeConfiguration_ = new InvokeConfiguration();
            _invokeConfiguration_.WillBeWaitedFor = true;
            context.InvokeAsync(_invokeConfiguration_, command).Wait();
            return _return_.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<DataReference> InvokeAsync(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            context.InvokeAsync(progressMonitor, command);
            return _return_;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static DataReference InvokeAndWait(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            InvokeConfiguration _invokeConfiguration_ = new InvokeConfiguration();
            _invokeConfiguration_.WillBeWaitedFor = true;
            _invokeConfiguration_.ProgressMonitor = progressMonitor;
            context.InvokeAsync(_invokeConfiguration_, command).Wait();
            return _return_.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<DataReference> InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            context.InvokeAsync(invokeConfiguration, command);
            return _return_;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static DataReference InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, command).Wait();
            return _return_.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<DataReference> InvokeAsync(DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            CurrentContext.AsCommandContext.InvokeAsync(command);
            return _return_;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static DataReference InvokeAndWait(DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            InvokeConfiguration _invokeConfiguration_ = new InvokeConfiguration();
            _invokeConfiguration_.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(_invokeConfiguration_, command).Wait();
            return _return_.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<DataReference> InvokeAsync(InvokeConfiguration invokeConfiguration, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
            return _return_;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static DataReference InvokeAndWait(InvokeConfiguration invokeConfiguration, DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
            return _return_.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static StartMD Create()
        {
            return new StartMD();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static StartMD Create(DataReference SCCallBackDataObjRef, System.String Name, System.String FilePath, System.String PlugInName, System.Boolean IsBatchMode, System.String SpaceClaimLocation, System.Boolean IsUseWBLanguage, System.String AdditionalArguments)
        {
            StartMD command = new StartMD();
            command.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
            command.SetName(Name);
            Output<DataReference> _return_ = new Output<DataReference>();
            command.SetSCHelperDataObjRef(_return_);
            command.SetFilePath(FilePath);
            command.SetPlugInName(PlugInName);
            command.SetIsBatchMode(IsBatchMode);
            command.SetSpaceClaimLocation(SpaceClaimLocation);
            command.SetIsUseWBLanguage(IsUseWBLanguage);
            command.SetAdditionalArguments(AdditionalArguments);
            return command;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetSCCallBackDataObjRef(DataReference new_SCCallBackDataObjRef)
        {
            SCCallBackDataObjRef = new_SCCallBackDataObjRef;
            _arguments_.Add("SCCallBackDataObjRef");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetName(System.String new_Name)
        {
            Name = new_Name;
            _arguments_.Add("Name");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetSCHelperDataObjRef(Output<DataReference> new_SCHelperDataObjRef)
        {
            SCHelperDataObjRef = new_SCHelperDataObjRef;
            _arguments_.Add("SCHelperDataObjRef");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetFilePath(System.String new_FilePath)
        {
            FilePath = new_FilePath;
            _arguments_.Add("FilePath");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetPlugInName(System.String new_PlugInName)
        {
            PlugInName = new_PlugInName;
            _arguments_.Add("PlugInName");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetIsBatchMode(System.Boolean new_IsBatchMode)
        {
            IsBatchMode = new_IsBatchMode;
            _arguments_.Add("IsBatchMode");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetSpaceClaimLocation(System.String new_SpaceClaimLocation)
        {
            SpaceClaimLocation = new_SpaceClaimLocation;
            _arguments_.Add("SpaceClaimLocation");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetIsUseWBLanguage(System.Boolean new_IsUseWBLanguage)
        {
            IsUseWBLanguage = new_IsUseWBLanguage;
            _arguments_.Add("IsUseWBLanguage");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public StartMD SetAdditionalArguments(System.String new_AdditionalArguments)
        {
            AdditionalArguments = new_AdditionalArguments;
            _arguments_.Add("AdditionalArguments");
            return this;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public DataReference InvokeAndWait(IProtectedContext context)
        {
            if (SCHelperDataObjRef is null)
            {
                SetSCHelperDataObjRef(new Output<DataReference>());
            }
            context.InvokeAsync(this).Wait();
            return SCHelperDataObjRef.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Output<DataReference> InvokeAsync(IProtectedContext context)
        {
            if (SCHelperDataObjRef is null)
            {
                SetSCHelperDataObjRef(new Output<DataReference>());
            }
            context.InvokeAsync(this);
            return SCHelperDataObjRef;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public DataReference InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            if (SCHelperDataObjRef is null)
            {
                SetSCHelperDataObjRef(new Output<DataReference>());
            }
            context.InvokeAsync(progressMonitor, this).Wait();
            return SCHelperDataObjRef.Get();
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Output<DataReference> InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            if (SCHelperDataObjRef is null)
            {
                SetSCHelperDataObjRef(new Output<DataReference>());
            }
            context.InvokeAsync(progressMonitor, this);
            return SCHelperDataObjRef;
        }
        /// <summary>
        /// Establish SpaceClaim helper and Callback helper connection.
        /// 
        /// </summary>
        /// <param name="SCCallBackDataObjRef">SpaceClaim CallBack Helper Data Object Ref</param>
        /// <param name="Name">container name</param>
        /// <param name="FilePath">SCDOC file path</param>
        /// <param name="PlugInName">Identifier for the SpaceClaim session.</param>
        /// <param name="IsBatchMode">Flag to determine whether SpaceClaim is run in batch mode or not.</param>
        /// <param name="SpaceClaimLocation">Location of the SpaceClaim installation. i.e., C:\Program Files\Melmedex, Inc\V182\scdm\</param>
        /// <param name="IsUseWBLanguage">Flag to determine whether to use WB language or not.</param>
        /// <param name="AdditionalArguments">Additional SpaceClaim command line arguments</param>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string _GetDocumentation_(System.String paramName)
        {
            if (paramName.Length == 0)
            {
                return @"<summary>
 Establish SpaceClaim helper and Callback helper connection.
 </summary>";
            }
            if (paramName == "SCCallBackDataObjRef")
            {
                return @"SpaceClaim CallBack Helper Data Object Ref";
            }
            if (paramName == "Name")
            {
                return @"container name";
            }
            if (paramName == "SCHelperDataObjRef")
            {
                return @"The return value, SCHelperDataObjRef";
            }
            if (paramName == "FilePath")
            {
                return @"SCDOC file path";
            }
            if (paramName == "PlugInName")
            {
                return @"Identifier for the SpaceClaim session.";
            }
            if (paramName == "IsBatchMode")
            {
                return @"Flag to determine whether SpaceClaim is run in batch mode or not.";
            }
            if (paramName == "SpaceClaimLocation")
            {
                return @"Location of the SpaceClaim installation. i.e., C:\Program Files\Melmedex, Inc\V182\scdm\";
            }
            if (paramName == "IsUseWBLanguage")
            {
                return @"Flag to determine whether to use WB language or not.";
            }
            if (paramName == "AdditionalArguments")
            {
                return @"Additional SpaceClaim command line arguments";
            }
            return null;
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_ = false;
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public IEnumerable<System.String> _SpecifiedArguments_
        {
            get
            {
                return _argumentsList_;
            }
            set
            {
                _argumentsList_ = new List<string>(value);
            }
        }
        /// <param name="SCCallBackDataObjRef">SpaceClaim CallBack Helper Data Object Ref</param>
        [Parameter]
        public DataReference SCCallBackDataObjRef;
        /// <param name="Name">container name</param>
        [Parameter]
        public System.String Name;
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_
        {
            get
            {
                if(_argumentsList_ is null)
                {
                    _argumentsList_ = new List<string>();
                }
                return _argumentsList_;
            }
        }
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<System.String> _argumentsList_;
    }

    public partial class StartMD : ICommand,ICommandBase
    {
        /// <param name="FilePath">SCDOC file path</param>
        [Parameter]
        public System.String FilePath = string.Empty;
        /// <param name="PlugInName">Identifier for the SpaceClaim session.</param>
        [Parameter]
        public System.String PlugInName = string.Empty;
        /// <param name="IsBatchMode">Flag to determine whether SpaceClaim is run in batch mode or not.</param>
        [Parameter]
        public System.Boolean IsBatchMode;
        /// <param name="SpaceClaimLocation">Location of the SpaceClaim installation. i.e., C:\Program Files\Melmedex, Inc\V182\scdm\</param>
        [Parameter]
        public System.String SpaceClaimLocation = string.Empty;
        /// <param name="IsUseWBLanguage">Flag to determine whether to use WB language or not.</param>
        [Parameter]
        public System.Boolean IsUseWBLanguage;
        /// <param name="AdditionalArguments">Additional SpaceClaim command line arguments</param>
        [Parameter]
        public System.String AdditionalArguments = string.Empty;
        /// <param name="SCHelperDataObjRef">The return value, SCHelperDataObjRef</param>
        [Parameter(IsReturnValue = true)]
        public Output<DataReference> SCHelperDataObjRef;
        public void Execute(IFullContext context)
        {
            string guid = null;

            IMDCallbackHelper scCallbackHelper = null;

            bool callbackHelperIsBatchMode = false;

            if ((SCCallBackDataObjRef != null) && (SCCallBackDataObjRef.IsAlive == true))
            {
                scCallbackHelper = context.GetProperty
                                <IMDCallbackHelper>(SCCallBackDataObjRef, "SpaceClaimCallBackHelper");
                string callbackHelperStringId = context.GetProperty<string>(SCCallBackDataObjRef, "Guid");
                if (callbackHelperStringId == null)
                {
                    callbackHelperStringId = System.Guid.NewGuid().ToString();
                }
                guid = callbackHelperStringId;
                callbackHelperIsBatchMode = IsBatchMode;

                Addin.StaticHelper._SCCallbackHelpers[new System.Guid(guid)] = scCallbackHelper;
            }

            DataObjectContainer dataContainer;
            DataContainerReference dataContainerReference;
            if (context.Project.HasStaticContainer("SpaceClaimMagicKey"))
            {
                dataContainerReference = context.Project.GetStaticContainer("SpaceClaimMagicKey");
                dataContainer = (DataObjectContainer)context.Project.GetContainerObject(dataContainerReference, "SpaceClaimMagicKey");
            }
            else
            {
                dataContainer = Addin.CreateDataContainer("Melmedex.SpaceClaim.Core.Addin:SpaceClaimGeometry");
                dataContainerReference = context.Project.AddSessionContainer("SpaceClaimMagicKey", dataContainer, Name, "SpaceClaimMagicKey");
            }


                using (var dataContainerWriteLock = context.ContainerWriteLock(dataContainerReference))
                {
                DataReference scHelperRef = null;
                if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("SCDM_OLD_STATUS")))
                {
                    AdditionalArguments += " /NewStatusBar=false";
                }
                MaterialDesignerHelper scHelper = MaterialDesignerHelper.CreateMaterialDesignerHelper(scCallbackHelper,
                    FilePath, PlugInName, IsBatchMode, SpaceClaimLocation,
                    IsUseWBLanguage, AdditionalArguments);
                if (scHelper != null)
                {
                    var dataObjectHelper = new MaterialDesignerHelperDataObject(
                        "SCHelperDataObject", dataContainer)
                    {
                        Guid = guid
                    };

                    Addin.StaticHelper._SpaceClaimHelpers[new System.Guid(dataObjectHelper.Guid)] = scHelper;
                    System.Diagnostics.Trace.WriteLine(
                        "Execute batchMode is " + callbackHelperIsBatchMode.ToString() + ", IsBatchMode is " + IsBatchMode.ToString());

                    scHelperRef = dataObjectHelper.GetDataReference();
                }
                if (SCHelperDataObjRef != null)
                {
                    SCHelperDataObjRef.Set(scHelperRef);
                }
            }
        }
    }
}
