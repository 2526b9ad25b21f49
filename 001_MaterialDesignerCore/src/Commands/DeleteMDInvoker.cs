namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class DeleteMDInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "DeleteMD";
		
		public DeleteMDInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
			DeleteMDInvoker helper = new  DeleteMDInvoker();
			
			helper.SetContainer(Container);
			
			return context.InvokeAsync(DeleteMDInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
			DeleteMDInvoker helper = new  DeleteMDInvoker();
			
			helper.SetContainer(Container);
			
			context.InvokeAsync(DeleteMDInvoker.Name, helper._args).Wait();
		}
		
		public static DeleteMDInvoker Create()
		{
			return new DeleteMDInvoker();
		}
		
		public DeleteMDInvoker SetContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
				_args["Container"] = Container;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(DeleteMDInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(DeleteMDInvoker.Name, this._args);
		}
	}
}
