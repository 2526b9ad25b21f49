namespace Melmedex.MaterialDesigner.Core.DataModel{
    // Auto generated entity reader
	/// <summary>
	/// Generated reader for SpaceClaimCallBackData data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class SpaceClaimCallBackDataEntityReader
	{
		public const string TypeString = "SpaceClaimCallBackData";
		protected readonly global::Melmedex.Core.DataModel.DataReference _entity;
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
		public SpaceClaimCallBackDataEntityReader (global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
		{
			if (entityReference.Type != SpaceClaimCallBackDataEntityReader.TypeString)
			{
				throw new global::System.ArgumentException("entityReference", "Expected entity of type SpaceClaimCallBackData, got " + (entityReference.DataIdentifier).ToString());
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
			return new SpaceClaimCallBackDataEntityReader(entity, project).Guid;
        }
		
		public static void SetGuid(global::Melmedex.Core.DataModel.DataReference entity, string Guid, global::Melmedex.Core.DataModel.ProjectSystem.Project project)
        {
			new SpaceClaimCallBackDataEntityWriter(entity, project).Guid = Guid;
        }
	}
}
