using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.MaterialDesigner.Core.Commands
{
	[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]	
	public static class MatML31EntityProperties
	{
		public const string TransferFile = "TransferFile";
	}
}
