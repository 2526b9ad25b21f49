namespace Melmedex.MaterialDesigner.Core.DataModel{
    // Auto generated entity reader
	/// <summary>
	/// Generated reader for MaterialDesignerHelperData data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class MaterialDesignerHelperDataEntityReader
	{
		public const string TypeString = "MaterialDesignerHelperData";
		protected readonly global::Melmedex.Core.DataModel.DataReference _entity;
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
		public MaterialDesignerHelperDataEntityReader (global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
		{
			if (entityReference.Type != MaterialDesignerHelperDataEntityReader.TypeString)
			{
				throw new global::System.ArgumentException("entityReference", "Expected entity of type MaterialDesignerHelperData, got " + (entityReference.DataIdentifier).ToString());
			}
			_entity = entityReference;
			_project = project;
		}

		public string Guid
		{
			get
			{
				return (string)_project.GetProperty(_entity, "Guid");
			}
		}
		
		public static string GetGuid(global::Melmedex.Core.DataModel.DataReference entity, global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
        {
			return new MaterialDesignerHelperDataEntityReader(entity, project).Guid;
        }
		
		public static void SetGuid(global::Melmedex.Core.DataModel.DataReference entity, string Guid, global::Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
			new MaterialDesignerHelperDataEntityWriter(entity, project).Guid = Guid;
        }
	}
}
