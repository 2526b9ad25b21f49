using System.CodeDom.Compiler;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Commands;

namespace Melmedex.MaterialDesigner.Core.Queries
{
    /// <summary>
    /// This class allows invoking a query command named <see cref="Name">MaterialDesignerParameterQuery</see>.
    /// </summary>
    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public class MaterialDesignerParameterQueryInvoker
    {
        // This field is used to hold the query argument values
        private ArgumentDictionary _args = new ArgumentDictionary();
        /// <summary>
        /// The name of this query command <see cref="MaterialDesignerParameterQueryInvoker"/>.
        /// </summary>
        public static string Name = "MaterialDesignerParameterQuery";

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerParameterQueryInvoker"/> query command asynchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>Output Reference (Out)</term>
        /// <description>
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="context">The <see cref="IQueryContext">query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        /// <param name="QueryContainer">A container to query. Validators can perform container specific operations, often to query properties from a container. Validators may also inspect and validate properties from the whole component system project.<br /><br />The query target can be found by using the component __query_target__ property:<br />container_to_query = thisContainer.getComponent().getProperties().getProperty("__query_target__").get().<br />'This is the DataContainer of the property to query. Use this if you need access to the DataContainer of your own component. getComponent() gets the component, getProperties() a collection of all properties who belongs to that component. getProperty(name) get an arbitrary property.</param>
        /// <param name="paramName"></param>
        /// <returns>
        /// A <see cref="Output{T}">T:Melmedex.Core.Commands.Output`1</see> object representing parameter argument 'Output'. Use the <see cref="Output{T}.Get()">Get</see> method like this to get the value of the query output after it is returned:
        /// <code>var output = invoker.InvokeAsync(context).Get();</code>
        /// </returns>
        public static Output<Dictionary<string, DataReference>> InvokeAsync(IQueryContext context, DataContainerReference QueryContainer, string paramName)
        {
            var invoker = new MaterialDesignerParameterQueryInvoker();
            invoker.SetQueryContainer(QueryContainer).SetparamName(paramName);

            var Output = new Output<Dictionary<string, DataReference>>();
            invoker.SetOutput(Output);

            context.InvokeAsync(Name, invoker._args);

            return Output;
        }

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerParameterQueryInvoker" /> query command synchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>Output Reference (Out)</term>
        /// <description>
        /// </description>
        /// </item>
        /// </list>
        /// Since the command is invoked synchronously, the return value is of type <see cref="Dictionary{TKey, TValue}" />.
        /// </summary>
        /// <param name="context">The <see cref="IQueryContext" /> query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        /// <param name="QueryContainer">A container to query. Validators can perform container specific operations, often to query properties from a container. Validators may also inspect and validate properties from the whole component system project.<br /><br />The query target can be found by using the component __query_target__ property:<br />container_to_query = thisContainer.getComponent().getProperties().getProperty("__query_target__").get().<br />'This is the DataContainer of the property to query. Use this if you need access to the DataContainer of your own component. getComponent() gets the component, getProperties() a collection of all properties who belongs to that component. getProperty(name) get an arbitrary property.</param>
        /// <param name="paramName"></param>
        /// <returns>
        /// A T:System.Collections.Generic.Dictionary`2 value.
        /// </returns>
        public static Dictionary<string, DataReference> InvokeAndWait(IQueryContext context, DataContainerReference QueryContainer, string paramName)
        {
            var invoker = new MaterialDesignerParameterQueryInvoker();
            invoker.SetQueryContainer(QueryContainer).SetparamName(paramName);

            var Output = new Output<Dictionary<string, DataReference>>();
            invoker.SetOutput(Output);

            context.InvokeAsync(Name, invoker._args).Wait();

            return Output.Get();
        }

        /// <summary>
        /// Creates a new instance of <see cref="MaterialDesignerParameterQueryInvoker"/> class.
        /// </summary>
        public static MaterialDesignerParameterQueryInvoker Create()
        {
            return new MaterialDesignerParameterQueryInvoker();
        }

        /// <summary>
        /// Sets the value of argument QueryContainer.
        /// </summary>
        /// <param name="QueryContainer">A container to query. Validators can perform container specific operations, often to query properties from a container. Validators may also inspect and validate properties from the whole component system project.<br /><br />The query target can be found by using the component __query_target__ property:<br />container_to_query = thisContainer.getComponent().getProperties().getProperty("__query_target__").get().<br />'This is the DataContainer of the property to query. Use this if you need access to the DataContainer of your own component. getComponent() gets the component, getProperties() a collection of all properties who belongs to that component. getProperty(name) get an arbitrary property.</param>
        /// <returns>A reference to "this", so multiple mutators can be chained.</returns>
        public MaterialDesignerParameterQueryInvoker SetQueryContainer(DataContainerReference QueryContainer)
        {
            _args["QueryContainer"] = QueryContainer;
            return this;
        }

        /// <summary>
        /// Sets the value of argument paramName.
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns>A reference to "this", so multiple mutators can be chained.</returns>
        public MaterialDesignerParameterQueryInvoker SetparamName(string paramName)
        {
            _args["paramName"] = paramName;
            return this;
        }

        // Not much point in creating a mutator method, since this is an output argument
        /// <summary>
        /// Sets the value of argument Output.
        /// </summary>
        public MaterialDesignerParameterQueryInvoker SetOutput(Output<Dictionary<string, DataReference>> Output)
        {
            _args["Output"] = Output;
            return this;
        }

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerParameterQueryInvoker" /> query command synchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>Output Reference (Out)</term>
        /// <description>
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="context">The <see cref="IQueryContext">query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        public void InvokeAndWait(IQueryContext context) 
        { 
            context.InvokeAsync(Name, _args).Wait();
        }

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerParameterQueryInvoker" /> query command asynchronously.
        /// </summary>
        /// <remarks>
        /// Use this method only if you plan to populate argument values through
        /// <see cref="CommandAsyncResult.SetValue{T}(string, T)"/> method as input/output
        /// arguments. In all other cases, use
        /// <see cref="InvokeAsync(Melmedex.Core.Commands.IQueryContext, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference, string)"/>.
        /// </remarks>
        /// <param name="context">The <see cref="IQueryContext">query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        /// <returns>
        /// A <see cref="CommandAsyncResult" /> object representing the asynchronous query execution that contains all query arguments.
        /// </returns>
        public CommandAsyncResult InvokeAsync(IQueryContext context)
        {
            return context.InvokeAsync(Name, _args);
        }
    }
}
