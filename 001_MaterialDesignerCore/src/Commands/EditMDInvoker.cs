namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class EditMDInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "EditMD";
		
		public EditMDInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
bool Interactive,
string StartupArguments)
		{
			EditMDInvoker helper = new  EditMDInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetInteractive(Interactive);
helper.SetStartupArguments(StartupArguments);
			
			return context.InvokeAsync(EditMDInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
bool Interactive,
string StartupArguments)
		{
			EditMDInvoker helper = new  EditMDInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetInteractive(Interactive);
helper.SetStartupArguments(StartupArguments);
			
			context.InvokeAsync(EditMDInvoker.Name, helper._args).Wait();
		}
		
		public static EditMDInvoker Create()
		{
			return new EditMDInvoker();
		}
		
		public EditMDInvoker SetMaterialDesignerContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
		{
				_args["MaterialDesignerContainer"] = MaterialDesignerContainer;

			return this;
		}
public EditMDInvoker SetInteractive(bool Interactive)
		{
				_args["Interactive"] = Interactive;

			return this;
		}
public EditMDInvoker SetStartupArguments(string StartupArguments)
		{
				_args["StartupArguments"] = StartupArguments;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(EditMDInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(EditMDInvoker.Name, this._args);
		}
	}
}
