using System.Runtime.CompilerServices;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.EngineOrchestration;
using Melmedex.Core.Logging;
using Melmedex.Core.Tasking;

namespace Melmedex.MaterialDesigner.Core.Commands
{
  using DataModel = global::Melmedex.Core.DataModel;
  ///<summary>
  /// Invoker for command DataSourcesChanged.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class DataSourcesChangedInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataModel.ProjectSystem.DataContainerReference Container, object SourceContainers)
    {
      var inv = new DataSourcesChangedInvoker();
      inv.SetContainer(Container);
      inv.SetSourceContainers(SourceContainers);
      return context.InvokeAsync(Name, inv._args);
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static void InvokeAndWait(IProtectedContext context, DataModel.ProjectSystem.DataContainerReference Container, object SourceContainers)
    {
      var inv = new DataSourcesChangedInvoker();
      inv.SetContainer(Container);
      inv.SetSourceContainers(SourceContainers);
      context.InvokeAsync(Name, inv._args).Wait();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static DataSourcesChangedInvoker Create()
    {
      return new DataSourcesChangedInvoker();
    }
    
    /// <summary>
    /// Sets the Container as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Container"></param>
    public DataSourcesChangedInvoker SetContainer(DataModel.ProjectSystem.DataContainerReference Container)
    {
      _args["Container"] = Container;
      
      return this;
    }

    /// <summary>
    /// Sets the SourceContainers as input argument to the command. Description: None.
    /// </summary>
    /// <param name="SourceContainers"></param>
    public DataSourcesChangedInvoker SetSourceContainers(object SourceContainers)
    {
      _args["SourceContainers"] = SourceContainers;
      
      return this;
    }

    /// <summary>
    /// Invokes the command synchronously and waits for command to complete. Returns command output.
    /// </summary>
    /// <param name="context">Context in which to invoke the command</param>
    /// <returns>None</returns>
    public void InvokeAndWait(IProtectedContext context)
    {
      context.InvokeAsync(Name, _args).Wait();
    }

    /// <summary>
    /// Invokes the command asynchronously. Return command output on completion of task.
    /// </summary>
    /// <param name="context">Context in which to invoke the command</param>
    public CommandAsyncResult InvokeAsync(IProtectedContext context)
    {
      return context.InvokeAsync(Name, _args);
    }
    
    /// <summary>
    ///  Automation Name of DataSourcesChanged command
    /// </summary>
    public static string Name = "DataSourcesChanged";
  }
}
