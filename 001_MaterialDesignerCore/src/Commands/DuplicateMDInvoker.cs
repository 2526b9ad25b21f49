namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class DuplicateMDInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "DuplicateMD";
		
		public DuplicateMDInvoker() { }
		
		public static Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference> InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container,
string Name,
bool CanDestroySourceData,
object AllSystemProperties)
		{
			DuplicateMDInvoker helper = new  DuplicateMDInvoker();
			
			helper.SetContainer(Container);
helper.SetName(Name);
helper.SetCanDestroySourceData(CanDestroySourceData);
helper.SetAllSystemProperties(AllSystemProperties);
			Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference> out0 = new Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference>();
			helper.SetCreatedContainer(out0);
			
			context.InvokeAsync(DuplicateMDInvoker.Name, helper._args);
			
			return out0;
		}
		
		public static global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container,
string Name,
bool CanDestroySourceData,
object AllSystemProperties)
		{
			DuplicateMDInvoker helper = new  DuplicateMDInvoker();
			
			helper.SetContainer(Container);
helper.SetName(Name);
helper.SetCanDestroySourceData(CanDestroySourceData);
helper.SetAllSystemProperties(AllSystemProperties);
			Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference> out0 = new Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference>();
			helper.SetCreatedContainer(out0);
			
			context.InvokeAsync(DuplicateMDInvoker.Name, helper._args).Wait();
			
			return out0.Get();
		}
		
		public static DuplicateMDInvoker Create()
		{
			return new DuplicateMDInvoker();
		}
		
		public DuplicateMDInvoker SetContainer(global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference Container)
		{
				_args["Container"] = Container;

			return this;
		}
public DuplicateMDInvoker SetName(string Name)
		{
				_args["Name"] = Name;

			return this;
		}
public DuplicateMDInvoker SetCanDestroySourceData(bool CanDestroySourceData)
		{
				_args["CanDestroySourceData"] = CanDestroySourceData;

			return this;
		}
public DuplicateMDInvoker SetAllSystemProperties(object AllSystemProperties)
		{
				_args["AllSystemProperties"] = AllSystemProperties;

			return this;
		}
public DuplicateMDInvoker SetCreatedContainer(Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.ProjectSystem.DataContainerReference> CreatedContainer)
		{
				_args["CreatedContainer"] = CreatedContainer;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(DuplicateMDInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(DuplicateMDInvoker.Name, this._args);
		}
	}
}
