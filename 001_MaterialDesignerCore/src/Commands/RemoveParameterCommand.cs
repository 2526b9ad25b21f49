using Melmedex.ComponentSystem.ComponentCore;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using System;
using System.Collections.Generic;
using Melmedex.ParameterManager.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.ParameterManager.Commands;
using Melmedex.MaterialDesigner.Core.Queries;
using Melmedex.Core.DataModel.Schema;
using Melmedex.ParameterManager.Queries;
using System.Threading;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    [Melmedex.Core.DataModel.DataEntityMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "MaterialDesigner", "RemoveParameter")]
    [Melmedex.Core.Commands.Command("RemoveParameter", Exposure = Melmedex.Core.DataSpecs.ExposureLevel.Journal, Namespace = "MaterialDesigner")]
    public class RemoveParameterCommand : Melmedex.Core.Commands.ICommand, Melmedex.Core.Commands.ICommandBase
    {
        [Melmedex.Core.Commands.Parameter()]
        public Melmedex.Core.DataModel.DataReference mdDataObjRef;
        [Melmedex.Core.Commands.Parameter()]
        public string Name;

        #region ICommand Members

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public bool _IsArgListProcessed_;

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _argumentsList_;

        public void Execute(Melmedex.Core.Commands.IFullContext context)
        {

                Dictionary<string, DataReference> queryresult = MaterialDesignerParameterQueryInvoker.InvokeAndWait(context,mdDataObjRef.Container,Name);

                if (queryresult.Count == 0)
                {
                    return;
                }

                InternalExecute(context, mdDataObjRef, queryresult[Name]);

            
        }

        public static void InternalExecute(Melmedex.Core.Commands.IFullContext context, DataReference mdDataObjectReference, DataReference ParameterAdapterReference)
        {

            DataObjectContainer dataObjectContainer = context.Project.GetContainerObject(mdDataObjectReference.Container, "MaterialDesignerMagicKey") as DataObjectContainer;


            System.Threading.Thread.Sleep(100);

            DynamicDataObject dataObj = null;

            try
            {
                using (context.ContainerReadLock(mdDataObjectReference.Container))
                {
                    dataObj = dataObjectContainer.GetDataObject(ParameterAdapterReference.DataIdentifier.GetTypeNamePair()) as DynamicDataObject;
                }
            }
            catch (Exception)
            {
            }

            if (dataObj == null)
            {
                return;
            }


            DataReferenceSet parameters = ParameterManager.Queries.GetParametersForEntityPropertyQuery.InvokeAndWait(context, ParameterAdapterReference, "Value");

            foreach (DataReference parameterReference in parameters)
            {

                DisassociateParameterCommand.InvokeAndWait(context, parameterReference, ParameterAdapterReference, "Value");

                try
                {
                    DeleteParameterCommand.InvokeAndWait(context, parameterReference);

                    using (context.ContainerWriteLock(mdDataObjectReference.Container))
                    {
                        dataObjectContainer.DeleteDataObject(dataObj);
                    }

                    System.Threading.Thread.Sleep(100);
                }
                catch
                {

                }

            }





        }


        #endregion

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            return context.InvokeAsync(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            context.InvokeAsync(configuration, command).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            return context.InvokeAsync(progressMonitor, command);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            configuration.ProgressMonitor = progressMonitor;
            context.InvokeAsync(configuration, command).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            return context.InvokeAsync(invokeConfiguration, command);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context, Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            Melmedex.Core.Commands.InvokeConfiguration configuration = invokeConfiguration.Clone();
            configuration.WillBeWaitedFor = true;
            context.InvokeAsync(configuration, command).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            return Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            Melmedex.Core.Commands.InvokeConfiguration configuration = new Melmedex.Core.Commands.InvokeConfiguration();
            configuration.WillBeWaitedFor = true;
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            return Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static void InvokeAndWait(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = Create(mdDataObjRef, Name);
            Melmedex.Core.Commands.InvokeConfiguration configuration = invokeConfiguration.Clone();
            configuration.WillBeWaitedFor = true;
            Melmedex.Core.Commands.CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static RemoveParameterCommand Create()
        {
            return new RemoveParameterCommand();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static RemoveParameterCommand Create(Melmedex.Core.DataModel.DataReference mdDataObjRef, string Name)
        {
            RemoveParameterCommand command = new RemoveParameterCommand();
            command.SetmdDataObjRef(mdDataObjRef);
            command.SetName(Name);
            return command;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public RemoveParameterCommand SetmdDataObjRef(Melmedex.Core.DataModel.DataReference new_mdDataObjRef)
        {
            mdDataObjRef = new_mdDataObjRef;
            _arguments_.Add("mdDataObjRef");
            return this;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public RemoveParameterCommand SetName(string new_Name)
        {
            Name = new_Name;
            _arguments_.Add("Name");
            return this;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(this).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(this);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public void InvokeAndWait(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.Commands.IProtectedContext context)
        {
            context.InvokeAsync(progressMonitor, this).Wait();
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.ProgressMonitoring.IProgressMonitor progressMonitor, Melmedex.Core.Commands.IProtectedContext context)
        {
            return context.InvokeAsync(progressMonitor, this);
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public IEnumerable<string> _SpecifiedArguments_
        {
            get { return _argumentsList_; }
            set { _argumentsList_ = new List<string>(value); }
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public static string _GetDocumentation_(string paramName)
        {
            if (paramName.Length == 0)
            {
                return "<summary>\r\n Remove a parameter promoted by the Material Designer Addin\r\n </summary>";
            }
            if (paramName == "mdDataObjRef")
            {
                return "Remove a parameter";
            }
            if (paramName == "Name")
            {
                return "The name of the parameter\r\n Optional. If not provided, the parameter ParameterAdapterReference should be provided.";
            }
            return null;
        }

        [System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        private List<string> _arguments_
        {
            get
            {
                if (_argumentsList_ == null)
                {
                    _argumentsList_ = new List<string>();
                }
                return _argumentsList_;
            }
        }
    }
}
