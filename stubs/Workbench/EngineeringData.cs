// Stand-in for Workbench's own Engineering Data component: a cell whose container holds one material file
// and hands it on through a data transfer provider of type "EngineeringData".
using System.IO;
using Melmedex.Addins.Infrastructure.DataTransfer;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.ProjectSchematic;
using Melmedex.Utilities;

namespace Melmedex.EngineeringData
{
    /// <summary>The Engineering Data cell's output: its material file.</summary>
    [DataEntity("EngineeringData")]
    public class EngineeringDataProvider : DataTransferProvider
    {
        public DataReference TransferFile;

        public EngineeringDataProvider(string name, DataObjectContainer container) : base(name, container)
        {
            TransferDataObject = GetDataReference();
        }
    }

    /// <summary>Creates an Engineering Data cell: its container, its provider and its material file.</summary>
    [Command("CreateEngineeringData", Namespace = "EngineeringData")]
    public class CreateEngineeringData : ICommand
    {
        public const string ContainerType = "EngineeringData";

        [Parameter]
        public string Name;

        [Parameter(IsOptional = true)]
        public DataReference System;

        [Parameter]
        public SystemPropertyDictionary AllSystemProperties;

        [Parameter(IsOptional = true)]
        public Output<DataContainerReference> CreatedContainer;

        public void Execute(IFullContext context)
        {
            var container = new DataObjectContainer(ContainerType);
            var reference = context.Project.AddContainer(container, Name, "EngineeringDataKey");
            var provider = new EngineeringDataProvider("EngineeringData", container);

            string directory = context.Project.FileManager.GetActiveAddinDirectoryPath(ListOperations.First(AllSystemProperties["UniqueSystemDirectoryName"]), "ENGD");
            string materialFile = Path.Combine(directory, "EngineeringData.xml");
            // The real Engineering Data cell's default Structural Steel carries many more
            // properties than the density and Young's modulus written here.
            File.WriteAllText(materialFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<MatML_Doc>\n  <Material>\n    <BulkDetails>\n      <Name>Structural Steel</Name>\n" +
                "      <PropertyData property=\"Density\"><Data format=\"float\">7850</Data></PropertyData>\n" +
                "      <PropertyData property=\"Young's Modulus\"><Data format=\"float\">2E+11</Data></PropertyData>\n" +
                "    </BulkDetails>\n  </Material>\n</MatML_Doc>\n");
            provider.TransferFile = RegisterFileCommand.InvokeAndWait(context, materialFile, reference, null);
            context.Project.SignalOutputsGenerated(reference);
            context.Project.SetContainsSignificantData(reference);

            if (CreatedContainer != null)
                CreatedContainer.Set(reference);
        }
    }
}
