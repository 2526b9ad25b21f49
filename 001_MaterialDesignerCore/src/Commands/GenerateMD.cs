using System.CodeDom.Compiler;
using System.Collections.Generic;
using Melviren.MaterialDesignerWrapper;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.ProgressMonitoring.Tasks;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesignerWrapper;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Generates the model in the Geometry Editor
    /// </summary>
    [Command("GenerateMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Internal)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "GenerateMD")]
    public class GenerateMD : ICommand
    {
        /// <summary>
        /// The Material Designer Container data reference
        /// </summary>
        [Parameter]
        public Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer;

        #region ICommand implementation

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_ = false;
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _argumentsList_;

        /// <summary>
        /// Performs the Generate command on the specified context.
        /// </summary>
        /// <param name="context">The context on which to perform the command</param>
        public void Execute(IFullContext context)
        {
            var mdDataRef = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner");
            var mdDataObject = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            if (mdDataObject.IsRunning)
            {
                Addin.throwExceptionIfGeometryAppBusy(context, mdDataRef);
                mdDataObject.GeometryEditor.Generate();
            }
            else
            {
                throw new UserReadableFailureException("Failed to update. Material Designer is not running.");
            }
            

        }


        /// <summary>
        /// Invokes the Generate command in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(command);
        }


        /// <summary>
        /// Invokes the Generate command in and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Generate command with the specified progress
        /// monitor in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(progressMonitor, command);
        }


        /// <summary>
        /// Invokes the Generate command with the specified progress
        /// monitor and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            invokeConfiguration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Generate command with the specified invocation
        /// configuration in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            return context.InvokeAsync(invokeConfiguration, command);
        }


        /// <summary>
        /// Invokes the Generate command with the specified invocation
        /// configuration and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            //Clone the invocation configuration before modifying it
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Generate command on the command context.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return CurrentContext.AsCommandContext.InvokeAsync(command);
        }


        /// <summary>
        /// Invokes the Generate command on the command context 
        /// and waits for it to finish.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Generate command on the command context with
        /// the specified invocation configuration.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            return CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
        }


        /// <summary>
        /// Invokes the Generate command on the command context with
        /// the specified invocation configuration and waits for 
        /// it to finish.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            //Clone the invocation configuration before modifying it
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Creates a new Generate command.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static GenerateMD Create()
        {
            return new GenerateMD();
        }

        /// <summary>
        /// Creates a new Generate command with the specified parameters.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static GenerateMD Create(DataContainerReference MaterialDesignerContainer)
        {
            var command = new GenerateMD();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return command;
        }


        /// <summary>
        /// Setter for property MaterialDesignerContainer
        /// (see the Melmedex.Core.Commands.EnumCommandParameter attribute on MaterialDesignerContainer for the meaning)
        /// </summary>
        /// <returns>The same command.  This is useful to "chain" method calls.</returns>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public GenerateMD SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference new_MaterialDesignerContainer)
        {
            MaterialDesignerContainer = new_MaterialDesignerContainer;
            _arguments_.Add("MaterialDesignerContainer");
            return this;
        }


        /// <summary>
        /// Invokes, in a synchronous manner, a command on the specified context.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(IProtectedContext context)
        {
            context.InvokeAsync(this).Wait();
        }


        /// <summary>
        /// Invokes, in an asynchronous manner, a command on the specified context.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public CommandAsyncResult InvokeAsync(IProtectedContext context)
        {
            return context.InvokeAsync(this);
        }


        /// <summary>
        /// Invokes, in a synchronous manner, a command on the specified context.
        /// with the specified progress monitor.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            context.InvokeAsync(progressMonitor, this).Wait();
        }


        /// <summary>
        /// Invokes, in an asynchronous manner, a command on the specified context
        /// with the specified progress monitor.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public CommandAsyncResult InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, IProtectedContext context)
        {
            return context.InvokeAsync(progressMonitor, this);
        }


        /// <summary>
        /// List of arguments of the command.  This is useful for serializing
        /// ICommand into a more user-friendly format.
        /// The setter can be used to set which arguments are specified by the user.
        /// </summary>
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
        public static string _GetDocumentation_(string paramName) {
            if (paramName.Length == 0) return @"<summary>
 Generates the model in the Geometry Editor
 </summary>";
            if (paramName == "MaterialDesignerContainer") return @"The Material Designer Container data reference";
            return null;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_ { get { if(_argumentsList_ == null) {_argumentsList_ = new List<string>();} return _argumentsList_; } }

        #endregion
    }
}
