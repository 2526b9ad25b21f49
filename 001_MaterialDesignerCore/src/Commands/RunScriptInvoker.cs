namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class RunScriptInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "RunScript";
		
		public RunScriptInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
string ScriptFile)
		{
			RunScriptInvoker helper = new  RunScriptInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetScriptFile(ScriptFile);
			
			return context.InvokeAsync(RunScriptInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
string ScriptFile)
		{
			RunScriptInvoker helper = new  RunScriptInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetScriptFile(ScriptFile);
			
			context.InvokeAsync(RunScriptInvoker.Name, helper._args).Wait();
		}
		
		public static RunScriptInvoker Create()
		{
			return new RunScriptInvoker();
		}
		
		public RunScriptInvoker SetMaterialDesignerContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
		{
				_args["MaterialDesignerContainer"] = MaterialDesignerContainer;

			return this;
		}
public RunScriptInvoker SetScriptFile(string ScriptFile)
		{
				_args["ScriptFile"] = ScriptFile;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(RunScriptInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(RunScriptInvoker.Name, this._args);
		}
	}
}
