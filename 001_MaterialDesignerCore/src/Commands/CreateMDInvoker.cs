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
  /// Invoker for command CreateMD.
  ///</summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class CreateMDInvoker
  {
    private ArgumentDictionary _args = new ArgumentDictionary();
    
    ///<summary>
    /// Invokes the command asynchronously.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    ///<param name="CreatedContainer">CreatedContainer - Description: None</param>
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, string Name, DataReference System, object AllSystemProperties, Output<DataModel.ProjectSystem.DataContainerReference> CreatedContainer)
    {
      var inv = new CreateMDInvoker();
      inv.SetName(Name);
      inv.SetSystem(System);
      inv.SetAllSystemProperties(AllSystemProperties);
      inv.SetCreatedContainer(CreatedContainer);
      return context.InvokeAsync(CreateMDInvoker.Name, inv._args);
    }

    ///<summary>
    /// Invokes the command synchronously and waits for command to complete and returns the command results.
    ///</summary>
    ///<param name="context">Context in which to invoke the command</param>
    public static void InvokeAndWait(IProtectedContext context, string Name, DataReference System, object AllSystemProperties, Output<DataModel.ProjectSystem.DataContainerReference> CreatedContainer)
    {
      var inv = new CreateMDInvoker();
      inv.SetName(Name);
      inv.SetSystem(System);
      inv.SetAllSystemProperties(AllSystemProperties);
      inv.SetCreatedContainer(CreatedContainer);
      context.InvokeAsync(CreateMDInvoker.Name, inv._args).Wait();
    }

    /// <summary>
    /// Create the invoker
    /// </summary>
    /// <returns>Invoker</returns>
    public static CreateMDInvoker Create()
    {
      return new CreateMDInvoker();
    }
    
    /// <summary>
    /// Sets the Name as input argument to the command. Description: None.
    /// </summary>
    /// <param name="Name"></param>
    public CreateMDInvoker SetName(string Name)
    {
      _args["Name"] = Name;
      
      return this;
    }

    /// <summary>
    /// Sets the System as input argument to the command. Description: None.
    /// </summary>
    /// <param name="System"></param>
    public CreateMDInvoker SetSystem(DataModel.DataReference System)
    {
      _args["System"] = System;
      
      return this;
    }

    /// <summary>
    /// Sets the AllSystemProperties as input argument to the command. Description: None.
    /// </summary>
    /// <param name="AllSystemProperties"></param>
    public CreateMDInvoker SetAllSystemProperties(object AllSystemProperties)
    {
      _args["AllSystemProperties"] = AllSystemProperties;
      
      return this;
    }

    /// <summary>
    /// Sets CreatedContainer as output argument for the command. Description: CreatedContainer - Description: None
    /// </summary>
    /// <param name="CreatedContainer"></param>
    public CreateMDInvoker SetCreatedContainer(Output<DataModel.ProjectSystem.DataContainerReference> CreatedContainer)
    {
      _args["CreatedContainer"] = CreatedContainer;
      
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
    ///  Automation Name of CreateMD command
    /// </summary>
    public static string Name = "CreateMD";
  }
}
