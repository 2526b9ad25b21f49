using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.DataModel.Metadata;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// Remove all material designer parameters that were promoted by the Material Designer Addin
    /// </summary>
    [Command("RemoveAllParameters", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Informational)]
    [DataEntityMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "MaterialDesigner", "RemoveAllParameters")]
    public class RemoveAllParametersCommand : ICommand
    {
        #region Public Parameters
        /// <summary>
        /// Remove all parameters from data object reference
        /// </summary>
        [Parameter]
        public DataReference mdDataObjRef;
        #endregion

        #region Public Methods

        /// <summary>
        /// Removes every parameter found in the container of the data object reference
        /// </summary>
        /// <param name="context"></param>
        public void Execute(IFullContext context)
        {
            // Passing null as the name asks for every parameter in the container, keyed by
            // parameter name.
            Dictionary<string, DataReference> parameters = Queries.MaterialDesignerParameterQueryInvoker.InvokeAndWait(context,
                                    mdDataObjRef.Container, null);
            foreach (KeyValuePair<string, DataReference> parameter in parameters)
            {
                // Each parameter is removed through the journaled RemoveParameter command and
                // waited for before the next one. That command returns quietly when the name is no
                // longer found.
                RemoveParameterCommand.InvokeAndWait(context, mdDataObjRef, parameter.Key);
            }
        }
        #endregion
    }
}
