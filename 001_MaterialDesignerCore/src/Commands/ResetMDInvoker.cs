namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class ResetMDInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "ResetMD";
		
		public ResetMDInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
			ResetMDInvoker helper = new  ResetMDInvoker();
			
			helper.SetContainer(Container);
			
			return context.InvokeAsync(ResetMDInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
			ResetMDInvoker helper = new  ResetMDInvoker();
			
			helper.SetContainer(Container);
			
			context.InvokeAsync(ResetMDInvoker.Name, helper._args).Wait();
		}
		
		public static ResetMDInvoker Create()
		{
			return new ResetMDInvoker();
		}
		
		public ResetMDInvoker SetContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
				_args["Container"] = Container;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(ResetMDInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(ResetMDInvoker.Name, this._args);
		}
	}
}
