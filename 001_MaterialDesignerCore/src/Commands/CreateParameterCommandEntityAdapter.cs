using System;

using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataModel.Query;

// 'partial' could be applied to parent 'class' definition
#pragma warning disable 109
// Field hides over member
#pragma warning disable 108

namespace Melmedex.MaterialDesigner.Core.Commands
{
  /// <summary>
  /// 
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class CreateParameterCommandEntityReader
  {
    /// <summary>
    /// Type
    /// </summary>
    public const string TypeString = "CreateParameterCommand";
    
    /// <summary>
    /// 
    /// </summary>
    protected readonly DataReference _entity;
    
    private readonly IReadDataModel _project;
    
    /// <summary>
    /// 
    /// </summary>
    public CreateParameterCommandEntityReader(DataReference entityReference, IReadDataModel project)
    {
      if (entityReference.Type != TypeString)
        throw new System.ArgumentException("entityReference", "Expected entity of type CreateParameterCommand, got " + entityReference.DataIdentifier);
      _entity = entityReference;
      _project = project;
    }
  }

  /// <summary>
  /// 
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class CreateParameterCommandEntityWriter: CreateParameterCommandEntityReader
  {
    private readonly Project _project;
    
    /// <summary>
    /// 
    /// </summary>
    public CreateParameterCommandEntityWriter(DataReference entityReference, Project project) : base(entityReference, project)
    {
      _project = project;
    }
  }
}
