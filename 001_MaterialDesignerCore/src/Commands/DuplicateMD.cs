using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using Melmedex.Common.Interop.DSApplication;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.ParameterManager.Commands;
using Melmedex.Utilities;
using Melmedex.MaterialDesigner.Connector;
using StaticHelpers = Melmedex.Addins.Infrastructure.StaticHelpers;

namespace Melmedex.MaterialDesigner.Core.Commands
{
	/// <remarks>
	/// Do not specify parameters that cannot be serialized. They will not be serialized and will be ignored.
	/// </remarks>
	[DataContainerMethodForJournalingAttribute("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Duplicate")]
	[Command("DuplicateMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Internal)]
	public class DuplicateMD : ICommand
	{
		#region Parameters
		/// <summary>
		/// The source container for the material designer data
		/// </summary>
		[Parameter]
		public DataContainerReference Container;
		[Parameter]
		public string Name;
		/// <summary>
		/// Destroy source data
		/// </summary>
		[Parameter(Default = false)]
		public bool CanDestroySourceData;
		/// <summary>
		/// All system properties
		/// </summary>
		[Parameter]
		public SystemPropertyDictionary AllSystemProperties;
		/// <summary>
		/// The new (target) container for the material designer data
		/// </summary>
		[Parameter(IsReturnValue = true)]
		public Output<DataContainerReference> CreatedContainer;
		#endregion

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public bool _IsArgListProcessed_;

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		private List<string> _argumentsList_;

		/// <summary>
		/// Implements the command on project save
		/// </summary>
		/// <param name="context">An object to access other nodes in the model.</param>
		public void Execute(IFullContext context)
		{
			var sourceMaterialDesignerDataObjectRef = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");
			Addin.throwExceptionIfGeometryAppBusy(context, sourceMaterialDesignerDataObjectRef);
			//Create new container
			Output<DataContainerReference> result = new Output<DataContainerReference>();
			CreateMDInvoker.InvokeAndWait(context, Name, null, AllSystemProperties, result);
			if (result != null)
			{
				CreatedContainer.Set(result.Get());
			}
			MaterialDesignerDataObject data = context.Project.Bind<MaterialDesignerDataObject>(sourceMaterialDesignerDataObjectRef);
			//Save model to file for Actbody, otherwise will lose modified data for replicate
			var geomFilePath = GetGeometryFile.InvokeAndWait(context, Container, null);
			var isRunning = StaticHelpers.DataModelHelper.GetProperty<bool>(context, sourceMaterialDesignerDataObjectRef, "IsRunning");
			if (isRunning)
			{
				geomFilePath = Addin.saveModel(context, sourceMaterialDesignerDataObjectRef, null, true);
			}
			StaticHelpers.DataModelHelper.GetProperty<int>(context, sourceMaterialDesignerDataObjectRef, "ObjectState");

			var dupContainerRef = result.Get();

			DataReference duppedMaterialDesignerDataObjectRef = Addin.GetDataReferenceFromContainer(context, dupContainerRef, "MaterialDesigner");
			var geomPath = DuplicateFileReference(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef, geomFilePath);
			DuplicatePluginName(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef);
			DuplicateUpstreamConnections(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef);
			var sourceCellState = GetSourceContainerCellState(context, sourceMaterialDesignerDataObjectRef);
			DuplicateParameters(context, Container, dupContainerRef);
			DuplicatePropertyData<int>(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef, "ObjectState");
			DuplicatePropertyData<bool>(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef, "AreParametersOutOfDate");

			if (context.Project.ContainsSignificantData(Container))
			{
				context.Project.SetContainsSignificantData(dupContainerRef);
			}
			DuplicateContainerCellState(context, sourceCellState, dupContainerRef);

			DuplicateFiles(context, Container);
			// If it is Copy/Paste, will we need to destroy source data
			if (CanDestroySourceData)
			{
				DuplicatePropertyData<string>(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef, "PlugInName");
				StaticHelpers.DataModelHelper.SetProperty<object>(context, sourceMaterialDesignerDataObjectRef, "GeomFileReference", null);
				if (data.IsRunning)
				{
					data.GeometryEditor.Duplicate(context, sourceMaterialDesignerDataObjectRef, duppedMaterialDesignerDataObjectRef, geomPath);
				}
			}
		}

		private void DuplicateFiles(IFullContext context, DataContainerReference sourceContainerRef)
		{
			string dpPath = context.Project.FileManager.GetActiveDesignPointDirectoryPath();
			string oldSystemName = Addin.GetUniqueSystemDirectoryForContainer(context, sourceContainerRef);
			string newSystemName = Melmedex.Utilities.ListOperations.First<string>(AllSystemProperties["UniqueSystemDirectoryName"]);

			string oldMDPath = Path.Combine(dpPath, oldSystemName, "MD");

			if (Directory.Exists(oldMDPath))
			{
				var filePaths = System.IO.Directory.GetFiles(oldMDPath, "*", System.IO.SearchOption.AllDirectories);
				foreach (string filePath in filePaths)
                {
                    // Do not process a geometry file with extension "scdoc" for any DM.
                    if(Addin.IsGeometryFileSCDOC(filePath))
                    {
                        continue;
                    }
                    string fileName = new FileInfo(filePath).Name;
                    string subDir = new FileInfo(filePath).DirectoryName;
                    if (subDir.StartsWith(oldMDPath))
                    {
                        subDir = subDir.Substring(oldMDPath.Length);
                        if (subDir.StartsWith(Path.DirectorySeparatorChar.ToString()))
                        {
                            subDir = subDir.Substring(1);
                        }
                        if (subDir.StartsWith(oldSystemName + ".scdoc.MelmedexModeling"))
                        {
                            subDir = newSystemName + subDir.Substring(oldSystemName.Length);
                        }
                        var newDir = Path.Combine(dpPath, newSystemName, "MD", subDir);
                        if (!Directory.Exists(newDir))
                        {
                            Directory.CreateDirectory(newDir);
                        }
                        if (fileName == oldSystemName + "_const_material.h5")
                        {
                            fileName = newSystemName + "_const_material.h5";
                        }
                        if (fileName == oldSystemName + "_var_material.h5")
                        {
                            fileName = newSystemName + "_var_material.h5";
                        }
                        File.Copy(filePath, Path.Combine(newDir, fileName));
                    }
                }
			}
		}

		private string DuplicateFileReference(IFullContext context, DataReference sourceMaterialDesignerDataObjectRef, DataReference duplicateMaterialDesignerDataObjectRef, string sourceFilePath)
		{
			StaticHelpers.DataModelHelper.GetProperty<DataReference>(context, sourceMaterialDesignerDataObjectRef, "GeomFileReference");
			var targetFilePath = string.Empty;
			if (!string.IsNullOrEmpty(sourceFilePath))
			{
				DataReference duplicateGeometryDataReference = null;
				string sourcePath = sourceFilePath;

				//If the original file is the MD file, need to duplicate that file first, and refer the new file
				if (Addin.IsMDAddinFile(context, sourceFilePath))
				{
					var systemName = Melmedex.Utilities.ListOperations.First<string>(AllSystemProperties["UniqueSystemDirectoryName"]);
					targetFilePath = Addin.ResolveTargetFilePathForDuplicateMaterialDesigner(context, duplicateMaterialDesignerDataObjectRef.Container, systemName, sourceFilePath);
					if(targetFilePath != sourceFilePath)
					{
						if (File.Exists(targetFilePath))
							context.Project.FileManager.MoveFileToBackup(targetFilePath);
						//If it is Copy/Paste, do not copy it, just move it.
						if (File.Exists(sourceFilePath))
						{
							if (CanDestroySourceData)
							{
								context.Project.FileManager.BackupFile(sourceFilePath);
								File.Move(sourceFilePath, targetFilePath);
							}
							else
							{
								File.Copy(sourceFilePath, targetFilePath, true);
							}
						}
					}
					sourcePath = targetFilePath;
				}

				//Register the new file for the new MaterialDesignerDataObject
				duplicateGeometryDataReference = Addin.RegisterGeometryFile(context, duplicateMaterialDesignerDataObjectRef.Container, sourcePath);
				Addin.UpdateMaterialDesignerDataObjectProperties(context, duplicateMaterialDesignerDataObjectRef.Container, sourcePath, duplicateGeometryDataReference);
			}
            return targetFilePath;
        }

		private void DuplicatePluginName(IFullContext context, DataReference sourceMaterialDesignerDataObjectRef, DataReference duplicateMaterialDesignerDataObjectRef)
		{
			string sourcePluginName = StaticHelpers.DataModelHelper.GetProperty<string>(context, sourceMaterialDesignerDataObjectRef, "PlugInName");
			if (sourcePluginName.Length > 0)
			{
				var isMD = sourcePluginName.StartsWith("MaterialDesigner");
				var isSC = (sourcePluginName.StartsWith("SpaceClaim") && Addin.IsSCInAddinMode(context, sourceMaterialDesignerDataObjectRef.Container));
				if (!isMD && !isSC)
					StaticHelpers.DataModelHelper.SetProperty(context, duplicateMaterialDesignerDataObjectRef, "PlugInName", sourcePluginName);

			}
		}

		private static void DuplicatePropertyData<T>(IFullContext context, DataReference sourceMaterialDesignerDataObjectRef, DataReference duplicateMaterialDesignerDataObjectRef, string propertyName)
		{
			T sourceValue = StaticHelpers.DataModelHelper.GetProperty<T>(context, sourceMaterialDesignerDataObjectRef, propertyName);
			StaticHelpers.DataModelHelper.SetProperty(context, duplicateMaterialDesignerDataObjectRef, propertyName, sourceValue);
		}

		private void DuplicateUpstreamConnections(IFullContext context, DataReference sourceMaterialDesignerDataObjectRef, DataReference duplicateMaterialDesignerDataObjectRef)
		{
			Dictionary<DataReference, Guid> UpstreamConnections = StaticHelpers.DataModelHelper.GetProperty<Dictionary<DataReference, Guid>>(context, sourceMaterialDesignerDataObjectRef, "UpstreamConnections");
			if (UpstreamConnections != null && UpstreamConnections.Count != 0)
			{
				Dictionary<DataReference, Guid> NewConnectedData = new Dictionary<DataReference, Guid>();
				foreach (var connection in UpstreamConnections)
				{
					var key = connection.Key;
					string dataType = string.Empty;
					if (key.Type == "EngineeringData")
					{
						dataType = "material";
					}

					ArgumentDictionary arguments = new ArgumentDictionary();
					arguments.Add("Entity", key);
					arguments.Add("DataType", dataType);
					var output = new Output<Guid>();
					arguments.Add("ConnectionKey", output);
					context.InvokeMethodAndWait(key, "AcquireDataConnection", arguments);
					NewConnectedData.Add(key, output.Get());
				}
				StaticHelpers.DataModelHelper.SetProperty(context, duplicateMaterialDesignerDataObjectRef, "UpstreamConnections", NewConnectedData);
			}
		}

		private void DuplicateParameters(IFullContext context, DataContainerReference sourceContainerRef, DataContainerReference duplicateContainerRef)
		{
			DataObjectContainer sourceContainer = context.Project.GetContainerObject(sourceContainerRef, "MaterialDesignerMagicKey") as DataObjectContainer;
			DataObjectContainer duplicateContainer = context.Project.GetContainerObject(duplicateContainerRef, "MaterialDesignerMagicKey") as DataObjectContainer;
			var duplicator = new StandardDataObjectReplicator(sourceContainer, duplicateContainer, context.Project);
			var typesToDuplicate = new List<string>();
			using (context.ContainerReadLock(this.Container))
			{
				foreach (DataObject dataObject in sourceContainer.GetAllDataObjects())
				{
					if (dataObject.TypeString.StartsWith("ParameterAdapter")) typesToDuplicate.Add(dataObject.TypeString);
				}
			}
			using (context.ContainerReadLock(sourceContainerRef))
			{
				using (context.ContainerWriteLock(duplicateContainerRef))
				{
					duplicator.Replicate(typesToDuplicate);
				}
			}
			DuplicateParametersForContainerCommand.InvokeAndWait(context, Container, duplicateContainerRef);
		}


		private State GetSourceContainerCellState(IFullContext context, DataReference sourceMaterialDesignerDataObjectRef)
		{
			State cellState = State.Unfulfilled;
			try
			{
				ReadOnlyCollection<DataReference> mdInfo = GetComponentsForContainerQuery.InvokeAndWait(context, Container, false);
				ComponentState mdState = GetComponentStateQuery.InvokeAndWait(context, Melmedex.Utilities.ListOperations.First<DataReference>(mdInfo));
				cellState = mdState.State;
			}
			catch (Exception)
			{
				var intObjectState = StaticHelpers.DataModelHelper.GetProperty<int>(context, sourceMaterialDesignerDataObjectRef, "ObjectState");
				cellState = Addin.ConvertIntObjectState2EnumState(intObjectState);
			}
			return cellState;
		}

		private void DuplicateContainerCellState(IFullContext context, State sourceCellState, DataContainerReference duplicateContainerRef)
		{
			DataObjectContainer duplicateContainer = context.Project.GetContainerObject(duplicateContainerRef, "MaterialDesignerMagicKey") as DataObjectContainer;
			using (context.ContainerReadLock(duplicateContainerRef))
			{
				if (sourceCellState != State.Unfulfilled && sourceCellState != State.UpToDate)
				{
					duplicateContainer.SignalRefreshed();
				}
				if (sourceCellState == State.NotSet)
				{
					duplicateContainer.SignalOutputsGenerated();
				}
			}
		}

		#region Generated invocation helpers
		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static Output<DataContainerReference> InvokeAsync(IProtectedContext context, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			context.InvokeAsync(command);
			return command.CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DataContainerReference InvokeAndWait(IProtectedContext context, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			InvokeConfiguration configuration = new InvokeConfiguration();
			configuration.WillBeWaitedFor = true;
			context.InvokeAsync(configuration, command).Wait();
			return command.CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static Output<DataContainerReference> InvokeAsync(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			context.InvokeAsync(progressMonitor, command);
			return command.CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DataContainerReference InvokeAndWait(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			InvokeConfiguration configuration = new InvokeConfiguration();
			configuration.WillBeWaitedFor = true;
			configuration.ProgressMonitor = progressMonitor;
			context.InvokeAsync(configuration, command).Wait();
			return command.CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static Output<DataContainerReference> InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			context.InvokeAsync(invokeConfiguration, command);
			return command.CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DataContainerReference InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			invokeConfiguration = invokeConfiguration.Clone();
			invokeConfiguration.WillBeWaitedFor = true;
			context.InvokeAsync(invokeConfiguration, command).Wait();
			return command.CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static Output<DataContainerReference> InvokeAsync(DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			CurrentContext.AsCommandContext.InvokeAsync(command);
			return command.CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DataContainerReference InvokeAndWait(DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			InvokeConfiguration configuration = new InvokeConfiguration();
			configuration.WillBeWaitedFor = true;
			CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
			return command.CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static Output<DataContainerReference> InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
			return command.CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DataContainerReference InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = Create(Container, Name, CanDestroySourceData, AllSystemProperties);
			invokeConfiguration = invokeConfiguration.Clone();
			invokeConfiguration.WillBeWaitedFor = true;
			CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
			return command.CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DuplicateMD Create()
		{
			return new DuplicateMD();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static DuplicateMD Create(DataContainerReference Container, string Name, bool CanDestroySourceData, SystemPropertyDictionary AllSystemProperties)
		{
			DuplicateMD command = new DuplicateMD();
			command.SetContainer(Container);
			command.SetName(Name);
			command.SetCanDestroySourceData(CanDestroySourceData);
			command.SetAllSystemProperties(AllSystemProperties);
			command.SetCreatedContainer(new Output<DataContainerReference>());
			return command;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DuplicateMD SetContainer(DataContainerReference new_Container)
		{
			Container = new_Container;
			_arguments_.Add("Container");
			return this;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DuplicateMD SetName(string new_Name)
		{
			Name = new_Name;
			_arguments_.Add("Name");
			return this;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DuplicateMD SetCanDestroySourceData(bool new_CanDestroySourceData)
		{
			CanDestroySourceData = new_CanDestroySourceData;
			_arguments_.Add("CanDestroySourceData");
			return this;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DuplicateMD SetAllSystemProperties(SystemPropertyDictionary new_AllSystemProperties)
		{
			AllSystemProperties = new_AllSystemProperties;
			_arguments_.Add("AllSystemProperties");
			return this;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DuplicateMD SetCreatedContainer(Output<DataContainerReference> new_CreatedContainer)
		{
			CreatedContainer = new_CreatedContainer;
			_arguments_.Add("CreatedContainer");
			return this;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DataContainerReference InvokeAndWait(IProtectedContext context)
		{
			if (CreatedContainer == null)
			{
				SetCreatedContainer(new Output<DataContainerReference>());
			}
			context.InvokeAsync(this).Wait();
			return CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public Output<DataContainerReference> InvokeAsync(IProtectedContext context)
		{
			if (CreatedContainer == null)
			{
				SetCreatedContainer(new Output<DataContainerReference>());
			}
			context.InvokeAsync(this);
			return CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public DataContainerReference InvokeAndWait(IProgressMonitor progressMonitor, IProtectedContext context)
		{
			if (CreatedContainer == null)
			{
				SetCreatedContainer(new Output<DataContainerReference>());
			}
			context.InvokeAsync(progressMonitor, this).Wait();
			return CreatedContainer.Get();
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public Output<DataContainerReference> InvokeAsync(IProgressMonitor progressMonitor, IProtectedContext context)
		{
			if (CreatedContainer == null)
			{
				SetCreatedContainer(new Output<DataContainerReference>());
			}
			context.InvokeAsync(progressMonitor, this);
			return CreatedContainer;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public IEnumerable<string> _SpecifiedArguments_
		{
			get { return _argumentsList_; }
			set { _argumentsList_ = new List<string>(value); }
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
		public static string _GetDocumentation_(string paramName)
		{
			if (paramName.Length == 0)
			{
				return "<summary>\r\n \r\n </summary>";
			}
			if (paramName == "Container")
			{
				return "The source container for the material designer data";
			}
			if (paramName == "Name")
			{
				return "";
			}
			if (paramName == "CanDestroySourceData")
			{
				return "Destroy source data";
			}
			if (paramName == "AllSystemProperties")
			{
				return "All system properties";
			}
			if (paramName == "CreatedContainer")
			{
				return "The new (target) container for the material designer data";
			}
			return null;
		}

		[GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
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
		#endregion
	}
}
