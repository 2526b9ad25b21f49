#pragma warning disable
namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Defines the Exit system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class ExitInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "Exit";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new ExitInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new ExitInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            context.InvokeAsync(Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static ExitInvoker Create()
        {
            return new ExitInvoker();
        }
        
        /// <summary>
        /// Set the MaterialDesignerContainer argument.
        /// </summary>
        /// <param name="MaterialDesignerContainer">The argument value.</param>
        public ExitInvoker SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            _args["MaterialDesignerContainer"] = MaterialDesignerContainer;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the GenerateMD system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class GenerateMDInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "GenerateMD";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new GenerateMDInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new GenerateMDInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            context.InvokeAsync(Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static GenerateMDInvoker Create()
        {
            return new GenerateMDInvoker();
        }
        
        /// <summary>
        /// Set the MaterialDesignerContainer argument.
        /// </summary>
        /// <param name="MaterialDesignerContainer">The argument value.</param>
        public GenerateMDInvoker SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            _args["MaterialDesignerContainer"] = MaterialDesignerContainer;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the GetGeometryFile system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class GetGeometryFileInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "GetGeometryFile";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.Output<string> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            var invoker = new GetGeometryFileInvoker();
            invoker.SetContainer(Container);
            var GeometryFilePath = new Melmedex.Core.Commands.Output<string>();
            invoker.SetGeometryFilePath(GeometryFilePath);
            invoker.SetGeometryPlugInName(GeometryPlugInName);
            context.InvokeAsync(Name, invoker._args);
            return GeometryFilePath;
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static string InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            var invoker = new GetGeometryFileInvoker();
            invoker.SetContainer(Container);
            var GeometryFilePath = new Melmedex.Core.Commands.Output<string>();
            invoker.SetGeometryFilePath(GeometryFilePath);
            invoker.SetGeometryPlugInName(GeometryPlugInName);
            context.InvokeAsync(Name, invoker._args).Wait();
            return GeometryFilePath.Get();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static GetGeometryFileInvoker Create()
        {
            return new GetGeometryFileInvoker();
        }
        
        /// <summary>
        /// Set the Container argument.
        /// </summary>
        /// <param name="Container">The argument value.</param>
        public GetGeometryFileInvoker SetContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
        {
            _args["Container"] = Container;
            return this;
        }
        
        /// <summary>
        /// Set the GeometryFilePath argument.
        /// </summary>
        /// <param name="GeometryFilePath">The argument value.</param>
        public GetGeometryFileInvoker SetGeometryFilePath(Melmedex.Core.Commands.Output<string> GeometryFilePath)
        {
            _args["GeometryFilePath"] = GeometryFilePath;
            return this;
        }
        
        /// <summary>
        /// Set the GeometryPlugInName argument.
        /// </summary>
        /// <param name="GeometryPlugInName">The argument value.</param>
        public GetGeometryFileInvoker SetGeometryPlugInName(Melmedex.Core.Commands.Output<string> GeometryPlugInName)
        {
            _args["GeometryPlugInName"] = GeometryPlugInName;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the RemoveParameter system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class RemoveParameterInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "RemoveParameter";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            var invoker = new RemoveParameterInvoker();
            invoker.SetmdDataObjRef(mdDataObjRef);
            invoker.SetName(Name);
            return context.InvokeAsync(RemoveParameterInvoker.Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            var invoker = new RemoveParameterInvoker();
            invoker.SetmdDataObjRef(mdDataObjRef);
            invoker.SetName(Name);
            context.InvokeAsync(RemoveParameterInvoker.Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static RemoveParameterInvoker Create()
        {
            return new RemoveParameterInvoker();
        }
        
        /// <summary>
        /// Set the mdDataObjRef argument.
        /// </summary>
        /// <param name="mdDataObjRef">The argument value.</param>
        public RemoveParameterInvoker SetmdDataObjRef(Melmedex.Core.DataModel.DataReference mdDataObjRef)
        {
            _args["mdDataObjRef"] = mdDataObjRef;
            return this;
        }
        
        /// <summary>
        /// Set the Name argument.
        /// </summary>
        /// <param name="Name">The argument value.</param>
        public RemoveParameterInvoker SetName(string Name)
        {
            _args["Name"] = Name;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines a readonly entity of type RemoveParameterCommand.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class RemoveParameterCommandEntityReader
    {
        /// <summary>
        /// The name of the type.
        /// </summary>
        public const string TypeString = "RemoveParameterCommand";
        /// <summary>
        /// The entity.
        /// </summary>
        protected readonly Melmedex.Core.DataModel.DataReference _entity;
        
        private readonly Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
        /// <summary>
        /// Create a new instance of RemoveParameterCommandEntityReader from an entity reference.
        /// </summary>
        /// <param name="entityReference">The reference to the RemoveParameterCommand entity.</param>
        /// <param name="project">The project.</param>
        public RemoveParameterCommandEntityReader(Melmedex.Core.DataModel.DataReference entityReference, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            if (entityReference.Type != TypeString)
            {
                throw new System.ArgumentException("entityReference", "Expected entity of type RemoveParameterCommand, got " + entityReference.DataIdentifier);
            }
            _entity = entityReference;
            _project = project;
        }
    }
    
    /// <summary>
    /// Defines a writeable entity of type RemoveParameterCommand.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class RemoveParameterCommandEntityWriter : RemoveParameterCommandEntityReader
    {
        private readonly Melmedex.Core.DataModel.ProjectSystem.Project _project;
        /// <summary>
        /// Create a new instance of RemoveParameterCommandEntityWriter from an entity reference.
        /// </summary>
        /// <param name="entityReference">The reference to the RemoveParameterCommand entity.</param>
        /// <param name="project">The project.</param>
        public RemoveParameterCommandEntityWriter(Melmedex.Core.DataModel.DataReference entityReference, Melmedex.Core.DataModel.ProjectSystem.Project project) : base(entityReference, project)
        {
            this._project = project;
        }
    }
    
    /// <summary>
    /// Defines the Save system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class SaveInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "Save";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, string FilePath)
        {
            var invoker = new SaveInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            invoker.SetFilePath(FilePath);
            return context.InvokeAsync(Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, string FilePath)
        {
            var invoker = new SaveInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            invoker.SetFilePath(FilePath);
            context.InvokeAsync(Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static SaveInvoker Create()
        {
            return new SaveInvoker();
        }
        
        /// <summary>
        /// Set the MaterialDesignerContainer argument.
        /// </summary>
        /// <param name="MaterialDesignerContainer">The argument value.</param>
        public SaveInvoker SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            _args["MaterialDesignerContainer"] = MaterialDesignerContainer;
            return this;
        }
        
        /// <summary>
        /// Set the FilePath argument.
        /// </summary>
        /// <param name="FilePath">The argument value.</param>
        public SaveInvoker SetFilePath(string FilePath)
        {
            _args["FilePath"] = FilePath;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the Start system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class StartInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "Start";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.Output<int> InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<object> MaterialDesignerConnection, string StartupArguments)
        {
            var invoker = new StartInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            invoker.SetstartInBatchMode(startInBatchMode);
            invoker.SetsuppressUnitBox(suppressUnitBox);
            invoker.SetMaterialDesignerConnection(MaterialDesignerConnection);
            var StartStatus = new Melmedex.Core.Commands.Output<int>();
            invoker.SetStartStatus(StartStatus);
            invoker.SetStartupArguments(StartupArguments);
            context.InvokeAsync(Name, invoker._args);
            return StartStatus;
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static int InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer, bool startInBatchMode, bool suppressUnitBox, Melmedex.Core.Commands.Output<object> MaterialDesignerConnection, string StartupArguments)
        {
            var invoker = new StartInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            invoker.SetstartInBatchMode(startInBatchMode);
            invoker.SetsuppressUnitBox(suppressUnitBox);
            invoker.SetMaterialDesignerConnection(MaterialDesignerConnection);
            var StartStatus = new Melmedex.Core.Commands.Output<int>();
            invoker.SetStartStatus(StartStatus);
            invoker.SetStartupArguments(StartupArguments);
            context.InvokeAsync(Name, invoker._args).Wait();
            return StartStatus.Get();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static StartInvoker Create()
        {
            return new StartInvoker();
        }
        
        /// <summary>
        /// Set the MaterialDesignerContainer argument.
        /// </summary>
        /// <param name="MaterialDesignerContainer">The argument value.</param>
        public StartInvoker SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            _args["MaterialDesignerContainer"] = MaterialDesignerContainer;
            return this;
        }
        
        /// <summary>
        /// Set the startInBatchMode argument.
        /// </summary>
        /// <param name="startInBatchMode">The argument value.</param>
        public StartInvoker SetstartInBatchMode(bool startInBatchMode)
        {
            _args["startInBatchMode"] = startInBatchMode;
            return this;
        }
        
        /// <summary>
        /// Set the suppressUnitBox argument.
        /// </summary>
        /// <param name="suppressUnitBox">The argument value.</param>
        public StartInvoker SetsuppressUnitBox(bool suppressUnitBox)
        {
            _args["suppressUnitBox"] = suppressUnitBox;
            return this;
        }
        
        /// <summary>
        /// Set the MaterialDesignerConnection argument.
        /// </summary>
        /// <param name="MaterialDesignerConnection">The argument value.</param>
        public StartInvoker SetMaterialDesignerConnection(Melmedex.Core.Commands.Output<object> MaterialDesignerConnection)
        {
            _args["MaterialDesignerConnection"] = MaterialDesignerConnection;
            return this;
        }
        
        /// <summary>
        /// Set the StartStatus argument.
        /// </summary>
        /// <param name="StartStatus">The argument value.</param>
        public StartInvoker SetStartStatus(Melmedex.Core.Commands.Output<int> StartStatus)
        {
            _args["StartStatus"] = StartStatus;
            return this;
        }
        
        /// <summary>
        /// Set the StartupArguments argument.
        /// </summary>
        /// <param name="StartupArguments">The argument value.</param>
        public StartInvoker SetStartupArguments(string StartupArguments)
        {
            _args["StartupArguments"] = StartupArguments;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the Stop system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class StopInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "Stop";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new StopInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            return context.InvokeAsync(Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            var invoker = new StopInvoker();
            invoker.SetMaterialDesignerContainer(MaterialDesignerContainer);
            context.InvokeAsync(Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static StopInvoker Create()
        {
            return new StopInvoker();
        }
        
        /// <summary>
        /// Set the MaterialDesignerContainer argument.
        /// </summary>
        /// <param name="MaterialDesignerContainer">The argument value.</param>
        public StopInvoker SetMaterialDesignerContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
        {
            _args["MaterialDesignerContainer"] = MaterialDesignerContainer;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }
    
    /// <summary>
    /// Defines the UpdateMD system operation invoker.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class UpdateMDInvoker
    {
        /// <summary>
        /// The name of the system operation.
        /// </summary>
        public static string Name = "UpdateMD";
    
        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, object RemainingDownstreamContainers)
        {
            var invoker = new UpdateMDInvoker();
            invoker.SetContainer(Container);
            invoker.SetRemainingDownstreamContainers(RemainingDownstreamContainers);
            return context.InvokeAsync(Name, invoker._args);
        }
    
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container, object RemainingDownstreamContainers)
        {
            var invoker = new UpdateMDInvoker();
            invoker.SetContainer(Container);
            invoker.SetRemainingDownstreamContainers(RemainingDownstreamContainers);
            context.InvokeAsync(Name, invoker._args).Wait();
        }
        
        /// <summary>
        /// Create a system operation invoker.
        /// </summary>
        public static UpdateMDInvoker Create()
        {
            return new UpdateMDInvoker();
        }
        
        /// <summary>
        /// Set the Container argument.
        /// </summary>
        /// <param name="Container">The argument value.</param>
        public UpdateMDInvoker SetContainer(Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
        {
            _args["Container"] = Container;
            return this;
        }
        
        /// <summary>
        /// Set the RemainingDownstreamContainers argument.
        /// </summary>
        /// <param name="RemainingDownstreamContainers">The argument value.</param>
        public UpdateMDInvoker SetRemainingDownstreamContainers(object RemainingDownstreamContainers)
        {
            _args["RemainingDownstreamContainers"] = RemainingDownstreamContainers;
            return this;
        }
        
        /// <summary>
        /// Invoke the system operation and wait for it to complete.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invoke the system operation asynchronously.
        /// </summary>
        /// <param name="context">An execution context.</param>
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(Name, _args);
        }

        private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
    }

}
#pragma warning restore
