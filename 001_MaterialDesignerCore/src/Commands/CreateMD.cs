/*
 * Creates a Material Designer data container, fills a MaterialDesignerDataObject in it with values
 * cached from the system properties, adds the container to the project and returns its reference
 * through the optional output. It then applies default preferences and, under a container write
 * lock, creates a MatML31Provider on the container. Last, unless the passed properties already
 * hold an IsCreated key, it finds the owning system (by its unique directory name when none was
 * given) and writes IsCreated as "True" into that system's Attributes property.
 */
using System.Collections.Generic;
using Melmedex.Core;
using Melmedex.Core.Units;
using Melmedex.Utilities;
using Melmedex.Core.Abstraction;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.MetaData;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesigner.Core.DataModel.Commands;
using Melmedex.MaterialDesigner.Core.DataModel.ObjectModels;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    [Command("CreateMD", Namespace = "MaterialDesigner", Exposure = ExposureLevel.Internal)]
    public class CreateMD : ICommand
    {
        [Parameter()]
        public string Name;

        [Parameter(IsOptional = true)]     
        public DataReference System;

        /// <summary>
        /// Read by key, taking the first item of an entry's list: SystemTypeAbbreviation,
        /// UniqueSystemDirectoryName, and whether IsCreated is present.
        /// </summary>
        [Parameter()]
        public ProjectSchematic.SystemPropertyDictionary AllSystemProperties;

        [Parameter(IsOptional = true)]
        public Output<DataContainerReference> CreatedContainer;

        public void Execute(IFullContext context)
        {
            // ** Create an empty Material Designer data container.
            DataObjectContainer dataContainer = Addin.CreateDataContainer("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner");
            // ** Add a Material DataObject to the container.
            
            var mdDataObject = new MaterialDesignerDataObject("MaterialDesignerDataObject", dataContainer);

            //Some Cached values:
            mdDataObject.CachedSystemTypeAbbr = ListOperations.First(AllSystemProperties["SystemTypeAbbreviation"]);
            mdDataObject.CachedUniqueSystemDirectory = ListOperations.First(AllSystemProperties["UniqueSystemDirectoryName"]);

            // Refreshes the add-in's cached project files path from the context before the
            // container joins the project.
            Addin.UpdateCachedProjectFilesDirectoryPath(context);

            // Add the container to the project
            context.Project.AddContainer(dataContainer, Name, "MaterialDesignerMagicKey");


            // Set the output parameter to the create container
            if (CreatedContainer != null)
                CreatedContainer.Set(dataContainer.ContainerReference);

            // Runs after AddContainer, so the preferences are set on a container the project
            // already holds.
            Addin.SetDefaultPreferencesOnContainer(context, dataContainer.ContainerReference);


            // ** Lock the container for write.
            using (context.ContainerWriteLock(dataContainer.ContainerReference))
            {
                // ** Create a provider object for the container.
                var provider = new MatML31Provider("MatML31Provider", dataContainer);
            }

            if (!AllSystemProperties.ContainsKey("IsCreated"))
            {
                // When the caller gave no system, it is looked up from the unique directory name;
                // a null result skips the marking below.
                if (this.System == null)
                {
                    string uniqueSystemDirectoryName = ListOperations.First(AllSystemProperties["UniqueSystemDirectoryName"]);
                    this.System = Melmedex.ProjectSchematic.Queries.GetSystemForUniqueSystemDirectoryNameQuery.InvokeAndWait(
                        context, uniqueSystemDirectoryName);
                }
                if (this.System != null)
                {
                    var attributes = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<Dictionary<string, string>>
                        (context, this.System, "Attributes");
                    // The whole attributes dictionary is read, changed and written back;
                    // Dictionary.Add throws if IsCreated is already a key there.
                    attributes.Add("IsCreated", true.ToString());
                    Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty<Dictionary<string, string>>
                        (context, this.System, "Attributes", attributes);
                }
            }

        }
    }
}
