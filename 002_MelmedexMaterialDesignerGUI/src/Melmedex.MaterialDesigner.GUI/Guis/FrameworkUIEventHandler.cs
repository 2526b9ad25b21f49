namespace Melmedex.MaterialDesigner.GUI
{
    using Melmedex.Addins.Infrastructure.Events;
    using MaterialDesigner.Core.DataModel;
    using Melmedex.Core.Commands;
    using Melmedex.Core.Commands.IOCommands;
    using Melmedex.Core.DataModel.ProjectSystem;
    using Melmedex.Core.FileManagement;
    using Melmedex.Core.FileManagement.Exceptions;
    using Melmedex.Core.FileManagement.Queries;
    using Melmedex.MaterialDesigner.Core.Commands;
    using Melmedex.Core.Locale;
    using Melmedex.Core.Logging;
    using Melmedex.MaterialDesigner.Core;

    /// <summary>
    /// Connects framework-level events to Material Designer events
    /// </summary>
    internal class FrameworkUIEventHandler
    {
        /// <summary>
        /// Registers for framework UI event delegate methods
        /// </summary>
        internal FrameworkUIEventHandler()
        {
            FrameworkEvents frameworkEvents = FrameworkEvents.Instance;
            // The singleton's event holds a reference to this instance for as long as the
            // subscription remains.
            frameworkEvents.UIEvents.ApplicationAboutToExit += this.UIEvents_ApplicationAboutToExit;
        }

        /// <summary>
        /// Handles the framework event for application exit
        /// </summary>        
        private void UIEvents_ApplicationAboutToExit(object sender, FrameworkEventArgs e)
        {
            // The exception is not caught, so it leaves this handler whenever the call reports
            // that something is busy.
            Melmedex.MaterialDesigner.Core.Addin.ThrowApplicationBusyExceptionIfAnySCIsBusy();
        }
    }
}
