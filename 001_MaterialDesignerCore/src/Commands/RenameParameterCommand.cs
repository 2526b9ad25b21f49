using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Core;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using StaticHelpers = Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Addins.Infrastructure;
using Melmedex.ParameterManager.Queries;
using Melmedex.Core.Commands.Standard;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// RenameParameter Command: Propagates a geometry editor parameter change through the Addin and to the Project Schematic
    /// </summary>
    [DataEntityMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "MaterialDesigner", "RenameParameter")]
    [Command("RenameParameter", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Informational)]
    public class RenameParameterCommand : ICommand
    {
        #region Public Parameters

        /// <summary>
        /// Material Designer Data Reference
        /// </summary>
        [Parameter]
        public DataReference MaterialDesignerDataRef;

        /// <summary>
        /// Name of the Parameter
        /// </summary>
        [Parameter]
        public string ParameterName;

        /// <summary>
        /// Value of Parameter
        /// </summary>
        [Parameter]
        public string NewName;

        #endregion //Public Parameters

        #region Public Methods

        /// <summary>
        /// Updates parameter for the MaterialDesigner DataObject reference
        /// </summary>
        /// <param name="context"></param>
        public void Execute(IFullContext context)
        {
            try
            {
                DataReferenceSet parameters =
                    ParameterManager.Queries.GetAllParametersForContainerQuery.InvokeAndWait(MaterialDesignerDataRef.Container);

                // Parameters are matched by their "DisplayText" value, not by reference. A value
                // that is not a string becomes null through "as" and so does not match a real
                // name.
                List<DataReference> matchingParameters = parameters.Where(candidate =>
                                    GetEntityPropertyQuery.InvokeAndWait(candidate, "DisplayText") as string ==
                                    ParameterName).ToList();

                // Zero matches, or several parameters sharing the old display text, leave
                // everything unchanged, adapters included, because no single target can be chosen.
                if (matchingParameters.Count != 1) //Only perform this rename if there is 1 and only 1 parameter
                    return;

                DataReference parameter = matchingParameters[0];

                DataContainerReference container = parameter.Container;
                // The lock is taken on the parameter's own container, which need not be the
                // Material Designer container.
                using (context.ContainerWriteLock(container))
                {
                    context.Project.SetProperty(parameter, "DisplayText", NewName);
                }

                IEnumerable<DataReference> parameterAdapterRefs =
                    StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(context, MaterialDesignerDataRef.Container,
                                                    "ParameterAdapter");

                // Re-query the paramer references after we have updated the reference that we are looking for
                foreach (DataReference parameterAdapterRef in parameterAdapterRefs)
                {
                    //Query the parameter name of each adapter ref and assign the new
                    // name to those that match the old one
                    String paramName = StaticHelpers.DataModelHelper.GetProperty<String>(context, parameterAdapterRef,
                                                                            "ParameterName");
                    // Adapters are compared against the old name and reached only after exactly
                    // one parameter was renamed, so they stay consistent with it.
                    if (paramName == ParameterName)
                    {
                        context.Project.SetProperty(parameterAdapterRef, "ParameterName", NewName);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion //Public Methods
    }
}
