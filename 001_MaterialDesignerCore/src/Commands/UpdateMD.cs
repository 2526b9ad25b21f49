using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Melmedex.ProjectSchematic;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Addins.Infrastructure;
using Melmedex.Utilities;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Core.Queries;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.ProjectSchematic.Queries;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.MaterialDesigner.Core.Queries;

namespace Melmedex.MaterialDesigner.Core.Commands
{
  [Command("UpdateMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Public)]
  [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "UpdateMD")]
  public class UpdateMD : ICommand, ICommandBase
  {
    [Parameter]
    public DataContainerReference Container;

    [Parameter(IsOptional = true)]
    public System.Collections.ObjectModel.ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers = null;

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public bool _IsArgListProcessed_;

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    private List<string> _argumentsList_;

    public void Execute(IFullContext context)
    {
      //Get the MaterialDesigner data object
      var mdDataRef = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");
      var mdDataObj = context.Project.Bind<Melmedex.MaterialDesigner.Core.DataModel.MaterialDesignerDataObject>(mdDataRef);

      //set geometry cell as updating
      Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty(context, mdDataRef, "IsGeomCellUpdating", true);
      using (new UpdateMaterialDesignerCommandDisposer(context, mdDataRef))
      {
        var isMDRunningOnDisposerEntry = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
        //Refresh the calculator file based on current multivalues
        var refreshCommand = new Melmedex.MaterialDesigner.Core.Commands.RefreshMD();
        refreshCommand.SetContainer(Container);
        if (!isMDRunningOnDisposerEntry)
        {
          // if MD is not running before invoking this command, keep the UI (in case Refresh starts it running) and Update will close it afterwards
          refreshCommand.LeaveSCOpenIfLaunched();
        }
        refreshCommand.Execute(context);

        //Start the calculator, load the expected file, and ensure material assignments are accessible        
        var md_already_running = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
        var filepath = new Output<string>();
        GetGeometryFile.InvokeAndWait(context, Container, filepath);

        if (!md_already_running)
        {
          EditMDInvoker.InvokeAndWait(context, Container, false, "");
        }

        //Run the calculator
        GenerateMD.InvokeAndWait(context, Container);

        var uniquesysdirname = GetUniqueSystemDirectoryNameForContainerQuery.InvokeAndWait(context, Container);
        string addin_loc = null;
        if (!String.IsNullOrEmpty(uniquesysdirname))
        {
          addin_loc = context.Project.FileManager.GetActiveAddinDirectoryPath(uniquesysdirname, "MD");
        }
        var transferFileType = Melmedex.Core.FileManagement.Queries.GetFileTypeOfFileQuery.InvokeAndWait(context, Path.Combine(addin_loc, "MatML_out.xml"));

        //Check the update worked
        State entityState = (State)GetEntityPropertyQuery.InvokeAndWait(context, mdDataRef, "ObjectState");
        if (entityState != State.Healthy)
        {
          if (entityState == State.Editing)
          {
            return;
          }
          var exception = new UserReadableFailureException(Message.Format("Update failed. Please check the Material Designer for errors."));
          exception.SetMessageType(Melmedex.Core.Messaging.MessageType.Error);
          exception.SetContext(Container);
          throw exception;
        }

        if (File.Exists(Path.Combine(addin_loc, "MatML_out.xml")))
        {
          var transferFileRef = RegisterFileCommand.InvokeAndWait(context, Path.Combine(addin_loc, "MatML_out.xml"), null, transferFileType);
          using (context.ContainerWriteLock(mdDataObj.Container.ContainerReference))
          {
            mdDataObj.SetProperty("EngineeringDataTransfer", transferFileRef);
          }
        }
        else
        {
          throw new UserReadableFailureException("The output MatML file MatML_out.xml does not exist.");
        }

        var matmlProvider = mdDataObj.Container.GetDataObjectsByType<MatML31Provider>().TryFirst();
        if (matmlProvider != null)
        {
          matmlProvider.TransferFile = mdDataObj.GetProperty("EngineeringDataTransfer") as DataReference;
        }
      }
      //End of disposer
      string fileName = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<string>(context, mdDataRef, "GeometryFilePath");
      if (Addin.GetDPUpdateMgr().IsOptimized && Addin.IsDesignPointFile(context, fileName))
      {
        Addin.saveModel(context, mdDataRef, mdDataObj.GeometryFilePath, false);
      }
      var geometryCellState = MaterialDesignerDataStatusQuery.InvokeAndWait(context, Container).State;
      if (geometryCellState == State.UpToDate)
      {
        Addin.SetState(context, mdDataRef, State.Healthy, "ObjectState");
      }
      else
      {
        Addin.GeometryEditorSignalUpdated(context, Container, true);
      }
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      return context.InvokeAsync(command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      context.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      return context.InvokeAsync(progressMonitor, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      configuration.ProgressMonitor = progressMonitor;
      context.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      return context.InvokeAsync(invokeConfiguration, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      invokeConfiguration = invokeConfiguration.Clone();
      invokeConfiguration.WillBeWaitedFor = true;
      context.InvokeAsync(invokeConfiguration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      return CurrentContext.AsCommandContext.InvokeAsync(command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      return CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = Create(Container, RemainingDownstreamContainers);
      invokeConfiguration = invokeConfiguration.Clone();
      invokeConfiguration.WillBeWaitedFor = true;
      CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static UpdateMD Create()
    {
      return new UpdateMD();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static UpdateMD Create(DataContainerReference Container)
    {
      var command = new UpdateMD();
      command.SetContainer(Container);
      return command;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static UpdateMD Create(DataContainerReference Container, ReadOnlyCollection<DataContainerReference> RemainingDownstreamContainers)
    {
      var command = new UpdateMD();
      command.SetContainer(Container);
      command.SetRemainingDownstreamContainers(RemainingDownstreamContainers);
      return command;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public UpdateMD SetContainer(DataContainerReference new_Container)
    {
      Container = new_Container;
      _arguments_.Add("Container");
      return this;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public UpdateMD SetRemainingDownstreamContainers(ReadOnlyCollection<DataContainerReference> new_RemainingDownstreamContainers)
    {
      RemainingDownstreamContainers = new_RemainingDownstreamContainers;
      _arguments_.Add("RemainingDownstreamContainers");
      return this;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public void InvokeAndWait(IProtectedContext context)
    {
      context.InvokeAsync(this).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public CommandAsyncResult InvokeAsync(IProtectedContext context)
    {
      return context.InvokeAsync(this);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public void InvokeAndWait(IProgressMonitor progressMonitor, IProtectedContext context)
    {
      context.InvokeAsync(progressMonitor, this).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public CommandAsyncResult InvokeAsync(IProgressMonitor progressMonitor, IProtectedContext context)
    {
      return context.InvokeAsync(progressMonitor, this);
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
        return "<summary>\r\n Executes the Project Schematic Update on a Material Designer Container\r\n </summary>";
      }
      if (paramName == "Container")
      {
        return "The container for the MaterialDesigner";
      }
      if (paramName == "RemainingDownstreamContainers")
      {
        return "List of downstream containers scheduled for update";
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
  }
}
