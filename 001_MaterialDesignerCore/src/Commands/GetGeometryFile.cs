using Melmedex.ComponentSystem.ComponentCore;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.MaterialDesigner.Core.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    [Melmedex.Core.Commands.Command("GetGeometryFile", Exposure = Melmedex.Core.DataSpecs.ExposureLevel.Journal, Namespace = "MaterialDesigner")]
    [Melmedex.Core.DataModel.ProjectSystem.DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "GetGeometryFileAndSaveData")]
    
    public class GetGeometryFile : Melmedex.Core.Commands.ICommand, Melmedex.Core.Commands.ICommandBase
    {
        [Melmedex.Core.Commands.Parameter()]
        public Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container;
        [Melmedex.Core.Commands.Parameter(Default = null, IsReturnValue = true)]
        public Melmedex.Core.Commands.Output<string> GeometryFilePath;
        [Melmedex.Core.Commands.Parameter(Default = null, IsOptional = true, IsReturnValue = false)]
        public Melmedex.Core.Commands.Output<string> GeometryPlugInName;

        #region ICommand Members

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_;

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _argumentsList_;

        public void Execute(Melmedex.Core.Commands.IFullContext context)
        {
            IEnumerable<DataReference> mds = Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(context, Container, "MaterialDesigner");

            if (mds == null || Melmedex.Utilities.ListOperations.IsEmpty(mds))
            {
                return;
            }
            
            if (GeometryFilePath != null)
            {
                DataReference mdRef = Melmedex.Utilities.ListOperations.First(mds);
               
                bool isRunning = Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(context, mdRef, "IsRunning");
                string filePath = Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<string>(context, mdRef, "GeometryFilePath");
                string piName = Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<string>(context, mdRef, "PlugInName");
                DataReference geomRef = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<DataReference>(context, mdRef, "GeomFileReference");
                 
                bool isDesignPointFile = Addin.IsDesignPointFile(context, filePath);
                bool isSCDOC = Addin.IsGeometryFileSCDOC(filePath);
                bool doNotSave = isDesignPointFile && isSCDOC;
                bool useMDwbdb = isSCDOC && piName.Contains("MaterialDesigner");

                if (isRunning)
                {
                    // If single run, save out the .wbdb file
                    if (!doNotSave || useMDwbdb)
                    {
                        filePath = Addin.saveModel(context, mdRef, null, true);
                    }
                }
                GeometryFilePath.Set(filePath);

                if (GeometryPlugInName != null)
                {
                    GeometryPlugInName.Set(piName);
                }
            }
            return;
        }

        #endregion

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            context.InvokeAsync(command);
            return command.GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            context.InvokeAsync(configuration, command).Wait();
            return command.GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            context.InvokeAsync(progressMonitor, command);
            return command.GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            configuration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(configuration, command).Wait();
            return command.GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            context.InvokeAsync(invokeConfiguration, command);
            return command.GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.InvokeConfiguration configuration = invokeConfiguration.Clone();
            configuration.WillBeWaitedFor = true;
            context.InvokeAsync(configuration, command).Wait();
            return command.GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(command);
            return command.GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string InvokeAndWait(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
            return command.GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
            return command.GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string InvokeAndWait(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container, GeometryPlugInName);
            Melmedex.Core.Commands.InvokeConfiguration configuration = invokeConfiguration.Clone();
            configuration.WillBeWaitedFor = true;
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
            return command.GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static GetGeometryFile Create()
        {
            return new GetGeometryFile();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static GetGeometryFile Create(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
        {
            GetGeometryFile command = new GetGeometryFile();
            command.SetContainer(Container);
            command.SetGeometryFilePath(new Melmedex.Core.Commands.Output<string>());
            return command;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static GetGeometryFile Create(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            GetGeometryFile command = Create(Container);
            command.SetGeometryPlugInName(GeometryPlugInName);
            return command;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public GetGeometryFile SetContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference new_Container)
        {
            Container = new_Container;
            _arguments_.Add("Container");
            return this;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public GetGeometryFile SetGeometryFilePath(Melmedex.Core.Commands.Output<string> new_GeometryFilePath)
        {
            GeometryFilePath = new_GeometryFilePath;
            _arguments_.Add("GeometryFilePath");
            return this;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public GetGeometryFile SetGeometryPlugInName(Melmedex.Core.Commands.Output<string> new_GeometryPlugInName)
        {
            GeometryPlugInName = new_GeometryPlugInName;
            _arguments_.Add("GeometryPlugInName");
            return this;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public string InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            if (GeometryFilePath == null)
            {
                SetGeometryFilePath(new Melmedex.Core.Commands.Output<string>());
            }
            context.InvokeAsync(this).Wait();
            return GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            if (GeometryFilePath == null)
            {
                SetGeometryFilePath(new Melmedex.Core.Commands.Output<string>());
            }
            context.InvokeAsync(this);
            return GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public string InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.Commands.IProtectedContext context)
        {
            if (GeometryFilePath == null)
            {
                SetGeometryFilePath(new Melmedex.Core.Commands.Output<string>());
            }
            context.InvokeAsync(progressMonitor, this).Wait();
            return GeometryFilePath.Get();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.Commands.IProtectedContext context)
        {
            if (GeometryFilePath == null)
            {
                SetGeometryFilePath(new Melmedex.Core.Commands.Output<string>());
            }
            context.InvokeAsync(progressMonitor, this);
            return GeometryFilePath;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public IEnumerable<string> _SpecifiedArguments_
        {
            get { return _argumentsList_; }
            set { _argumentsList_ = new List<string>(value); }
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string _GetDocumentation_(string paramName)
        {
            if (paramName.Length == 0)
            {
                return "<summary>\r\n Retrieves the path to the geometry file to be used by downstream addins.\r\n Also saves geometry database if required.\r\n </summary>";
            }
            if (paramName == "Container")
            {
                return "The Material Designer Container data reference";
            }
            if (paramName == "GeometryFilePath")
            {
                return "";
            }
            if (paramName == "GeometryPlugInName")
            {
                return "";
            }
            return null;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_
        {
            get
            {
                if (_argumentsList_ == null)
                {
                    _argumentsList_ = new List<string>();
                }
                return _argumentsList_;
            }
        }
    }
}
