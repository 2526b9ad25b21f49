/*
 * Defines the base of the geometry editors that are bound to one MaterialDesignerDataObject. The
 * base keeps that data object and a copy of its Guid. Most editor operations get a default here
 * that does nothing, so a subclass overrides only what its editor supports. The defaults return -1
 * for integer operations and 0, false or an empty string for queries.
 * ResetMaterialDesignerDataObject moves the link between editor and data object to another data
 * object. SetLengthUnit turns unit names into codes before calling the overridable SetUnitSystem,
 * and RefreshMaterials is left abstract.
 */
using System;
using System.Collections.Generic;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.MaterialDesigner.Connector;


namespace Melmedex.MaterialDesigner.Core.DataModel
{
    public abstract class BaseGeometryEditor
    {
        /// <summary>
        /// Declared here but assigned by subclasses, as SpaceClaimGeometryEditor.Start does.
        /// </summary>
        protected bool _startInBatchMode = false;
        /// <summary>
        /// Key returned by GetIconName; a subclass replaces it in its constructor, as
        /// SpaceClaimGeometryEditor does with "cad_spaceclaim".
        /// </summary>
        protected string _iconName = "cad_editor";
        /// <summary>
        /// Copied from the bound data object at construction and again on rebind.
        /// SpaceClaimGeometryEditor parses it to find its entries in Addin.StaticHelper, so it must
        /// match the bound object's Guid.
        /// </summary>
        public string Guid;
        protected MaterialDesignerDataObject _materialDesignerDataObject;
        /// <summary>
        /// Keeps the data object but does not set its GeometryEditor back-reference; only
        /// ResetMaterialDesignerDataObject sets that link.
        /// </summary>
        public BaseGeometryEditor(MaterialDesignerDataObject mdDataObject)
        {
            _materialDesignerDataObject = mdDataObject;
            Guid = _materialDesignerDataObject.Guid;
        }

        /// <summary>
        /// Clears the current object's GeometryEditor first so the previous object no longer points
        /// here. It then binds the referenced object through the project, attaches this editor to
        /// it and adopts its Guid, so Guid-keyed lookups now target the new object.
        /// SpaceClaimGeometryEditor.Duplicate calls this after re-keying its registry entries.
        /// </summary>
        public virtual void ResetMaterialDesignerDataObject(IFullContext context, DataReference mdDataObjectRef)
        {
            _materialDesignerDataObject.GeometryEditor = null;
            _materialDesignerDataObject = context.Project.Bind<MaterialDesignerDataObject>(mdDataObjectRef);
            _materialDesignerDataObject.GeometryEditor = this;
            this.Guid = _materialDesignerDataObject.Guid;
        }

        /// <summary>
        /// Default result -1; SpaceClaimGeometryEditor instead returns 0, 1 or 2.
        /// </summary>
        public virtual int Start(IFullContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference mdContainer,
            bool startInBatchMode, bool suppressUnitBox, string StartupArguments)
        {
            return -1;
        }
        public virtual void Duplicate(Melmedex.Core.Commands.IFullContext context, Melmedex.Core.DataModel.DataReference mdDataObjectRef,
                   Melmedex.Core.DataModel.DataReference duplicatedMaterialDesignerDataObjectRef, string duplicatedCellFile)
        {
        }
        public virtual void Exit() {        
        }
        public virtual void ExitAndWait()
        {
        }
        public virtual int CreateCustomToolbar(int tbID)
        {
            return -1;
        }

        public virtual int GetModelerState()
        {
            return 0;
        }

        public virtual bool IsRunning()
        {
            return false;
        }

        public virtual void FileNew()
        {
        }
        public virtual int Open(string filePath)
        {
            return -1;
        }
        public virtual int Save(string filePath)
        {
            return -1;
        }
        public virtual int Import(string filePath, int fileType)
        {
            return -1;
        }
        public virtual int Export(string strFileName)
        {
            return -1;
        }
        public virtual int Generate()
        {
            return -1;
        }
        public virtual int RunScript(string filePath, bool useAsMacro)
        {
            return -1;
        }
        public virtual void RefreshImportFeature(string filePath, string projectFolder)
        {
        }
        public virtual void RefreshAttachFeature(string filePath, string projectFolder, bool useEditorParams)
        {
        }
        public virtual void ReplaceImportFeatureSource(string originalPath, string newPath, string projectFolder)
        {
        }
        public virtual void ReplaceAttachFeatureSource(string originalPath, string newPath, string projectFolder)
        {
        }
        public virtual void RepairImportAttachFeatureSource(string originalPath, string newPath, bool isRepaired)
        {
        }
        public virtual void RegisterFiles()
        {
        }
        public virtual void RefreshGUI()
        {
        }

        /// <summary>
        /// Both out values default to false, so a caller sees a failed assignment with no change
        /// unless a subclass overrides this.
        /// </summary>
        public virtual void UpdateParameters(Dictionary<string, double> paramsInWB2, int[] unitArray, 
            out bool isParamAssignmentSucceeded, out bool isParameterValuesChanged)
        {
            isParamAssignmentSucceeded = false;
            isParameterValuesChanged = false;
        }
        public virtual void RemoveParametersCreatedDuringTheSession(Guid dataRefGuid)
        {
        }

        public virtual void UpdateAllWB2ToEditorPreferences(IFullContext context, Dictionary<string, object> WB1PreferencesMap)
        {
        }

        public virtual void SetProjectSaveStatus(int status)
        {            
        }

        public virtual string GetPlugInInstance()
        {
            return "";
        }
        public virtual void SetProjectName(string name)
        {            
        }
        public virtual void SetSystemName(string name)
        {
        }
        public virtual void SetSystemId(string id)
        {
        }
        public virtual void SetUniqueSystemName(string name)
        {
        }
        public virtual void SetFrameworkPID(int pid)
        {
        }
        public virtual string GetIconName()
        {
            return _iconName;
        }
        /// <summary>
        /// Protected hook, reached from SetLengthUnit only after both unit names have converted to
        /// non-negative codes.
        /// </summary>
        protected virtual void SetUnitSystem(int lengthUnit, int angleUnit)
        {            
        }
        /// <summary>
        /// Converts both names with Addin's converters and calls SetUnitSystem only when both codes
        /// are 0 or above. If either conversion yields a negative code, nothing is applied; for
        /// example, a valid length name with an angle code of -1 leaves the units unchanged.
        /// </summary>
        public virtual void SetLengthUnit(string lengthUnit, string angleUnit)
        {
            int unit = Addin.ConvertLengthString2Int(lengthUnit);
            int angUnit = Addin.ConvertAngleString2Int(angleUnit);
            if (unit > -1 && angUnit > -1)
            {
                SetUnitSystem(unit, angUnit);
            }
        }
        public virtual void SetNeedSaving(int flag)
        {
        }
        public virtual int GetNeedSaving()
        {
            return 0;
        }
        public virtual string GetModelFile()
        {
            return string.Empty;
        }
        public virtual void SetGeometryCellRefreshing(bool refreshing)
        {
        }

        public virtual void AllowCallbacks(bool enable)
        {
        }
        /// <summary>
        /// The only member without a default; every concrete editor must implement it.
        /// </summary>
        public abstract void RefreshMaterials();
    }
}
