using System.CodeDom.Compiler;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Commands;
using Melmedex.ProjectSchematic.Queries;

namespace Melmedex.MaterialDesigner.Core.Queries
{
    /// <summary>
    /// This class allows invoking a query command named <see cref="Name">MaterialDesignerDataStatusQuery</see>.
    /// </summary>
    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public class MaterialDesignerDataStatusQueryInvoker
    {
        // This field is used to hold the query argument values
        private ArgumentDictionary _args = new ArgumentDictionary();
        /// <summary>
        /// The name of this query command <see cref="MaterialDesignerDataStatusQueryInvoker"/>.
        /// </summary>
        public static string Name = "MaterialDesignerDataStatusQuery";

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerDataStatusQueryInvoker"/> query command asynchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>State Bool (Out)</term>
        /// <description>
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        /// <param name="context">The <see cref="IQueryContext">query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        /// <param name="Container"></param>
        /// <returns>
        /// A <see cref="Output{T}">T:Melmedex.Core.Commands.Output`1</see> object representing parameter argument 'State'. Use the <see cref="Output{T}.Get()">Get</see> method like this to get the value of the query output after it is returned:
        /// <code>var output = invoker.InvokeAsync(context).Get();</code>
        /// </returns>
        public static Output<ComponentState> InvokeAsync(IQueryContext context, DataContainerReference Container)
        {
            var invoker = new MaterialDesignerDataStatusQueryInvoker();
            invoker.SetContainer(Container);

            var State = new Output<ComponentState>();
            invoker.SetState(State);

            context.InvokeAsync(Name, invoker._args);

            return State;
        }

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerDataStatusQueryInvoker" /> query command synchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>State Bool (Out)</term>
        /// <description>
        /// </description>
        /// </item>
        /// </list>
        /// Since the command is invoked synchronously, the return value is of type <see cref="ComponentState" />.
        /// </summary>
        /// <param name="context">The <see cref="IQueryContext" /> query context</see> or <see cref="Project">project</see> which allow executing the  </param>
        /// <param name="Container"></param>
        /// <returns>
        /// A  value.
        /// </returns>
        public static ComponentState InvokeAndWait(IQueryContext context, DataContainerReference Container)
        {
            var invoker = new MaterialDesignerDataStatusQueryInvoker();
            invoker.SetContainer(Container);

            var State = new Output<ComponentState>();
            invoker.SetState(State);

            context.InvokeAsync(Name, invoker._args).Wait();

            return State.Get();
        }

        /// <summary>
        /// Creates a new instance of <see cref="MaterialDesignerDataStatusQueryInvoker"/> class.
        /// </summary>
        public static MaterialDesignerDataStatusQueryInvoker Create()
        {
            return new MaterialDesignerDataStatusQueryInvoker();
        }

        /// <summary>
        /// Sets the value of argument Container.
        /// </summary>
        /// <returns>A reference to "this", so multiple mutators can be chained.</returns>
        public MaterialDesignerDataStatusQueryInvoker SetContainer(DataContainerReference Container)
        {
            _args["Container"] = Container;
            return this;
        }

        // Not much point in creating a mutator method, since this is an output argument
        /// <summary>
        /// Sets the value of argument State.
        /// </summary>
        public MaterialDesignerDataStatusQueryInvoker SetState(object State)
        {
            _args["State"] = State;
            return this;
        }

        /// <summary>
        /// Invokes the script bound <see cref="MaterialDesignerDataStatusQueryInvoker" /> query command synchronously.
        /// <para>
        /// The arguments include:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>State Bool (Out)</term>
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
        /// Invokes the script bound <see cref="MaterialDesignerDataStatusQueryInvoker" /> query command asynchronously.
        /// </summary>
        /// <remarks>
        /// Use this method only if you plan to populate argument values through
        /// <see cref="CommandAsyncResult.SetValue{T}(string, T)"/> method as input/output
        /// arguments. In all other cases, use
        /// <see cref="InvokeAsync(Melmedex.Core.Commands.IQueryContext, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference)"/>.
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
