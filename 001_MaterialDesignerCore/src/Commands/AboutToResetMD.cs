using System.CodeDom.Compiler;
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Command to ensure that the MD geometry editor is not busy BEFORE resetting MD  
    /// </summary>
    [Command("AboutToResetMD", Namespace = "MaterialDesigner", Exposure = Melmedex.Core.DataSpecs.ExposureLevel.Private)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "AboutToResetMD")]
    public class AboutToResetMD : ICommand
    {
        [Parameter]
        public DataContainerReference Container;

        public void Execute(Melmedex.Core.Commands.IFullContext context)
        {
            var reference = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");

            Addin.throwExceptionIfGeometryAppBusy(context, reference);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return context.InvokeAsync(createdCommand);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            InvokeConfiguration commandInvokeConfiguration = new InvokeConfiguration();
            commandInvokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(commandInvokeConfiguration, createdCommand).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return context.InvokeAsync(progressMonitor, createdCommand);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            InvokeConfiguration commandInvokeConfiguration = new InvokeConfiguration();
            commandInvokeConfiguration.WillBeWaitedFor = true;
            commandInvokeConfiguration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(commandInvokeConfiguration, createdCommand).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return context.InvokeAsync(invokeConfiguration, createdCommand);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, createdCommand).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return CurrentContext.AsCommandContext.InvokeAsync(createdCommand);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            InvokeConfiguration commandInvokeConfiguration = new InvokeConfiguration();
            commandInvokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(commandInvokeConfiguration, createdCommand).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, createdCommand);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, createdCommand).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static AboutToResetMD Create()
        {
            return new AboutToResetMD();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static AboutToResetMD Create(DataContainerReference Container)
        {
            AboutToResetMD createdCommand = new AboutToResetMD();
            createdCommand.SetContainer(Container);
            return createdCommand;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public AboutToResetMD SetContainer(DataContainerReference new_Container)
        {
            Container = new_Container;
            _arguments_.Add("Container");
            return this;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(IProtectedContext context)
        {
            context.InvokeAsync(this).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public CommandAsyncResult InvokeAsync(IProtectedContext context)
        {
            return context.InvokeAsync(this);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            context.InvokeAsync(progressMonitor, this).Wait();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public CommandAsyncResult InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            return context.InvokeAsync(progressMonitor, this);
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_;

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _argumentsList_;

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public IEnumerable<string> _SpecifiedArguments_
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

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string _GetDocumentation_(string paramName)
        {
            if (paramName.Length == 0)
            {
                return "<summary>\r\n AboutToResetMD Command: Ensures that the geometry editor is not currently busy prior to reset\r\n </summary>";
            }
            if (paramName == "Container")
            {
                return @"The Material Designer Container data reference";
            }
            return null;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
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
