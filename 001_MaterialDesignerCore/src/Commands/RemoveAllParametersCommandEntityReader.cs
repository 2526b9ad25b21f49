namespace Melmedex.MaterialDesigner.Core.Commands{
    // Auto generated entity reader
	/// <summary>
	/// Generated reader for RemoveAllParametersCommand data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class RemoveAllParametersCommandEntityReader
	{
		public const string TypeString = "RemoveAllParametersCommand";
		protected readonly global::Melmedex.Core.DataModel.DataReference _entity;
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel _project;
		public RemoveAllParametersCommandEntityReader (global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.IReadDataModel project)
		{
			if (entityReference.Type != RemoveAllParametersCommandEntityReader.TypeString)
			{
				throw new global::System.ArgumentException("entityReference", "Expected entity of type RemoveAllParametersCommand, got " + (entityReference.DataIdentifier).ToString());
			}
			_entity = entityReference;
			_project = project;
		}
	}
}
