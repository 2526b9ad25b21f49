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
  /// Invoker for command CreateParameter.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class CreateParameterInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static Output<DataModel.DataReference> InvokeAsync(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string Name, string Access, double Value, int UnitType, int Unit, string ExpressionId, string Expression, string Description)
    {
      var inv = new CreateParameterInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetName(Name);
      inv.SetAccess(Access);
      inv.SetValue(Value);
      inv.SetUnitType(UnitType);
      inv.SetUnit(Unit);
      inv.SetExpressionId(ExpressionId);
      inv.SetExpression(Expression);
      inv.SetDescription(Description);
      var ParameterAdapterReference = new Output<DataModel.DataReference>();
      inv.SetParameterAdapterReference(ParameterAdapterReference);
      context.InvokeAsync(CreateParameterInvoker.Name, inv._args);
      return ParameterAdapterReference;
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static DataModel.DataReference InvokeAndWait(IProtectedContext context, DataModel.DataReference MaterialDesignerDataRef, string Name, string Access, double Value, int UnitType, int Unit, string ExpressionId, string Expression, string Description)
    {
      var inv = new CreateParameterInvoker();
      inv.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
      inv.SetName(Name);
      inv.SetAccess(Access);
      inv.SetValue(Value);
      inv.SetUnitType(UnitType);
      inv.SetUnit(Unit);
      inv.SetExpressionId(ExpressionId);
      inv.SetExpression(Expression);
      inv.SetDescription(Description);
      var ParameterAdapterReference = new Output<DataModel.DataReference>();
      inv.SetParameterAdapterReference(ParameterAdapterReference);
      context.InvokeAsync(CreateParameterInvoker.Name, inv._args).Wait();
      return ParameterAdapterReference.Get();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static CreateParameterInvoker Create()
    {
      return new CreateParameterInvoker();
    }
    
    /// <summary>
    /// Sets the MaterialDesignerDataRef as input argument to the command. Description: None.
    /// </summary>
    /// <param name="MaterialDesignerDataRef"></param>
    public CreateParameterInvoker SetMaterialDesignerDataRef(DataModel.DataReference MaterialDesignerDataRef)
    {
      _args["MaterialDesignerDataRef"] = MaterialDesignerDataRef;
      
      return this;
    }

    /// <summary>
    /// Sets the Name as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Name"></param>
    public CreateParameterInvoker SetName(string Name)
    {
      _args["Name"] = Name;
      
      return this;
    }

    /// <summary>
    /// Sets the Access as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Access"></param>
    public CreateParameterInvoker SetAccess(string Access)
    {
      _args["Access"] = Access;
      
      return this;
    }

    /// <summary>
    /// Sets the Value as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Value"></param>
    public CreateParameterInvoker SetValue(double Value)
    {
      _args["Value"] = Value;
      
      return this;
    }

    /// <summary>
    /// Sets the UnitType as input argument to the command. Description: None.
    /// </summary>
    /// <param name="UnitType"></param>
    public CreateParameterInvoker SetUnitType(int UnitType)
    {
      _args["UnitType"] = UnitType;
      
      return this;
    }

    /// <summary>
    /// Sets the Unit as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Unit"></param>
    public CreateParameterInvoker SetUnit(int Unit)
    {
      _args["Unit"] = Unit;
      
      return this;
    }

    /// <summary>
    /// Sets the ExpressionId as input argument to the command. Description: None.
    /// </summary>
    /// <param name="ExpressionId"></param>
    public CreateParameterInvoker SetExpressionId(string ExpressionId)
    {
      _args["ExpressionId"] = ExpressionId;
      
      return this;
    }

    /// <summary>
    /// Sets the Expression as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Expression"></param>
    public CreateParameterInvoker SetExpression(string Expression)
    {
      _args["Expression"] = Expression;
      
      return this;
    }

    /// <summary>
    /// Sets the Description as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Description"></param>
    public CreateParameterInvoker SetDescription(string Description)
    {
      _args["Description"] = Description;
      
      return this;
    }

    /// <summary>
    /// Sets ParameterAdapterReference as output argument for the command. Description: ParameterAdapterReference - Description: None
    /// </summary>
    /// <param name="ParameterAdapterReference"></param>
    public CreateParameterInvoker SetParameterAdapterReference(Output<DataModel.DataReference> ParameterAdapterReference)
    {
      _args["ParameterAdapterReference"] = ParameterAdapterReference;
      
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
    ///  Automation Name of CreateParameter command
    /// </summary>
    public static string Name = "CreateParameter";
  }
}
