using System;
using System.Collections.ObjectModel;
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
  /// Invoker for command GetEnvironmentVariablesForRsmDpUpdate.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class GetEnvironmentVariablesForRsmDpUpdateInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static Output<ReadOnlyCollection<string>> InvokeAsync(IQueryContext context, DataModel.ProjectSystem.DataContainerReference Container)
    {
      var inv = new GetEnvironmentVariablesForRsmDpUpdateInvoker();
      inv.SetContainer(Container);
      var Environment = new Output<ReadOnlyCollection<string>>();
      inv.SetEnvironment(Environment);
      context.InvokeAsync(Name, inv._args);
      return Environment;
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static ReadOnlyCollection<string> InvokeAndWait(IQueryContext context, DataModel.ProjectSystem.DataContainerReference Container)
    {
      var inv = new GetEnvironmentVariablesForRsmDpUpdateInvoker();
      inv.SetContainer(Container);
      var Environment = new Output<ReadOnlyCollection<string>>();
      inv.SetEnvironment(Environment);
      context.InvokeAsync(Name, inv._args).Wait();
      return Environment.Get();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static GetEnvironmentVariablesForRsmDpUpdateInvoker Create()
    {
      return new GetEnvironmentVariablesForRsmDpUpdateInvoker();
    }
    
    /// <summary>
    /// Sets the Container as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Container"></param>
    public GetEnvironmentVariablesForRsmDpUpdateInvoker SetContainer(DataModel.ProjectSystem.DataContainerReference Container)
    {
      _args["Container"] = Container;
      
      return this;
    }

    /// <summary>
    /// Sets Environment as output argument for the command. Description: Environment - Description: None
    /// </summary>
    /// <param name="Environment"></param>
    public GetEnvironmentVariablesForRsmDpUpdateInvoker SetEnvironment(object Environment)
    {
      _args["Environment"] = Environment;
      
      return this;
    }

    /// <summary>
    /// Invokes the command synchronously and waits for command to complete. Returns command output.
    /// </summary>
    /// <param name="context">Context in which to invoke the command</param>
    /// <returns>None</returns>
    public void InvokeAndWait(IQueryContext context)
    {
      context.InvokeAsync(Name, _args).Wait();
    }

    /// <summary>
    /// Invokes the command asynchronously. Return command output on completion of task.
    /// </summary>
    /// <param name="context">Context in which to invoke the command</param>
    public CommandAsyncResult InvokeAsync(IQueryContext context)
    {
      return context.InvokeAsync(Name, _args);
    }
    
    /// <summary>
    ///  Automation Name of GetEnvironmentVariablesForRsmDpUpdate command
    /// </summary>
    public static string Name = "GetEnvironmentVariablesForRsmDpUpdate";
  }
}
