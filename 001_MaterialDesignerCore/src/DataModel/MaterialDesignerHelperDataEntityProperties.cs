using System;
using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
	[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]	
	public static class MaterialDesignerHelperDataEntityProperties
	{
		public const string Guid = "Guid";
	}
}
