/*
 * Saves a MaterialDesigner container's model by resolving its data reference, binding the model
 * object and reading its geometry file reference. A running model is saved through Addin.saveModel
 * and the command returns at once. Otherwise, in add-in mode, an existing geometry file that
 * passes Addin.IsGeometryFileSCDOC and is not an MD add-in file is copied to FilePath and
 * registered again at that path. The data object's properties are then refreshed from the geometry
 * reference.
 */
using System;
using System.ComponentModel;
using System.IO;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Core.DataModel;

using Melmedex.ComponentSystem.Helpers;
using ACCT = Melmedex.ProjectSchematic.API.Client;
using UTILITIES = Melmedex.ProjectSchematic.API.Client.Utilities;
using SERVER = Melmedex.ProjectSchematic.API.Server;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    [DataContainerMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "Save")]
    [Command("Save", Namespace = "MaterialDesigner", Exposure= ExposureLevel.Service)]    
    public class Save : ICommand
    {
        #region Arguments


        /// <summary>
        /// The Material Designer Container data reference
        /// </summary>
        [Parameter]
        public DataContainerReference MaterialDesignerContainer;
        
        /// <summary>
        /// The file path to save the data to
        /// </summary>
        [Parameter]
        public string FilePath;
        #endregion

        #region Action

        /// <summary>
        /// Saves the model data in the Geometry Editor
        /// </summary>
        public void Execute(IFullContext context)
        {            
            var dataReference = Addin.GetDataReferenceFromContainer(context, MaterialDesignerContainer, "MaterialDesigner");           
           
            // get MD model
            var mdDataObject = context.Project.Bind<MaterialDesignerDataObject>(dataReference);

            // get geometry file
            var geometryFileReference = DataModelHelper.GetProperty<DataReference>(
                    context, dataReference, "GeomFileReference");           

            string saveAsFilePath = FilePath;

            // This starts true only when FilePath is non-empty and already names an existing file,
            // so the final update can run even when no copy is made.
            bool needUpdateDocument = !String.IsNullOrEmpty(saveAsFilePath) && File.Exists(saveAsFilePath);

            // if MD open using connection to running SC
            if(mdDataObject.IsRunning)
            {
                // FilePath is passed as given, even if null or empty, and the early return skips
                // the copy, re-registration and property update below.
                Addin.saveModel(context, dataReference, saveAsFilePath, true);
                return;
            }

            if (geometryFileReference != null)
            {
                //check geometry file scdoc exists
                string filePath = DataModelHelper.GetProperty<string>(context, geometryFileReference, "Location");
                // Both checks must pass; Location is handed to IsGeometryFileSCDOC before the
                // emptiness test on the next condition.
                bool isSCinAddinMode = Addin.IsSCInAddinMode(context, MaterialDesignerContainer) && Addin.IsGeometryFileSCDOC(filePath);

                if(!String.IsNullOrEmpty(filePath))
                {
                    if (isSCinAddinMode && File.Exists(filePath) && !Addin.IsMDAddinFile(context, filePath))
                    {                       
                        if (File.Exists(saveAsFilePath))
                        {
                            // An existing target is handed to the project's file manager before
                            // File.Copy overwrites that path.
                            context.Project.FileManager.MoveFileToBackup(saveAsFilePath);
                        }

                        File.Copy(filePath, saveAsFilePath, true);
                        // The old registration is dropped before the copy is registered, and
                        // geometryFileReference is replaced so the final update uses the new path.
                        Addin.UnregisterGeometryFile(context, MaterialDesignerContainer, geometryFileReference, false);
                        geometryFileReference = Addin.RegisterGeometryFile(context, MaterialDesignerContainer, saveAsFilePath);
                        // This forces the update even when FilePath did not exist before the copy.
                        needUpdateDocument = true;
                    }
                }
            }

            // The update is skipped whenever no geometry reference exists, even if FilePath named
            // an existing file.
            if (needUpdateDocument && geometryFileReference != null)
            {
                // update MaterialDesigner Object
                Addin.UpdateMaterialDesignerDataObjectProperties(context, MaterialDesignerContainer, geometryFileReference);
            }
        }
        #endregion
    }
}
