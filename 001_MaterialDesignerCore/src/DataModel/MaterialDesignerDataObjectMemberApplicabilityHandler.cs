using System;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
  /// <summary>
  /// Class for IMemberApplicabilityHandlers.
  /// Handlers are used to determine the applicability of an enum value depending on the state of other members in an object or property.
  /// </summary>
  public class MaterialDesignerDataObjectMemberApplicabilityHandler
  {
    /// <summary>
    /// Returns the member names applicable for the data. "GeometryFilePath" is the only name ever
    /// added, so the result is empty unless that key holds a non-empty string.
    /// </summary>
    public static string[] GetApplicableMembers(Melmedex.Core.DataSpecs.TypeSpec typeSpec, object obj, System.Collections.Generic.Dictionary<string, object> data, Melmedex.Core.Commands.IQueryContext context)
    {
      var list = new System.Collections.Generic.List<string>();
      var dataRef = obj as Melmedex.Core.DataModel.DataReference;
      var mdDataObj = ((Melmedex.Core.IExecutionContext)context).Project.Bind<MaterialDesignerDataObject>(dataRef);

      if (data.ContainsKey("PlugInName"))
      {
        var pluginName = (string)data["PlugInName"];
        // A null "PlugInName" value throws here, because Length is read without a null check.
        if (pluginName.Length > 0)
        {
          if (pluginName.StartsWith("SpaceClaim"))
          {
            //Currently no options available for SpaceClaim
          }
        }
      }

      if (data.ContainsKey("GeometryFilePath"))
      {
        var GeometryFilePath = (string)data["GeometryFilePath"];
        // Null and empty paths both leave the member out.
        if (!String.IsNullOrEmpty(GeometryFilePath))
        {
          list.Add("GeometryFilePath");
          var fileSuffix = Melmedex.MaterialDesigner.Core.Addin.GetFileSuffix(GeometryFilePath);
          if (fileSuffix == "SCDOC")
          {
            //Currently no options available for SpaceClaim
          }
        }
      }
      return list.ToArray();
    }
  }
}
