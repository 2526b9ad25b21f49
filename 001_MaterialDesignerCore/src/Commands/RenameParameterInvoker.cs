namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class RenameParameterInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "RenameParameter";
		
		public RenameParameterInvoker() { }
		
		public static Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.DataReference MaterialDesignerDataRef,
string ParameterName,
string NewName)
		{
			RenameParameterInvoker helper = new  RenameParameterInvoker();
			
			helper.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
helper.SetParameterName(ParameterName);
helper.SetNewName(NewName);
			
			return context.InvokeAsync(RenameParameterInvoker.Name, helper._args);
		}
		
		public static void InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.DataReference MaterialDesignerDataRef,
string ParameterName,
string NewName)
		{
			RenameParameterInvoker helper = new  RenameParameterInvoker();
			
			helper.SetMaterialDesignerDataRef(MaterialDesignerDataRef);
helper.SetParameterName(ParameterName);
helper.SetNewName(NewName);
			
			context.InvokeAsync(RenameParameterInvoker.Name, helper._args).Wait();
		}
		
		public static RenameParameterInvoker Create()
		{
			return new RenameParameterInvoker();
		}
		
		public RenameParameterInvoker SetMaterialDesignerDataRef(global::Melmedex.Core.DataModel.DataReference MaterialDesignerDataRef)
		{
				_args["MaterialDesignerDataRef"] = MaterialDesignerDataRef;

			return this;
		}
public RenameParameterInvoker SetParameterName(string ParameterName)
		{
				_args["ParameterName"] = ParameterName;

			return this;
		}
public RenameParameterInvoker SetNewName(string NewName)
		{
				_args["NewName"] = NewName;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(RenameParameterInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(RenameParameterInvoker.Name, this._args);
		}
	}
}
