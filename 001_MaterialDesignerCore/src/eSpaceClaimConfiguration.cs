/*
 * Assembly-internal enum of three configurations; None, listed last, equals 2.
 */
using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.MaterialDesigner.Core
{
	internal enum eSpaceClaimConfiguration
	{
		DirectModeler,
		Engineering,
		None
	}
}
