using Melmedex.Core.Commands;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    public partial class ChangeParameterCommand : ICommand
    {
    }
}
