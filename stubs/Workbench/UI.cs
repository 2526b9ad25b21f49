// Stand-in for the Workbench framework's user interface: the schematic view with its selection,
// the contexts of GUI operations, and the workspace's frame window.
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;

namespace Melmedex.UI.Toolkit
{
    /// <summary>A window of the host; the host has no screen, so it runs what is handed to it at once.</summary>
    public class Control
    {
        public bool IsInFront { get; private set; }
        public void BringToFront() { IsInFront = true; }
        public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
    }
}

namespace Melmedex.UI.Views
{
    /// <summary>The schematic view: what the user has selected in it.</summary>
    public class View
    {
        private readonly List<object> _selection = new List<object>();

        public void Select(params object[] items)
        {
            _selection.Clear();
            _selection.AddRange(items.Where(i => i != null));
        }

        public IEnumerable<object> Selection { get { return _selection; } }

        /// <summary>Where each container's cells stand in the view.</summary>
        public Dictionary<Melmedex.Core.DataModel.ProjectSystem.DataContainerReference, List<Melmedex.ProjectSchematic.Coordinate>> CoordinateMap { get; } =
            new Dictionary<Melmedex.Core.DataModel.ProjectSystem.DataContainerReference, List<Melmedex.ProjectSchematic.Coordinate>>();

        /// <summary>The selected items of the type.</summary>
        public Selection<T> GetSelection<T>()
        {
            return new Selection<T>(_selection.OfType<T>().ToList());
        }

        /// <summary>The selected item of the type, when exactly one is selected; else the default.</summary>
        public T GetSingleUISelection<T>()
        {
            var matching = _selection.OfType<T>().ToList();
            return matching.Count == 1 ? matching[0] : default(T);
        }
    }
}

namespace Melmedex.UI.Views
{
    /// <summary>The items of one type selected in a view.</summary>
    public class Selection<T>
    {
        public Selection(IEnumerable<T> items) { Items = items; }
        public IEnumerable<T> Items { get; private set; }
    }
}

namespace Melmedex.UI
{
    public class FrameWindow
    {
        public object Window { get; } = new Toolkit.Control();
    }

    public class Workspace
    {
        private readonly Dictionary<string, string> _status = new Dictionary<string, string>();

        public FrameWindow FrameWindow { get; } = new FrameWindow();

        /// <summary>The status bar's texts standing now, by the source that set them.</summary>
        public IReadOnlyDictionary<string, string> Status { get { return _status; } }

        /// <summary>Every status text set, in order, for the host to print (and clear).</summary>
        public List<string> StatusLog { get; } = new List<string>();

        public void SetStatus(string source, string message, Toolkit.Image icon)
        {
            _status[source] = message;
            StatusLog.Add(message);
        }

        public void ClearStatus(string source)
        {
            _status.Remove(source);
        }
    }

    /// <summary>What a GUI operation is handed when it runs.</summary>
    public class GuiOperationContext
    {
        public GuiOperationContext(IFullContext commandContext, Views.View view, Workspace workspace)
        {
            CommandContext = commandContext; View = view; Workspace = workspace;
        }
        public IFullContext CommandContext { get; private set; }
        public IQueryContext QueryContext { get { return CommandContext; } }
        public Melmedex.Core.DataModel.ProjectSystem.Project Project { get { return CommandContext.Project; } }
        public Views.View View { get; private set; }
        public Workspace Workspace { get; private set; }
    }

    /// <summary>What a GUI operation's callback is handed to say whether the operation is offered.</summary>
    public class GuiInformationContext
    {
        public GuiInformationContext(IFullContext commandContext, Views.View view)
        {
            CommandContext = commandContext; View = view; Visible = true; Enabled = true;
        }
        public IFullContext CommandContext { get; private set; }
        public IQueryContext QueryContext { get { return CommandContext; } }
        public Views.View View { get; private set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public string Text { get; set; }
        public object Image { get; set; }
    }
}

namespace Melmedex.UI.Standard
{
    /// <summary>The GUI operation that saves the project.</summary>
    public class SaveProjectOperation
    {
        public void Invoke(GuiOperationContext context)
        {
            Melmedex.Core.Persistence.Commands.SaveCommand.InvokeAndWait(context.CommandContext);
        }
    }
}

namespace Melmedex.UI
{
    /// <summary>Runs GUI operations. The host has no screen, so it never runs interactively.</summary>
    public class UIManager
    {
        public static UIManager Instance { get; } = new UIManager();
        public static bool IsRunningInteractively { get { return false; } }
        public GuiOperationContext Context { get; set; }

        /// <summary>The host's one workspace.</summary>
        public Workspace Workspace { get; } = new Workspace();

        /// <summary>The main window: the workspace's frame window.</summary>
        public object MainWindow { get { return Workspace.FrameWindow; } }

        public void InvokeOperation(Type operation)
        {
            operation.GetMethod("Invoke").Invoke(Activator.CreateInstance(operation), new object[] { Context });
        }
    }
}
