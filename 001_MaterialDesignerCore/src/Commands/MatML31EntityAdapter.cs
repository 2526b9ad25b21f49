using System;
using System.Collections.Generic;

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
  public class MatML31EntityReader
  {
    /// <summary>
    /// Type
    /// </summary>
    public const string TypeString = "MatML31";
    
    /// <summary>
    /// 
    /// </summary>
    protected readonly DataReference _entity;
    
    private readonly IReadDataModel _project;
    
    /// <summary>
    /// 
    /// </summary>
    public MatML31EntityReader(DataReference entityReference, IReadDataModel project)
    {
      if (entityReference.Type != TypeString)
        throw new System.ArgumentException("entityReference", "Expected entity of type MatML31, got " + entityReference.DataIdentifier);
      _entity = entityReference;
      _project = project;
    }
    
    /// <summary>
    /// 
    /// </summary>
    public DataReference TransferFile
    {
      get
      {
        return (DataReference)_project.GetProperty(_entity, "TransferFile");
      }
    }
    
    /// <summary>
    /// 
    /// </summary>
    public static DataReference GetTransferFile(DataReference entity, IReadDataModel project)
    {
      var accessor = new MatML31EntityReader(entity, project);
      return accessor.TransferFile;
    }
    
    /// <summary>
    /// 
    /// </summary>
    public static void SetTransferFile(DataReference entity, DataReference TransferFile, Project project)
    {
      var accessor = new MatML31EntityWriter(entity, project);
      accessor.TransferFile = TransferFile;
    }
  }

  /// <summary>
  /// 
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
  public class MatML31EntityWriter: MatML31EntityReader
  {
    private readonly Project _project;
    
    /// <summary>
    /// 
    /// </summary>
    public MatML31EntityWriter(DataReference entityReference, Project project) : base(entityReference, project)
    {
      _project = project;
    }
    
    /// <summary>
    /// 
    /// </summary>
    public new DataReference TransferFile
    {
      get
      {
        return base.TransferFile;
      }
      set
      {
        var properties = new Dictionary<string, object>();
        properties.Add("TransferFile", value);
        _project.SetProperties(_entity, properties);
      }
    }
  }
}
