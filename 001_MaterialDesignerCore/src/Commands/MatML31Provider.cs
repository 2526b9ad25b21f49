using System;
using System.ComponentModel;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Addins.Infrastructure;
using Melmedex.Addins.Infrastructure.DataTransfer;


namespace Melmedex.MaterialDesigner.Core.Commands
{
  /// <summary>
  /// DataTransferProvider for MatML
  /// </summary>
  [DataEntity("MatML31", Usage = SpecUsage.Shared, Exposure = ExposureLevel.Destination)]
  public class MatML31Provider : DataTransferProvider
  {
    /// <summary>
    /// DataReference for transfer file.
    /// </summary>
    [Spec(Access = SpecAccess.Shared, Usage = SpecUsage.Shared, Exposure = ExposureLevel.Hidden)]
    public DataReference TransferFile;

    /// <summary>
    /// Creates new instance in specified container
    /// </summary>
    /// <param name="name">String object with name</param>
    public MatML31Provider(String name)
      : base(name)
    {
      TransferDataObject = GetDataReference();
    }

    /// <summary>
    /// Creates new instance in specified container
    /// </summary>
    /// <param name="name">String object with name</param>
    /// <param name="container">DataObjectContainer to create object in</param>
    public MatML31Provider(String name, DataObjectContainer container)
      : base(name, container)
    {
      TransferDataObject = GetDataReference();
    }

    /// <summary>
    /// Connects to this data provider
    /// </summary>
    /// <param name="transferDataType">String value of transfer data type</param>
    /// <returns>Connection key</returns>
    protected override Guid AcquireDataConnection(String transferDataType)
    {
      // The connection is added before the check, so DataConnections.Count already includes it; a
      // second connection makes the outputs count as generated.
      Guid connectionKey = AddDataConnection(transferDataType);

      // if the required output were not yet generated and one of the references
      // is valid add it to the list of outputs to be built
      if (!RequiredOutputsGenerated())
      {
        // The project is only signalled as modified while holding the container write lock.
        using (CurrentContext.AsWriteContext.ContainerWriteLock(Container.ContainerReference))
        {
          CurrentContext.AsWriteContext.Project.SignalModified(Container.ContainerReference);
        }
      }
      return connectionKey;
    }

    /// <summary>
    /// Indicates if all requested outputs are generated
    /// </summary>
    /// <returns>
    /// <see langword="true" /> if all data references for output or transfer
    /// data connection exists and specified called files are present, otherwise <see langword="false" />.
    /// </returns>
    protected bool RequiredOutputsGenerated()
    {
      DataReference transferResult;

      using (CurrentContext.AsQueryContext.ContainerReadLock(Container.ContainerReference))
      {
        // if some other material designer type is asking us to export then aways export
        if (DataConnections.Count > 1)
        {
          return true;
        }
    
        // The field is copied under the read lock so the later property lookup uses the same
        // reference.
        transferResult = TransferFile;

        // A null reference and a reference that is no longer alive are both treated as not
        // generated.
        if (transferResult?.IsAlive != true)
        {
          return false;
        }
      }

      // This lookup runs after the read lock has been released.
      var location = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<String>(CurrentContext.AsQueryContext, transferResult, "Location");

      if (!String.IsNullOrEmpty(location))
      {
        // A null or empty location never counts, and a path that does not exist on disk returns
        // false.
        return System.IO.File.Exists(location);
      }

      return false;
    }


    /// <summary>
    /// Retrieves data for specified source
    /// </summary>
    /// <param name="connectionKey">Connection key of data connection</param>
    /// <returns>Reference to retrieved data object</returns>
    protected override DataReference RetrieveData(Guid connectionKey)
    {
      return TransferFile;
    }
  }
}
