// Stand-in for the Workbench host program: the project saved where it is kept when an add-in asks the host to save it
// (the Save command).
using Melmedex.Core.Commands;

namespace Melmedex.Host
{
    public partial class Workbench
    {
        /// <summary>Saves the project to the folder it was last saved to or opened from.</summary>
        private void SaveWhereKept(IFullContext context)
        {
            if (_savedFolder == null)
                throw new CommandException("The project has not been saved: it has no folder to be saved to.");
            SaveProject(_savedFolder);
        }
    }
}
