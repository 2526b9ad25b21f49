namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class SendCommandInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "SendCommand";
		
		public SendCommandInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
string Command,
string Language)
		{
			SendCommandInvoker helper = new  SendCommandInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetCommand(Command);
helper.SetLanguage(Language);
			
			return context.InvokeAsync(SendCommandInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer,
string Command,
string Language)
		{
			SendCommandInvoker helper = new  SendCommandInvoker();
			
			helper.SetMaterialDesignerContainer(MaterialDesignerContainer);
helper.SetCommand(Command);
helper.SetLanguage(Language);
			
			context.InvokeAsync(SendCommandInvoker.Name, helper._args).Wait();
		}
		
		public static SendCommandInvoker Create()
		{
			return new SendCommandInvoker();
		}
		
		public SendCommandInvoker SetMaterialDesignerContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference MaterialDesignerContainer)
		{
				_args["MaterialDesignerContainer"] = MaterialDesignerContainer;

			return this;
		}
public SendCommandInvoker SetCommand(string Command)
		{
				_args["Command"] = Command;

			return this;
		}
public SendCommandInvoker SetLanguage(string Language)
		{
				_args["Language"] = Language;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(SendCommandInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(SendCommandInvoker.Name, this._args);
		}
	}
}
