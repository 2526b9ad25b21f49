namespace Melmedex.MaterialDesigner.Core.DataModel{ 
	// Auto generated entity writer
	
	/// <summary>
	/// Generated writer for MaterialDesignerHelperData data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class MaterialDesignerHelperDataEntityWriter : MaterialDesignerHelperDataEntityReader
	{
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.Project _project;
		
		public MaterialDesignerHelperDataEntityWriter(global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.Project project) : base(entityReference, project)
		{
			_project = project;
		}

		new public string Guid
		{
			get
			{
				return base.Guid;
			}
			set
			{
				System.Collections.Generic.Dictionary<string, object> propMap = new System.Collections.Generic.Dictionary<string, object>();
				propMap.Add("Guid", value);
				_project.SetProperties(_entity, propMap);
			}
		}
	}
}
