using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.ProjectSchematic;

namespace Melmedex.MaterialDesigner.Core.Commands
{
  /// <summary>
  /// The settings from the previous connected upstream data sources
  /// </summary>
  public class ConnectionContainer
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionContainer" /> class.
    /// </summary>
    /// <param name="previousUpstreamConnections">The previous upstream connections.</param>
    public ConnectionContainer(Dictionary<DataReference, Guid> previousUpstreamConnections)
    {
      Added = new List<DataReference>();
      Existing = new Dictionary<DataReference, Guid>();
      PreviousUpstreamConnections = previousUpstreamConnections;
      Released = previousUpstreamConnections;
    }

    /// <summary>
    /// Gets or sets the added connections.
    /// </summary>
    /// <value>
    /// The added connections.
    /// </value>
    public List<DataReference> Added { get; set; }

    /// <summary>
    /// Gets or sets the existing connections.
    /// </summary>
    /// <value>
    /// The existing connections.
    /// </value>
    public Dictionary<DataReference, Guid> Existing { get; set; }

    /// <summary>
    /// The previous upstream connections.
    /// </summary>
    public Dictionary<DataReference, Guid> PreviousUpstreamConnections;

    /// <summary>
    /// Gets or sets the released connections.
    /// </summary>
    /// <value>
    /// The released connections.
    /// </value>
    public Dictionary<DataReference, Guid> Released { get; set; }
  }

  /// <summary>
  /// Command which receives notification when upstream cells are modified
  /// </summary>
  [Command("DataSourcesChanged", Namespace = "MaterialDesigner")]
  public class DataSourcesChangedCommand : ICommand
  {
    /// <summary>
    /// The data container reference of our cell
    /// </summary>
    [Parameter(IsOptional = true)]
    public DataContainerReference Container;

    /// <summary>
    /// The list of source input containers
    /// </summary>
    [Parameter(IsOptional = true)]
    public SourceContainerDictionary SourceContainers;

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public bool _IsArgListProcessed_;
    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    private List<String> _argumentsList_;

    /// <summary>
    /// Command execution
    /// </summary>
    /// <param name="context">The command context</param>
    public void Execute(IFullContext context)
    {
      // Nothing to see here if we don't have anything
      if (this.Container == null || this.SourceContainers == null)
      {
        return;
      }

      String containerType = context.Project.GetContainerType(this.Container);
      if (containerType != "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
      {
        return;
      }

      DataReference mdDataRef = Addin.GetDataReferenceFromContainer(context, Container, "MaterialDesigner");
      var previousUpstreamConnections = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<Dictionary<DataReference, Guid>>(context, mdDataRef, "UpstreamConnections");
      var connections = new ConnectionContainer(previousUpstreamConnections);

      ProcessConnectionByType(context, "EngineeringData", connections);

      // Release the upstream connections that have been removed
      foreach (var releasedConnection in connections.Released)
      {
        ProcessReleasedConnection(context, mdDataRef, releasedConnection.Key, releasedConnection.Value);
      }

      var newUpstreamConnections = new Dictionary<DataReference, Guid>(connections.Existing);
      foreach (DataReference addedConnection in connections.Added)
      {
        ProcessAddedConnection(context, mdDataRef, addedConnection, newUpstreamConnections);
      }

      if (connections.Added.Count > 0 || connections.Released.Count > 0)
      {
        // If we removed or added connection then the schematics should change appropriately
        Addin.SetState(context, mdDataRef, Melmedex.ProjectSchematic.State.NeedsUpdate, "ObjectState");
      }

      Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty(context, mdDataRef, "UpstreamConnections", newUpstreamConnections);
    }

    private void ProcessConnectionByType(IFullContext context, string dataTransferType, ConnectionContainer connections)
    {
      List<DataContainerReference> sourceContainers;
      if (SourceContainers.TryGetValue(dataTransferType, out sourceContainers))
      {
        foreach (var currSourceContainer in sourceContainers)
        {
          DataReference engineeringDataTransferDataRef = Addin.GetDataReferenceFromContainer(context, currSourceContainer, dataTransferType);

          if (connections.PreviousUpstreamConnections.ContainsKey(engineeringDataTransferDataRef))
          {
            Guid connectionKey = connections.PreviousUpstreamConnections[engineeringDataTransferDataRef];
            connections.Existing.Add(engineeringDataTransferDataRef, connectionKey);
            connections.Released.Remove(engineeringDataTransferDataRef);
          }
          else
          {
            connections.Added.Add(engineeringDataTransferDataRef);
          }
        }
      }
    }

    private void ProcessAddedConnection(IFullContext context, DataReference mdDataRef, DataReference addedConnection, Dictionary<DataReference, Guid> newUpstreamConnections)
    {
      String dataType = String.Empty;

      String type = addedConnection.Type;
      if (type == "EngineeringData")
      {
        dataType = "material";
      }

      var arguments = new ArgumentDictionary { { "Entity", addedConnection }, { "DataType", dataType } };

      var connectionKey = new Output<Guid>();
      arguments.Add("ConnectionKey", connectionKey);
      context.InvokeMethodAndWait(addedConnection, "AcquireDataConnection", arguments);
      newUpstreamConnections.Add(addedConnection, connectionKey.Get());
    }


    private void ProcessReleasedConnection(IFullContext context, DataReference mdDataRef, DataReference releasedConnection, Guid releasedConnectionGuid)
    {
      var isRunning = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(context, mdDataRef, "IsRunning");
      string geometryFilePath = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<String>(context, mdDataRef, "GeometryFilePath");

      if (context.Project.HasContainer(releasedConnection.Container))
      {
        Melmedex.Addins.Infrastructure.DataTransfer.TransferDataHelper.ReleaseDataConnection(context, releasedConnection, releasedConnectionGuid);
      }
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return context.InvokeAsync(command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      context.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return context.InvokeAsync(progressMonitor, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, IProgressMonitor progressMonitor, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      configuration.ProgressMonitor = progressMonitor;
      context.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return context.InvokeAsync(invokeConfiguration, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(IProtectedContext context, InvokeConfiguration invokeConfiguration, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      invokeConfiguration = invokeConfiguration.Clone();
      invokeConfiguration.WillBeWaitedFor = true;
      context.InvokeAsync(invokeConfiguration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return CurrentContext.AsCommandContext.InvokeAsync(command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      var configuration = new InvokeConfiguration();
      configuration.WillBeWaitedFor = true;
      CurrentContext.AsCommandContext.InvokeAsync(configuration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static CommandAsyncResult InvokeAsync(InvokeConfiguration invokeConfiguration, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command);
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static void InvokeAndWait(InvokeConfiguration invokeConfiguration, DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      invokeConfiguration = invokeConfiguration.Clone();
      invokeConfiguration.WillBeWaitedFor = true;
      CurrentContext.AsCommandContext.InvokeAsync(invokeConfiguration, command).Wait();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static DataSourcesChangedCommand Create()
    {
      return new DataSourcesChangedCommand();
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static DataSourcesChangedCommand Create(DataContainerReference Container, SourceContainerDictionary SourceContainers)
    {
      var command = new DataSourcesChangedCommand();
      command.SetContainer(Container);
      command.SetSourceContainers(SourceContainers);
      return command;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public DataSourcesChangedCommand SetContainer(DataContainerReference new_Container)
    {
      Container = new_Container;
      _arguments_.Add("Container");
      return this;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public DataSourcesChangedCommand SetSourceContainers(SourceContainerDictionary new_SourceContainers)
    {
      SourceContainers = new_SourceContainers;
      _arguments_.Add("SourceContainers");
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
    public IEnumerable<String> _SpecifiedArguments_
    {
      get
      {
        return _argumentsList_;
      }
      set
      {
        _argumentsList_ = new List<String>(value);
      }
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    public static String _GetDocumentation_(String paramName)
    {
      if (paramName.Length == 0)
      {
        return "<summary>\r\n Command which receives notification when upstream cells are modified\r\n </summary>";
      }
      if (paramName == "Container")
      {
        return "The data container reference of our cell";
      }
      if (paramName == "SourceContainers")
      {
        return "The list of source input containers";
      }
      return null;
    }

    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
    private List<String> _arguments_
    {
      get
      {
        if (_argumentsList_ == null)
        {
          _argumentsList_ = new List<String>();
        }
        return _argumentsList_;
      }
    }
  }
}
