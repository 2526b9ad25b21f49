using Melmedex.ProjectSchematic.View;
using Melmedex.UI.Toolkit;
using System;


namespace Melmedex.MaterialDesigner.GUI
{
    /// <summary>
    /// Class that displays text within a Framework status bar.
    /// </summary>
    /// <remarks>
    /// Typical uses:
    /// <list type="bullet">
    ///   <item>
    ///     <description>
    ///     <code>
    /// using (new StatusBarHelper(this, this.ToString(), "Updating ...")
    /// {
    ///     // ... perform some a long update operation ...
    /// } // status bar will be clear here
    ///     </code>
    ///     </description>
    ///   </item>
    /// </list>
    /// </remarks>
    internal class StatusBarHelper : IDisposable
    {
        private string _source;

        private ProjectSchematicView _psView;

        /// <summary>
        /// psView must be non-null because it is dereferenced immediately.
        /// </summary>
        public StatusBarHelper(ProjectSchematicView psView, string source, string message)
        {
            _source = source;
            _psView = psView;
            Melmedex.UI.Toolkit.Image busyIcon = psView.Images["busy"];
            // The status is keyed by source, and Dispose clears the same key. Each helper
            // therefore needs its own source to avoid clearing another one's message.
            psView.Workspace.SetStatus(source, message, busyIcon);
        }

        public void Dispose()
        {
            _psView.Workspace.ClearStatus(_source);
        }
    }
}
