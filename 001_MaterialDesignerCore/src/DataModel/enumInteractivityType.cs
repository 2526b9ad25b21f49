/*
 * Three interactivity modes; with no assigned values they number 0, 1 and 2 in declared order.
 */
using Melmedex.Core.Collections;
using System.CodeDom.Compiler;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
	public enum enumInteractivityType
	{
		enumInteractivityType_Default,
		enumInteractivityType_Interactive,
		enumInteractivityType_Batch
	}
}
