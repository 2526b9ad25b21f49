#pragma warning disable
namespace Melmedex.MaterialDesigner.Core.DataModel
{
    /// <summary>
    /// Defines a readonly entity of type MaterialDesignerDataObject.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Melmedex.Core.CodeGeneration", "0.0")]
    public class MaterialDesignerDataObjectEntityReader
    {
        /// <summary>
        /// The name of the type.
        /// </summary>
        public const string TypeString = "MaterialDesignerDataObject";
        /// <summary>
        /// The entity.
        /// </summary>
        protected readonly Melmedex.Core.DataModel.DataReference _entity;
        
        private readonly Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
        /// <summary>
        /// Create a new instance of MaterialDesignerDataObjectEntityReader from an entity reference.
        /// </summary>
        /// <param name="entityReference">The reference to the MaterialDesignerDataObject entity.</param>
        /// <param name="project">The project.</param>
        public MaterialDesignerDataObjectEntityReader(Melmedex.Core.DataModel.DataReference entityReference, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            if (entityReference.Type != TypeString)
            {
                throw new System.ArgumentException("entityReference", "Expected entity of type MaterialDesignerDataObject, got " + entityReference.DataIdentifier);
            }
            _entity = entityReference;
            _project = project;
        }
    
    
        /// <summary>
        /// The AIO_MaterialDesignerDataObject attached to the MaterialDesignerDataObject.
        /// </summary>
        public Melmedex.Core.DataModel.DataReference EngineeringDataTransfer { get
            {
                return ((Melmedex.Core.DataModel.DataReference)_project.GetProperty(_entity, "EngineeringDataTransfer"));
            }
        }
       
    
        /// <summary>
        /// Relative geometry file path without the file extension.
        /// </summary>
        public string _geometryFileRelativePath { get
            {
                return (string)_project.GetProperty(_entity, "_geometryFileRelativePath");
            }
        }
       
    
        /// <summary>
        /// PlugIn Name of the Geometry sent to the Material Designer from the upstream container.
        /// </summary>
        public string _geometryPlugInName { get
            {
                return (string)_project.GetProperty(_entity, "_geometryPlugInName");
            }
        }
       
    
        /// <summary>
        /// The unique ID for the MaterialDesignerDataObject.
        /// </summary>
        public string Guid { get
            {
                return (string)_project.GetProperty(_entity, "Guid");
            }
        }
       
    
        /// <summary>
        /// The state of the data object.
        /// </summary>
        public int ObjectState { get
            {
                return (int)_project.GetProperty(_entity, "ObjectState");
            }
        }
       
    
        /// <summary>
        /// The state of the data object at the last save.
        /// </summary>
        public int ObjectStateAtLastSave { get
            {
                return (int)_project.GetProperty(_entity, "ObjectStateAtLastSave");
            }
        }
       
    
        /// <summary>
        /// The collection of all the upstream connection.
        /// </summary>
        public object UpstreamConnections { get
            {
                return (_project.GetProperty(_entity, "UpstreamConnections"));
            }
        }
       
    
        /// <summary>
        /// AreParametersOutOfDate.
        /// </summary>
        public bool AreParametersOutOfDate { get
            {
                return (bool)_project.GetProperty(_entity, "AreParametersOutOfDate");
            }
        }
       
    
        /// <summary>
        /// Specfies the file path of the database as used in the Design Modeler session
        /// </summary>
        public string FilePathInDM { get
            {
                return (string)_project.GetProperty(_entity, "FilePathInDM");
            }
        }
       
    
        /// <summary>
        /// Specifies the file path of the database in System directory after repair
        /// </summary>
        public string FilePathAfterRepair { get
            {
                return (string)_project.GetProperty(_entity, "FilePathAfterRepair");
            }
        }
       
    
        /// <summary>
        /// Specifies if database is repaired
        /// </summary>
        public bool IsFileRepaired { get
            {
                return (bool)_project.GetProperty(_entity, "IsFileRepaired");
            }
        }

        /// <summary>
        /// Get the EngineeringDataTransfer of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static Melmedex.Core.DataModel.DataReference GetEngineeringDataTransfer(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.EngineeringDataTransfer;
        }
        
        /// <summary>
        /// Set the EngineeringDataTransfer for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="EngineeringDataTransfer">The new AIO_MaterialDesignerDataObject for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetEngineeringDataTransfer(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.DataReference EngineeringDataTransfer, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.EngineeringDataTransfer = EngineeringDataTransfer;
        }
        
        /// <summary>
        /// Get the _geometryFileRelativePath of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static string Get_geometryFileRelativePath(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader._geometryFileRelativePath;
        }
        
        /// <summary>
        /// Set the _geometryFileRelativePath for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="_geometryFileRelativePath">The new Relative geometry file path without the file extension for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void Set_geometryFileRelativePath(Melmedex.Core.DataModel.DataReference entity, string _geometryFileRelativePath, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer._geometryFileRelativePath = _geometryFileRelativePath;
        }
        
        /// <summary>
        /// Get the _geometryPlugInName of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static string Get_geometryPlugInName(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader._geometryPlugInName;
        }
        
        /// <summary>
        /// Set the _geometryPlugInName for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="_geometryPlugInName">The new PlugIn Name of the Geometry sent to the Material Designer from the upstream container. for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void Set_geometryPlugInName(Melmedex.Core.DataModel.DataReference entity, string _geometryPlugInName, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer._geometryPlugInName = _geometryPlugInName;
        }
        
        /// <summary>
        /// Get the Guid of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static string GetGuid(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.Guid;
        }
        
        /// <summary>
        /// Set the Guid for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="Guid">The new The unique ID for the MaterialDesignerDataObject. for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetGuid(Melmedex.Core.DataModel.DataReference entity, string Guid, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.Guid = Guid;
        }
        
        /// <summary>
        /// Get the ObjectState of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static int GetObjectState(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.ObjectState;
        }
        
        /// <summary>
        /// Set the ObjectState for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="ObjectState">The new The state of the data object. for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetObjectState(Melmedex.Core.DataModel.DataReference entity, int ObjectState, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.ObjectState = ObjectState;
        }
        
        /// <summary>
        /// Get the ObjectStateAtLastSave of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static int GetObjectStateAtLastSave(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.ObjectStateAtLastSave;
        }
        
        /// <summary>
        /// Set the ObjectStateAtLastSave for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="ObjectStateAtLastSave">The new The state of the data object at the last save. for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetObjectStateAtLastSave(Melmedex.Core.DataModel.DataReference entity, int ObjectStateAtLastSave, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.ObjectStateAtLastSave = ObjectStateAtLastSave;
        }
        
        /// <summary>
        /// Get the UpstreamConnections of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static object GetUpstreamConnections(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.UpstreamConnections;
        }
        
        /// <summary>
        /// Set the UpstreamConnections for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="UpstreamConnections">The new The collection of all the upstream connection. for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetUpstreamConnections(Melmedex.Core.DataModel.DataReference entity, object UpstreamConnections, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.UpstreamConnections = UpstreamConnections;
        }
        
        /// <summary>
        /// Get the AreParametersOutOfDate of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static bool GetAreParametersOutOfDate(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.AreParametersOutOfDate;
        }
        
        /// <summary>
        /// Set the AreParametersOutOfDate for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="AreParametersOutOfDate">The new AreParametersOutOfDate for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetAreParametersOutOfDate(Melmedex.Core.DataModel.DataReference entity, bool AreParametersOutOfDate, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.AreParametersOutOfDate = AreParametersOutOfDate;
        }
        
        /// <summary>
        /// Get the FilePathInDM of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static string GetFilePathInDM(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.FilePathInDM;
        }
        
        /// <summary>
        /// Set the FilePathInDM for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="FilePathInDM">The new Specfies the file path of the database as used in the Design Modeler session for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetFilePathInDM(Melmedex.Core.DataModel.DataReference entity, string FilePathInDM, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.FilePathInDM = FilePathInDM;
        }
        
        /// <summary>
        /// Get the FilePathAfterRepair of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static string GetFilePathAfterRepair(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.FilePathAfterRepair;
        }
        
        /// <summary>
        /// Set the FilePathAfterRepair for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="FilePathAfterRepair">The new Specifies the file path of the database in System directory after repair for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetFilePathAfterRepair(Melmedex.Core.DataModel.DataReference entity, string FilePathAfterRepair, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.FilePathAfterRepair = FilePathAfterRepair;
        }
        
        /// <summary>
        /// Get the IsFileRepaired of a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static bool GetIsFileRepaired(Melmedex.Core.DataModel.DataReference entity, Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
            var reader = new MaterialDesignerDataObjectEntityReader(entity, project);
            return reader.IsFileRepaired;
        }
        
        /// <summary>
        /// Set the IsFileRepaired for a MaterialDesignerDataObject.
        /// </summary>
        /// <param name="entity">The MaterialDesignerDataObject entity reference.</param>
        /// <param name="IsFileRepaired">The new Specifies if database is repaired for the MaterialDesignerDataObject.</param>
        /// <param name="project">The project containing the MaterialDesignerDataObject entity.</param>
        public static void SetIsFileRepaired(Melmedex.Core.DataModel.DataReference entity, bool IsFileRepaired, Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
            var writer = new MaterialDesignerDataObjectEntityWriter(entity, project);
            writer.IsFileRepaired = IsFileRepaired;
        }
    }

}
#pragma warning restore
