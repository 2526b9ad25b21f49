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
  /// Invoker for command ParameterSetComment.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class ParameterSetCommentInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string ParameterName, string Comment)
    {
      var inv = new ParameterSetCommentInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetParameterName(ParameterName);
      inv.SetComment(Comment);
      return context.InvokeAsync(Name, inv._args);
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static void InvokeAndWait(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string ParameterName, string Comment)
    {
      var inv = new ParameterSetCommentInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetParameterName(ParameterName);
      inv.SetComment(Comment);
      context.InvokeAsync(Name, inv._args).Wait();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static ParameterSetCommentInvoker Create()
    {
      return new ParameterSetCommentInvoker();
    }
    
    /// <summary>
    /// Sets the MaterialDesignerDataRef as input argument to the command. Description: None.
    /// </summary>
    /// <param name="MaterialDesignerDataRef"></param>
    public ParameterSetCommentInvoker SetMaterialDesignerDataRef(DataModel.DataReference MaterialDesignerDataRef)
    {
      _args["MaterialDesignerDataRef"] = MaterialDesignerDataRef;
      
      return this;
    }

    /// <summary>
    /// Sets the ParameterName as input argument to the command. Description: None.
    /// </summary>
    /// <param name="ParameterName"></param>
    public ParameterSetCommentInvoker SetParameterName(string ParameterName)
    {
      _args["ParameterName"] = ParameterName;
      
      return this;
    }

    /// <summary>
    /// Sets the Comment as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Comment"></param>
    public ParameterSetCommentInvoker SetComment(string Comment)
    {
      _args["Comment"] = Comment;
      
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
    ///  Automation Name of ParameterSetComment command
    /// </summary>
    public static string Name = "ParameterSetComment";
  }
}
