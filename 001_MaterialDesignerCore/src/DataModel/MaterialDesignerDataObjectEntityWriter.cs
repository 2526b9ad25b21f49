using System.CodeDom.Compiler;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using System.Collections.Generic;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
    /// <summary>
    /// MaterialDesignerDataObjectEntityWriter that accesses the Material Designer Design Points datatype.
    /// </summary>
    [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]	
    public class MaterialDesignerDataObjectEntityWriter: MaterialDesignerDataObjectEntityReader
    {
        private readonly Project _project;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialDesignerDataObjectEntityWriter"/> class.
        /// </summary>
        /// <param name="entityReference">DataModel data object entity reference that this class wraps.</param>
        /// <param name="project">The DataModel project the entity belongs to.</param>
        public MaterialDesignerDataObjectEntityWriter(DataReference entityReference, Project project) : base(entityReference, project)
        {
            _project = project;
        }

        /// <summary>
        /// Set the EngineeringDataTransfer attribute.
        /// </summary>
        public new DataReference EngineeringDataTransfer
        {
            get
            {
                return base.EngineeringDataTransfer;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.EngineeringDataTransfer, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the _geometryFileRelativePath attribute.
        /// </summary>
        public new string _geometryFileRelativePath
        {
            get
            {
                return base._geometryFileRelativePath;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties._geometryFileRelativePath, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the _geometryPlugInName attribute.
        /// </summary>
        public new string _geometryPlugInName
        {
            get
            {
                return base._geometryPlugInName;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties._geometryPlugInName, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the Guid attribute.
        /// </summary>
        public new string Guid
        {
            get
            {
                return base.Guid;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.Guid, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the ObjectState attribute.
        /// </summary>
        public new int ObjectState
        {
            get
            {
                return base.ObjectState;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.ObjectState, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the ObjectStateAtLastSave attribute.
        /// </summary>
        public new int ObjectStateAtLastSave
        {
            get
            {
                return base.ObjectStateAtLastSave;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.ObjectStateAtLastSave, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the UpstreamConnections attribute.
        /// </summary>
        public new object UpstreamConnections
        {
            get
            {
                return base.UpstreamConnections;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.UpstreamConnections, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the AreParametersOutOfDate attribute.
        /// </summary>
        public new bool AreParametersOutOfDate
        {
            get
            {
                return base.AreParametersOutOfDate;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.AreParametersOutOfDate, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the FilePathInDM attribute.
        /// </summary>
        public new string FilePathInDM
        {
            get
            {
                return base.FilePathInDM;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.FilePathInDM, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the FilePathAfterRepair attribute.
        /// </summary>
        public new string FilePathAfterRepair
        {
            get
            {
                return base.FilePathAfterRepair;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.FilePathAfterRepair, value);
                _project.SetProperties(_entity, properties);
            }
        }

        /// <summary>
        /// Set the IsFileRepaired attribute.
        /// </summary>
        public new bool IsFileRepaired
        {
            get
            {
                return base.IsFileRepaired;
            }
            set
            {
                var properties = new Dictionary<string, object>();
                properties.Add(MaterialDesignerDataObjectEntityProperties.IsFileRepaired, value);
                _project.SetProperties(_entity, properties);
            }
        }
    }
}
