namespace Melmedex.MaterialDesigner.Core.Commands{
    // Auto generated entity reader
	/// <summary>
	/// Generated reader for RenameParameterCommand data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class RenameParameterCommandEntityReader
	{
		public const string TypeString = "RenameParameterCommand";
		protected readonly global::Melmedex.Core.DataModel.DataReference _entity;
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
		public RenameParameterCommandEntityReader (global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
		{
			if (entityReference.Type != RenameParameterCommandEntityReader.TypeString)
			{
				throw new global::System.ArgumentException("entityReference", "Expected entity of type RenameParameterCommand, got " + (entityReference.DataIdentifier).ToString());
			}
			_entity = entityReference;
			_project = project;
		}
	}
}
