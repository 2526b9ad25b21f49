/*
 * Holds one string constant, MaterialDesigner, whose value equals its own name.
 */
using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.Addins.Infrastructure.DataTransfer
{
	public static class ExposedMaterialDesignerDataEntities
	{
		public const string MaterialDesigner = "MaterialDesigner";
	}
}
