using System.CodeDom.Compiler;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    public partial class RefreshMD : ICommand
    {
        [GeneratedCode("Melmedex.Core.CodeGeneration", "0.0")]
        public RefreshMD SetContainer(DataContainerReference newValue)
        {
            this.Container = newValue;
            return this;
        }
    }
}
