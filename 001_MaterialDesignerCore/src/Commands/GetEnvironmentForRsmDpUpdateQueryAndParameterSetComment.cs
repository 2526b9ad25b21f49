using System;
using System.Collections.Generic;
using System.Linq;

using Melviren.MaterialDesigner.Wrapper;
using Melmedex.Core.Commands;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    /// The query name differs from the class name;
    /// GetEnvironmentVariablesForRsmDpUpdateInvoker.Name uses the same string, so both must change
    /// together.
    /// </summary>
    [Query(Name ="GetEnvironmentVariablesForRsmDpUpdate", Namespace = "MaterialDesigner")]
    public class GetEnvironmentForRsmDpUpdateQuery : IQuery
    {
        /// <summary>
        /// The Material Designer Container data reference
        /// </summary>

        [Parameter]
        public Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container { get; set; }

        /// <summary>
        /// A list of the environment variables names to include
        /// </summary>

        [Parameter(IsReturnValue = true, IsOptional = true)]
        public Output<System.Collections.ObjectModel.ReadOnlyCollection<string>> Environment { get; set; }

        /// <summary>
        /// Execute the query
        /// </summary>
        /// <param name="context">Execution context</param>

        public void Execute(IQueryContext context)
        {
            // The result is always this one name, whatever Container is given.
            var environmentVarNames = new List<string>() { "WBDEBUG" };
            Environment.Set(new System.Collections.ObjectModel.ReadOnlyCollection<string>(environmentVarNames.AsReadOnly()));
        }
    } // End GetEnvironmentForRsmDpUpdateQuery

    /// <summary>
    /// ParameterSetComment Command: Propagates a geometry editor parameter comment change through the Addin and to the Project Schematic
    /// </summary>
    [Command(Name = "ParameterSetComment", Namespace = "MaterialDesigner")]
    public class ParameterSetComment : ICommand
    {
        /// <summary>
        /// Material Designer Data Reference
        /// </summary>
        [Parameter]
        public Melmedex.Core.DataModel.DataReference MaterialDesignerDataRef;

        /// <summary>
        /// Name of the Parameter
        /// </summary>
        [Parameter]
        public string ParameterName;

        /// <summary>
        /// Comment of Parameter
        /// </summary>
        [Parameter]
        public string Comment;

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="context"></param>
        public void Execute(IFullContext context)
        {
            try
            {

                var parameters = Melmedex.ParameterManager.Queries.GetAllParametersForContainerQuery.InvokeAndWait(MaterialDesignerDataRef.Container);

                // Parameters are matched on their "DisplayText" property, and each one costs a
                // synchronous property query.
                var propertyParameterList = (from parameter in parameters
                                             where Melmedex.Core.Commands.Standard.GetEntityPropertyQuery.InvokeAndWait(parameter, "DisplayText") as string == ParameterName
                                             select parameter).ToList();

                // Zero or several parameters sharing this display text leave the comment
                // unapplied, because it can't be tied to one parameter.
                if (propertyParameterList.Count() != 1)
                {
                    return;
                }
                var parameterDataRef = propertyParameterList[0];
                // The lock is on the container owning the parameter and covers only the property
                // write.
                using (context.ContainerWriteLock(parameterDataRef.Container))
                {
                    // The comment is stored as the parameter's "Description" property.
                    context.Project.SetProperty(parameterDataRef, "Description", Comment);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    } // End ParameterSetComment
}
