namespace Melmedex.MaterialDesigner.Core.Commands{
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class StartMDInvoker
	{
		private Melmedex.Core.Commands.ArgumentDictionary _args = new Melmedex.Core.Commands.ArgumentDictionary();
		public static string Name = "StartMD";
		
		public StartMDInvoker() { }
		
		public static Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference> InvokeAsync(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.DataReference SCCallBackDataObjRef,
string Name,
string FilePath,
string PlugInName,
bool IsBatchMode,
string SpaceClaimLocation,
bool IsUseWBLanguage,
string AdditionalArguments)
		{
			StartMDInvoker helper = new  StartMDInvoker();
			
			helper.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
helper.SetName(Name);
			Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference> out0 = new Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference>();
			helper.SetSCHelperDataObjRef(out0);
helper.SetFilePath(FilePath);
helper.SetPlugInName(PlugInName);
helper.SetIsBatchMode(IsBatchMode);
helper.SetSpaceClaimLocation(SpaceClaimLocation);
helper.SetIsUseWBLanguage(IsUseWBLanguage);
helper.SetAdditionalArguments(AdditionalArguments);
			
			context.InvokeAsync(StartMDInvoker.Name, helper._args);
			
			return out0;
		}
		
		public static global::Melmedex.Core.DataModel.DataReference InvokeAndWait(
		Melmedex.Core.Commands.IProtectedContext context,
global::Melmedex.Core.DataModel.DataReference SCCallBackDataObjRef,
string Name,
string FilePath,
string PlugInName,
bool IsBatchMode,
string SpaceClaimLocation,
bool IsUseWBLanguage,
string AdditionalArguments)
		{
			StartMDInvoker helper = new  StartMDInvoker();
			
			helper.SetSCCallBackDataObjRef(SCCallBackDataObjRef);
helper.SetName(Name);
			Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference> out0 = new Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference>();
			helper.SetSCHelperDataObjRef(out0);
helper.SetFilePath(FilePath);
helper.SetPlugInName(PlugInName);
helper.SetIsBatchMode(IsBatchMode);
helper.SetSpaceClaimLocation(SpaceClaimLocation);
helper.SetIsUseWBLanguage(IsUseWBLanguage);
helper.SetAdditionalArguments(AdditionalArguments);
			
			context.InvokeAsync(StartMDInvoker.Name, helper._args).Wait();
			
			return out0.Get();
		}
		
		public static StartMDInvoker Create()
		{
			return new StartMDInvoker();
		}
		
		public StartMDInvoker SetSCCallBackDataObjRef(global::Melmedex.Core.DataModel.DataReference SCCallBackDataObjRef)
		{
				_args["SCCallBackDataObjRef"] = SCCallBackDataObjRef;

			return this;
		}
public StartMDInvoker SetName(string Name)
		{
				_args["Name"] = Name;

			return this;
		}
public StartMDInvoker SetSCHelperDataObjRef(Melmedex.Core.Commands.Output<global::Melmedex.Core.DataModel.DataReference> SCHelperDataObjRef)
		{
				_args["SCHelperDataObjRef"] = SCHelperDataObjRef;

			return this;
		}
public StartMDInvoker SetFilePath(string FilePath)
		{
				_args["FilePath"] = FilePath;

			return this;
		}
public StartMDInvoker SetPlugInName(string PlugInName)
		{
				_args["PlugInName"] = PlugInName;

			return this;
		}
public StartMDInvoker SetIsBatchMode(bool IsBatchMode)
		{
				_args["IsBatchMode"] = IsBatchMode;

			return this;
		}
public StartMDInvoker SetSpaceClaimLocation(string SpaceClaimLocation)
		{
				_args["SpaceClaimLocation"] = SpaceClaimLocation;

			return this;
		}
public StartMDInvoker SetIsUseWBLanguage(bool IsUseWBLanguage)
		{
				_args["IsUseWBLanguage"] = IsUseWBLanguage;

			return this;
		}
public StartMDInvoker SetAdditionalArguments(string AdditionalArguments)
		{
				_args["AdditionalArguments"] = AdditionalArguments;

			return this;
		}
		
		public void InvokeAndWait(Melmedex.Core.Commands.IProtectedContext context)
		{
			context.InvokeAsync(StartMDInvoker.Name, this._args).Wait();
		}
		
		public Melmedex.Core.Commands.CommandAsyncResult InvokeAsync(Melmedex.Core.Commands.IProtectedContext context)
		{
			return context.InvokeAsync(StartMDInvoker.Name, this._args);
		}
	}
}
