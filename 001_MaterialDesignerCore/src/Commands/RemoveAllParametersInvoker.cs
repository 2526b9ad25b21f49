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
  /// Invoker for command RemoveAllParameters.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class RemoveAllParametersInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataModel.DataReference mdDataObjRef)
    {
      var inv = new RemoveAllParametersInvoker();
      inv.SetmdDataObjRef(mdDataObjRef);
      return context.InvokeAsync(Name, inv._args);
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static void InvokeAndWait(IProtectedContext context, DataModel.DataReference mdDataObjRef)
    {
      var inv = new RemoveAllParametersInvoker();
      inv.SetmdDataObjRef(mdDataObjRef);
      context.InvokeAsync(Name, inv._args).Wait();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static RemoveAllParametersInvoker Create()
    {
      return new RemoveAllParametersInvoker();
    }
    
    /// <summary>
    /// Sets the mdDataObjRef as input argument to the command. Description: None.
    /// </summary>
    /// <param name="mdDataObjRef"></param>
    public RemoveAllParametersInvoker SetmdDataObjRef(DataModel.DataReference mdDataObjRef)
    {
      _args["mdDataObjRef"] = mdDataObjRef;
      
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
    ///  Automation Name of RemoveAllParameters command
    /// </summary>
    public static string Name = "RemoveAllParameters";
  }
}
