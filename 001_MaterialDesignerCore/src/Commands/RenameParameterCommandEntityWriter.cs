namespace Melmedex.MaterialDesigner.Core.Commands{ 
	// Auto generated entity writer
	
	/// <summary>
	/// Generated writer for RenameParameterCommand data entity.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
	public class RenameParameterCommandEntityWriter : RenameParameterCommandEntityReader
	{
		private readonly global::Melmedex.Core.DataModel.ProjectSystem.Project _project;
		
		public RenameParameterCommandEntityWriter(global::Melmedex.Core.DataModel.DataReference entityReference, global::Melmedex.Core.DataModel.ProjectSystem.Project project) : base(entityReference, project)
		{
			_project = project;
		}
	}
}
