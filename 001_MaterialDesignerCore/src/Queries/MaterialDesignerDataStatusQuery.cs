using Melmedex.ProjectSchematic;

namespace Melmedex.MaterialDesigner.Core.Queries
{
    using Melmedex.MaterialDesigner.Core.DataModel;
    using Melmedex.Core.Commands;
    using Melmedex.Core.DataModel;
    using Melmedex.Core.DataModel.DataObjects;
    using Melmedex.Core.DataModel.DataTypes;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.ProgressMonitoring;
    using Melmedex.ProjectSchematic.Queries;
    using Melmedex.Utilities;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using SchematicState = Melmedex.ProjectSchematic.State;

    [Query("MaterialDesignerDataStatusQuery")]
    public class MaterialDesignerDataStatusQuery : IQuery
    {
        [Parameter]
        public DataContainerReference Container;

        [Parameter(IsReturnValue=true, IsOptional=true)]
        public Output<ComponentState> State;

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_;

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _argumentsList_;

        public void Execute(IQueryContext context)
        {
            IDataContainer container = context.Project.GetContainerObject(this.Container, "MaterialDesignerMagicKey");
            TypeNamePair dobjName = new TypeNamePair("MaterialDesigner", "MaterialDesignerDataObject");
            DataObjectContainer dataObjectContainer = container as DataObjectContainer;
            DataObject dataObject = dataObjectContainer.GetDataObject(dobjName);
            SchematicState schematicState = SchematicState.Invalid;
            if (dataObject != null)
            {
                MaterialDesignerDataObject mdDataObject = dataObject as MaterialDesignerDataObject;
                if (mdDataObject != null)
                {
                    string geometryFilePath = "";
                    string quickHelpId = "";
                    using (context.ContainerReadLock(this.Container))
                    {
                        geometryFilePath = (string) mdDataObject.GetProperty("GeometryFilePath");
                    }
                    if (this.State != null)
                    {
                        int objectState = mdDataObject.ObjectState;
                        if (geometryFilePath == "")
                        {
                            schematicState = SchematicState.Blocked;
                            quickHelpId = "wb2qh_geomcell";

                            if (objectState == 4)
                                objectState = 5;
                        }
                        else
                        {
                            schematicState = SchematicState.Invalid;
                            quickHelpId = "wb2qh_uptodate";
                        }
                        switch (objectState)
                        {
                            case 0:
                                schematicState = SchematicState.Invalid;
                                quickHelpId = "wb2qh_uptodate";
                                break;

                            case 1:
                                schematicState = SchematicState.Valid;
                                break;

                            case 2:
                                schematicState = SchematicState.InProcess;
                                quickHelpId = "wb2qh_geomcell_ur";
                                break;

                            case 3:
                                schematicState = SchematicState.Suprressed;
                                quickHelpId = "wb2qh_geomcell_rr";
                                break;

                            case 4:
                                schematicState = SchematicState.RefreshRequired;
                                break;

                            case 5:
                                schematicState = SchematicState.Blocked;
                                quickHelpId = "wb2qh_geomcell_ar";
                                break;

                            case 6:
                                schematicState = SchematicState.WarningExists;
                                break;

                            case 7:
                                schematicState = SchematicState.ErrorExists;
                                break;

                            case 8:
                                schematicState = SchematicState.NotDefined;
                                break;
                        }
                        this.State.Set(new Melmedex.ProjectSchematic.Queries.ComponentState(schematicState, quickHelpId));
                    }
                }
            }
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<ComponentState> InvokeAsync(IQueryContext context, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            context.InvokeAsync(query);
            return output;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static ComponentState InvokeAndWait(IQueryContext context, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            InvokeConfiguration configuration = new InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            context.InvokeAsync(configuration, query).Wait();
            return output.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<ComponentState> InvokeAsync(IQueryContext context, IProgressMonitor progressMonitor, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            context.InvokeAsync(progressMonitor, query);
            return output;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static ComponentState InvokeAndWait(IQueryContext context, IProgressMonitor progressMonitor, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            InvokeConfiguration configuration = new InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            configuration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(configuration, query).Wait();
            return output.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<ComponentState> InvokeAsync(IQueryContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            context.InvokeAsync(invokeConfiguration, query);
            return output;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static ComponentState InvokeAndWait(IQueryContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            context.InvokeAsync(invokeConfiguration, query).Wait();
            return output.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<ComponentState> InvokeAsync(DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            CurrentContext.AsQueryContext.InvokeAsync(query);
            return output;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static ComponentState InvokeAndWait(DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            InvokeConfiguration configuration = new InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            CurrentContext.AsQueryContext.InvokeAsync(configuration, query).Wait();
            return output.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Output<ComponentState> InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            CurrentContext.AsQueryContext.InvokeAsync(invokeConfiguration, query);
            return output;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static ComponentState InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            Output<ComponentState> output = new Output<ComponentState>();
            query.SetState(output);
            invokeConfiguration = invokeConfiguration.Clone();
            invokeConfiguration.WillBeWaitedFor = true;
            CurrentContext.AsQueryContext.InvokeAsync(invokeConfiguration, query).Wait();
            return output.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static MaterialDesignerDataStatusQuery Create()
        {
            return new MaterialDesignerDataStatusQuery();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static MaterialDesignerDataStatusQuery Create(DataContainerReference Container)
        {
            MaterialDesignerDataStatusQuery query = new MaterialDesignerDataStatusQuery();
            query.SetContainer(Container);
            return query;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public MaterialDesignerDataStatusQuery SetContainer(DataContainerReference new_Container)
        {
            this.Container = new_Container;
            this._arguments_.Add("Container");
            return this;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public MaterialDesignerDataStatusQuery SetState(Output<ComponentState> new_State)
        {
            this.State = new_State;
            this._arguments_.Add("State");
            return this;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public ComponentState InvokeAndWait(IQueryContext context)
        {
            if (this.State == null)
            {
                this.SetState(new Output<ComponentState>());
            }
            context.InvokeAsync(this).Wait();
            return this.State.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Output<ComponentState> InvokeAsync(IQueryContext context)
        {
            if (this.State == null)
            {
                this.SetState(new Output<ComponentState>());
            }
            context.InvokeAsync(this);
            return this.State;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public ComponentState InvokeAndWait(IProgressMonitor progressMonitor, IQueryContext context)
        {
            if (this.State == null)
            {
                this.SetState(new Output<ComponentState>());
            }
            context.InvokeAsync(progressMonitor, this).Wait();
            return this.State.Get();
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Output<ComponentState> InvokeAsync(IProgressMonitor progressMonitor, IQueryContext context)
        {
            if (this.State == null)
            {
                this.SetState(new Output<ComponentState>());
            }
            context.InvokeAsync(progressMonitor, this);
            return this.State;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public IEnumerable<string> _SpecifiedArguments_
        {
            get
            {
                return this._argumentsList_;
            }
            set
            {
                this._argumentsList_ = new List<string>(value);
            }
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string _GetDocumentation_(string paramName)
        {
            if (paramName.Length == 0)
            {
                return "<summary>\r\n Queries the component state status for the Material Designer Container\r\n </summary>";
            }
            if (paramName == "Container")
            {
                return "The Material Designer Container data reference";
            }
            if (paramName == "State")
            {
                return "";
            }
            return null;
        }

        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_
        {
            get
            {
                if (this._argumentsList_ == null)
                {
                    this._argumentsList_ = new List<string>();
                }
                return this._argumentsList_;
            }
        }
    }
}
