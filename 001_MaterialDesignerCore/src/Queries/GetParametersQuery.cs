/*
 * Finds every "ParameterAdapter" data reference under the given container, reads each one's
 * ParameterName property, and returns a dictionary from name to reference through Output. If
 * paramName is supplied, only references whose name matches it exactly, including case, are kept.
 */
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using System.Collections.Generic;

namespace Melmedex.MaterialDesigner.Core.Queries
{
    /// <summary>
    /// Queries parameters associated with Material Designer Container
    /// </summary>
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "GetParameters")]
    [Query(
        "MaterialDesignerParameterQuery",
        Namespace = "MaterialDesigner",
        Exposure = Melmedex.Core.DataSpecs.ExposureLevel.Hidden
        )]
    public class GetParametersQuery : IQuery
    {
        /// <summary>
        /// The Material Designer Container data reference
        /// </summary>
        [Parameter()]
        public DataContainerReference QueryContainer;

        /// <summary>
        /// Optional supplied parameter name
        /// </summary>
        [Parameter(isOptional: true)]
        public string paramName;

        /// <summary>
        /// Dictionary of associated parameters
        /// </summary>
        [Parameter(isReturnValue: true)]
        public Output<Dictionary<string, DataReference>> Output;

        #region Overrides
        public void Execute(IQueryContext context)
        {
            Dictionary<string, DataReference> dictOutput = new Dictionary<string, DataReference>();
                        
            // The lookup is by type-name string, so only references of that exact type are
            // considered.
            IEnumerable<DataReference> parmDataRefs = ProjectSchematicHelper.GetDataReferencesByType(
                context,
                QueryContainer,
                "ParameterAdapter");

            // Get entity and parameter name wrapper as property of Parameter data obj
            foreach (var dataRef in parmDataRefs)
            {
                // Each reference's name is read through the query context, one property read per
                // parameter.
                string parmName = (DataModelHelper.GetProperty<string>(context, dataRef, "ParameterName"));

                bool addToOutput = false;

                // A null paramName means no filter, so every parameter found is returned. An empty
                // string is not treated as no filter and only matches an empty name.
                if (paramName == null)
                {
                    addToOutput = true;
                }
                else if (parmName == paramName)
                {
                    addToOutput = true;
                }

                if (addToOutput)
                {
                    // Add throws on a duplicate name and on a null name, so two adapters with the
                    // same ParameterName make the whole query fail.
                    dictOutput.Add(parmName, dataRef);
                }
            }

            // An empty dictionary is still set when nothing matches, so callers receive an empty
            // result rather than null.
            Output.Set(dictOutput);
        }
        #endregion Overrides
    }
}
