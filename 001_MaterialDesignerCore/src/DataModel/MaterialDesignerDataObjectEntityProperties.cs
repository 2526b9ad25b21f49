using System;
using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
	[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]	
	public static class MaterialDesignerDataObjectEntityProperties
	{
		public const string EngineeringDataTransfer = "EngineeringDataTransfer";
		public const string _geometryFileRelativePath = "_geometryFileRelativePath";
		public const string _geometryPlugInName = "_geometryPlugInName";
		public const string Guid = "Guid";
		public const string ObjectState = "ObjectState";
		public const string ObjectStateAtLastSave = "ObjectStateAtLastSave";
		public const string UpstreamConnections = "UpstreamConnections";
		public const string AreParametersOutOfDate = "AreParametersOutOfDate";
		public const string FilePathInDM = "FilePathInDM";
		public const string FilePathAfterRepair = "FilePathAfterRepair";
		public const string IsFileRepaired = "IsFileRepaired";
	}
}
