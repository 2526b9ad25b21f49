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
  /// Invoker for command ChangeParameter.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class ChangeParameterInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string ParameterName, double ParameterValue, int UnitType, int Unit, string Access)
    {
      var inv = new ChangeParameterInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetParameterName(ParameterName);
      inv.SetParameterValue(ParameterValue);
      inv.SetUnitType(UnitType);
      inv.SetUnit(Unit);
      inv.SetAccess(Access);
      return context.InvokeAsync(Name, inv._args);
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static void InvokeAndWait(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string ParameterName, double ParameterValue, int UnitType, int Unit, string Access)
    {
      var inv = new ChangeParameterInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetParameterName(ParameterName);
      inv.SetParameterValue(ParameterValue);
      inv.SetUnitType(UnitType);
      inv.SetUnit(Unit);
      inv.SetAccess(Access);
      context.InvokeAsync(Name, inv._args).Wait();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static ChangeParameterInvoker Create()
    {
      return new ChangeParameterInvoker();
    }
    
    /// <summary>
    /// Sets the MaterialDesignerDataRef as input argument to the command. Description: None.
    /// </summary>
    /// <param name="MaterialDesignerDataRef"></param>
    public ChangeParameterInvoker SetMaterialDesignerDataRef(DataModel.DataReference MaterialDesignerDataRef)
    {
      _args["MaterialDesignerDataRef"] = MaterialDesignerDataRef;
      
      return this;
    }

    /// <summary>
    /// Sets the ParameterName as input argument to the command. Description: None.
    /// </summary>
    /// <param name="ParameterName"></param>
    public ChangeParameterInvoker SetParameterName(string ParameterName)
    {
      _args["ParameterName"] = ParameterName;
      
      return this;
    }

    /// <summary>
    /// Sets the ParameterValue as input argument to the command. Description: None.
    /// </summary>
    /// <param name="ParameterValue"></param>
    public ChangeParameterInvoker SetParameterValue(double ParameterValue)
    {
      _args["ParameterValue"] = ParameterValue;
      
      return this;
    }

    /// <summary>
    /// Sets the UnitType as input argument to the command. Description: None.
    /// </summary>
    /// <param name="UnitType"></param>
    public ChangeParameterInvoker SetUnitType(int UnitType)
    {
      _args["UnitType"] = UnitType;
      
      return this;
    }

    /// <summary>
    /// Sets the Unit as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Unit"></param>
    public ChangeParameterInvoker SetUnit(int Unit)
    {
      _args["Unit"] = Unit;
      
      return this;
    }

    /// <summary>
    /// Sets the Access as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Access"></param>
    public ChangeParameterInvoker SetAccess(string Access)
    {
      _args["Access"] = Access;
      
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
    ///  Automation Name of ChangeParameter command
    /// </summary>
    public static string Name = "ChangeParameter";
  }
}
