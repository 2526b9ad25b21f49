using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Melviren.MaterialDesignerWrapper;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesignerWrapper;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// <para>Exit command shuts down the running session of the Geometry Editor.
    /// Before shuting down, the geometry is brought up-to-date generates the editor saves its 
    /// database.</para>
    /// <para>The editor session can not be closed if it is busy in generating features or 
    /// seeking user's input. In such situations, this command throws an
    /// ApplicationBusyException exception.</para>
    /// </summary>
    [Command("Exit", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Public)]
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Exit")]
    public class Exit : ICommand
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
        /// Performs the Exit command on the specified context.
        /// </summary>
        /// <param name="context">The context on which to perform the command</param>
        public void Execute(IFullContext context)
        {
            var mdDataRef = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner");
            var mdDataObject = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
            bool isMdRunning = false;
            Guid sessionGuid = Guid.Empty;
            using (context.ContainerReadLock(MaterialDesignerContainer))
            {
                isMdRunning = mdDataObject.IsRunning;
                sessionGuid = new Guid(mdDataObject.Guid);
            }
            if (isMdRunning)
            {
                Addin.throwExceptionIfGeometryAppBusy(context, mdDataRef);
                GeometryApplicationConnectionObject connectionObj = null;
                Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(sessionGuid, out connectionObj);
                using (new ExitCommandDisposer(context, connectionObj, mdDataRef))
                {
                    mdDataObject.GeometryEditor.ExitAndWait();
                }
            } 
        }


        /// <summary>
        /// Invokes the Exit command in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(command);
        }


        /// <summary>
        /// Invokes the Exit command in and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Exit command with the specified progress
        /// monitor in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(progressMonitor, command);
        }


        /// <summary>
        /// Invokes the Exit command with the specified progress
        /// monitor and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            invokeConfiguration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Exit command with the specified invocation
        /// configuration in an asynchronous manner.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            return context.InvokeAsync(invokeConfiguration, command);
        }


        /// <summary>
        /// Invokes the Exit command with the specified invocation
        /// configuration and waits for it to finish.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            //Clone the invocation configuration before modifying it
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Exit command on the command context.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return CurrentContext.AsCommandContext.InvokeAsync(command);
        }


        /// <summary>
        /// Invokes the Exit command on the command context 
        /// and waits for it to finish.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            var invokeConfiguration = new InvokeConfiguration();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Invokes the Exit command on the command context with
        /// the specified invocation configuration.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static CommandAsyncResult InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            return CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
        }


        /// <summary>
        /// Invokes the Exit command on the command context with
        /// the specified invocation configuration and waits for 
        /// it to finish.
        /// This method can be used only within a command method.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);

            //Clone the invocation configuration before modifying it
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
        }


        /// <summary>
        /// Creates a new Exit command.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Exit Create()
        {
            return new Exit();
        }

        /// <summary>
        /// Creates a new Exit command with the specified parameters.
        /// </summary>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Exit Create(DataContainerReference MaterialDesignerContainer)
        {
            var command = new Exit();

            command.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return command;
        }


        /// <summary>
        /// Setter for property MaterialDesignerContainer
        /// (see the Melmedex.Core.Commands.EnumCommandParameter attribute on MaterialDesignerContainer for the meaning)
        /// </summary>
        /// <returns>The same command.  This is useful to "chain" method calls.</returns>
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Exit SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference new_MaterialDesignerContainer)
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
 <para>Exit command shuts down the running session of the Geometry Editor.
 Before shuting down, the geometry is brought up-to-date generates the editor saves its 
 database.</para>
 <para>The editor session can not be closed if it is busy in generating features or 
 seeking user's input. In such situations, this command throws an
 ApplicationBusyException exception.</para>
 </summary>";
            if (paramName == "MaterialDesignerContainer") return @"The Material Designer Container data reference";
            return null;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_ { get { if(_argumentsList_ == null) {_argumentsList_ = new List<string>();} return _argumentsList_; } }

        #endregion
    }
}
