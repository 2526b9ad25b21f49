/*
 * Registers the Material Designer add-in with the host. The GUI load registers this assembly and
 * an image folder. The add-in load loads translations, defines a component template and a two-cell
 * system template, initializes the component system and hooks application exit. The static helpers
 * below serve the context-menu operations: each walks the current schematic selection, matches
 * containers by the Material Designer container type string, and reads the first MaterialDesigner
 * data reference of a matching container. A container whose calls throw is either skipped or
 * counted as not matching, so a menu refresh is not aborted.
 */
namespace Melmedex.MaterialDesigner.GUI
{
    using Melmedex.Core.Addins;
    using Melmedex.Core.Commands;
    using Melmedex.Core.Commands.Standard;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.MaterialDesigner.Core.Commands;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Melmedex.Core.Locale;
    using Melviren.ComponentSystem.Interop;
    using Melmedex.UI;
    using Melmedex.UI.Interfaces;
    using System.IO;
    using Melmedex.UI.Views;
    using MaterialDesigner.Core.DataModel;

    /// <summary>
    ///  Handles adding and removing of the Material Designer addin
    /// </summary>
    public class Addin : AddinBase, IDefineGui
    {        
        /// <summary>
        /// Holds the handler created during add-in load, whose constructor subscribes to the
        /// application-exit event; the field keeps that instance referenced for the add-in's
        /// lifetime.
        /// </summary>
        FrameworkUIEventHandler _frameworkUIEventHandler;
        /// <summary>
        /// Used twice in RegisterMaterialDesignerSystemTemplates: once to create the component
        /// template and once to add the cell to the system template, so one field keeps both uses
        /// identical.
        /// </summary>
        String _materialDesignerCellTemplateName = "MaterialDesignerCellTemplate";

        /// <summary>
        /// Load GUI resources
        /// </summary>
        /// <param name="context"></param>
        public void Load(GuiDefineContext context)
        {
            // Registration uses the executing assembly, which is the one holding this class and
            // the GuiOperation-attributed classes beside it.
            context.RegisterAllFromExecutingAssembly();

            // Code to add the images from the common folder
            String imageDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/../../../Images";
            // The folder is resolved from the add-in assembly's own directory, three levels up,
            // then Images; e.g. an assembly in /opt/app/bin/Addins/MD gives
            // /opt/app/bin/Addins/MD/../../../Images, i.e. /opt/app/Images.
            context.RegisterImageDirectory(imageDir);
        }

        /// <summary>
        ///  Load add-in resources
        /// </summary>
        /// <param name="context"></param>
        public override void Load(AddinLoadContext context)
        {
            // Translations load first and any exception is rethrown unchanged, so a failed load
            // aborts the add-in load before templates are registered or the exit handler is
            // created.
            try
            {
                TranslationFile.LoadTranslation("Addins/MaterialDesigner");
            }
            catch (Exception)
            {
                throw;
            }

            RegisterMaterialDesignerSystemTemplates(context);                        

            MiniCom.MelvirenCoInitialize(IntPtr.Zero);
            // Each construction adds a subscription to the application-about-to-exit event, so
            // creating a second handler would subscribe twice.
            this._frameworkUIEventHandler = new FrameworkUIEventHandler();

        }

        /// <summary>
        ///  Unload add-in resources
        /// </summary>
        /// <param name="context"></param>
        public override void Unload(AddinUnloadContext context)
        {
        }

        /// <summary>
        /// Registers the Material Designer component and system templates
        /// </summary>
        /// <param name="context"></param>
        private void RegisterMaterialDesignerSystemTemplates(AddinLoadContext context)
        {
            // Material Designer Cell Template
            ComponentTemplateRecord matDesignerComponentTemplate = context.TemplateRepository.AddComponentTemplate(this._materialDesignerCellTemplateName);
            matDesignerComponentTemplate.SetOutputTypes(new[] { "MatML31" });
            matDesignerComponentTemplate.SetIncludeInPartialUpdate(true);
            // Required inputs are given as a list of groups; here there is one group holding one
            // EngineeringData input with count 1, matching the Engineering Data cell the system
            // template adds ahead of this one.
            List<RequiredInput> requiredInputs;
            List<IEnumerable<RequiredInput>> requiredInputsGroups = new List<IEnumerable<RequiredInput>>();

            requiredInputs = new List<RequiredInput>(1);
            requiredInputs.Add(new RequiredInput("EngineeringData", 1));
            requiredInputsGroups.Add(requiredInputs);
            matDesignerComponentTemplate.SetRequiredInputTypes(requiredInputsGroups);
            // Lifecycle behaviour is bound by type rather than instance: creation, update,
            // duplication, data-source change, refresh, reset with its about-to-reset step, and
            // deletion each name a Core command class, while status and property data come from
            // two query classes.
            matDesignerComponentTemplate.SetCreatingCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.CreateMD));
            matDesignerComponentTemplate.SetUpdateCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.UpdateMD));
            matDesignerComponentTemplate.SetComponentStatusQuery(typeof(Melmedex.MaterialDesigner.Core.Queries.MaterialDesignerDataStatusQuery));
            matDesignerComponentTemplate.SetComponentPropertyDataQuery(typeof(Melmedex.MaterialDesigner.Core.Queries.MaterialDesignerPropertyQuery));
            matDesignerComponentTemplate.SetDuplicateContainerCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.DuplicateMD));
            matDesignerComponentTemplate.SetDataSourceListChangedCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.DataSourcesChangedCommand));
            matDesignerComponentTemplate.SetRefreshCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.RefreshMD));
            matDesignerComponentTemplate.SetResetCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.ResetMD));
            matDesignerComponentTemplate.SetAboutToResetCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.AboutToResetMD));
            matDesignerComponentTemplate.SetDeletingCommand(typeof(Melmedex.MaterialDesigner.Core.Commands.DeleteMD));
            matDesignerComponentTemplate.ComponentImageName = "material_designer";
            matDesignerComponentTemplate.SetComponentTypeAbbreviation(MaterialDesignerStringConstants.MaterialDesignerSystemTypeAbbr);

            matDesignerComponentTemplate.SetGetEnvironmentForRsmDpUpdateQueryName(typeof(Melmedex.MaterialDesigner.Core.Commands.GetEnvironmentForRsmDpUpdateQuery));          

            // Material Designer System Template
            context.TemplateRepository.AddSystemTemplate("Material Designer")
                .SetCategory(Message.Format("Component Systems"))
                .SetToolboxGroup("Component Systems")
                .SetPhysics(new[] { "Any" })
                .SetAttribute("PhysicsTypeDisplayString", Message.Format("Any"))
                .SetImage("material_designer")
                .SetSystemHelpId("wb2sb_geomapp")
                .SetSystemTypeAbbreviation(MaterialDesignerStringConstants.MaterialDesignerSystemTypeAbbr)
                .SetSystemType("Material Designer")
                .SetDefaultSystemName(Message.Format("Material Designer"))
                .SetToolboxDisplayText(Message.Format("Material Designer"))
                .AddComponent(Message.Format("Engineering Data"), "EngDataCellTemplate")
                .AddComponent(Message.Format("Material Designer"), this._materialDesignerCellTemplateName);
        }

        /// <summary>
        /// Returns true if MD"s container is selected in the project schematic
        /// </summary>
        /// <param name="view"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        internal static bool IsMaterialDesignerContainerSelected(Melmedex.UI.Views.View view, IReadDataModel project)
        {
            // Starts false, so an empty selection yields false. Every selected container must
            // report the Material Designer type; the first that does not, or that throws, sets
            // false and stops the loop. Example: [MD, MD] gives true, [MD, Engineering Data] gives
            // false, [Engineering Data, MD] gives false at the first item.
            bool isMDContainerSelected = false;
            foreach (var dcr in view.GetSelection<DataContainerReference>().Items)
            {
                try
                {
                    if (project.GetContainerType(dcr) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {
                        isMDContainerSelected = true;
                    }
                    else
                    {
                        isMDContainerSelected = false;
                        break;
                    }
                }
                catch (Exception)
                {
                    isMDContainerSelected = false;
                    break;
                }
            }

            return isMDContainerSelected;
        }

        /// <summary>
        /// Gets the container for the selected MD. 
        /// Returns whether the geometry file property is defined or not
        /// </summary>
        /// <param name="context"></param>
        internal static bool IsGeometryFileDefined(GuiInformationContext context, out DataContainerReference dcr)
        {
            // Reads GeometryFilePath from the first MaterialDesigner data reference of each
            // selected MD container; the inner loop breaks after one reference. dcr is set to the
            // container just read even when its path is empty, so a search with no defined file
            // can still hand back a container while returning false. Exceptions are swallowed and
            // the scan moves on.
            Melmedex.UI.Views.View view = context.View;
            IReadDataModel project = context.QueryContext.Project;
            string geometryFile = "";
            dcr = null;
            foreach (var container in view.GetSelection<DataContainerReference>().Items)
            {
                try
                {
                    if (project.GetContainerType(container) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {
                        var dataReferences = Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(context.QueryContext, container, "MaterialDesigner");
                        foreach (var dataReference in dataReferences)
                        {
                            geometryFile = (String)GetEntityPropertyQuery.InvokeAndWait(context.QueryContext, dataReference, "GeometryFilePath");
                            dcr = container;
                            break;
                        }
                    }

                    // A non-empty path ends the search; e.g. [MD without file, MD with file]
                    // returns true with dcr on the second container.
                    if (geometryFile != "")
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }

            // An empty result, including no selected MD container or no MaterialDesigner data
            // reference, returns false.
            if (geometryFile == "")
            {
                return false;
            }
            return true;            
        }

        /// <summary>
        /// Gets true if the specified MD"s container is running
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static bool IsGeometryEditorRunning(GuiInformationContext context)
        {
            Melmedex.UI.Views.View view = context.View;
            IReadDataModel project = context.QueryContext.Project;
            // The outer loop has no break, so each MD container overwrites the flag and the last
            // selected one with a MaterialDesigner data reference decides it; e.g. [running, not
            // running] gives false. A container that throws leaves the previous value in place.
            bool isGeometryEditorRunning = false;
            foreach (var container in view.GetSelection<DataContainerReference>().Items)
            {
                try
                {
                    if (project.GetContainerType(container) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {
                        var dataReferences = Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(context.QueryContext, container, "MaterialDesigner");
                        foreach (var dataReference in dataReferences)
                        {
                            isGeometryEditorRunning = project.Bind<MaterialDesignerDataObject>(dataReference).IsRunning;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return isGeometryEditorRunning;
        }

        /// <summary>
        /// Gets true if Specified MD"s editor is running
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static bool IsEditorRunning(GuiInformationContext context)
        {
            // Returns the same result as IsGeometryEditorRunning; NewMD calls it under this name.
            return IsGeometryEditorRunning(context);
        }

        /// <summary>
        /// Gets geometry file associated with the selected Md cell
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static string GetGeometryFile(GuiInformationContext context)
        {
            Melmedex.UI.Views.View view = context.View;
            IReadDataModel project = context.QueryContext.Project;
            // Same search as IsGeometryFileDefined, but returns the path itself: the first
            // non-empty GeometryFilePath among the selected MD containers, or "" when none is
            // found or every read fails.
            string geometryFile = "";
            foreach (var container in view.GetSelection<DataContainerReference>().Items)
            {
                try
                {
                    if (project.GetContainerType(container) == "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner")
                    {                        
                        var dataReferences = Melmedex.Addins.Infrastructure.StaticHelpers.ProjectSchematicHelper.GetDataReferencesByType(context.QueryContext, container, "MaterialDesigner");
                        foreach (var dataReference in dataReferences)
                        {
                            geometryFile = (String)GetEntityPropertyQuery.InvokeAndWait(context.QueryContext, dataReference, "GeometryFilePath");                            
                            break;
                        }
                    }

                    if (geometryFile != "")
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
            return geometryFile;
        }

        /// <summary>
        /// Checks to see if MELMEDEX SpaceClaim can be allowed to access the shared file
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static bool AllowAccessToSC(GuiInformationContext context)
        {
            // Access is allowed exactly when GetGeometryFile finds a non-empty path; String.Empty
            // equals "", so this mirrors the test in IsGeometryFileDefined.
            string geometryFile = GetGeometryFile(context);
            if (geometryFile == String.Empty)
            {
                return false;
            }
            return true;
        }
    }
}
