// Stand-in for the Workbench framework's events: the framework and UI events that the host raises, the
// design-point update events, the event manager to which add-ins publish their messages, and the helper
// that runs calls coming in over remoting as framework events.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;

namespace Melmedex.Core.Messaging
{
    public enum MessageType { Error, Warning, Popup }
}

namespace Melmedex.Core.Events
{
    /// <summary>What an event carries, read by name.</summary>
    public interface IEvent
    {
        object GetData(string name);
    }

    /// <summary>An event whose information is a set of named values.</summary>
    public class StandardDataEvent : IEvent
    {
        private readonly Dictionary<string, object> _data;

        public StandardDataEvent(string name, IDictionary<string, object> data)
        {
            Name = name;
            _data = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
        }

        public string Name { get; private set; }

        /// <summary>The value under the name, else null.</summary>
        public object GetData(string name)
        {
            object value;
            return _data.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>A message that an add-in posts to the user.</summary>
    public class StandardMessageEvent : StandardDataEvent
    {
        public StandardMessageEvent(MessageType messageType, string name, string source, string summary, DataReference entity, string details, string helpId)
            : base(name, new Dictionary<string, object>
            {
                { "MessageType", messageType }, { "Source", source }, { "Summary", summary },
                { "Entity", entity }, { "Details", details }, { "HelpId", helpId }
            })
        {
            MessageType = messageType; Source = source; Summary = summary; Entity = entity; Details = details; HelpId = helpId;
        }

        public MessageType MessageType { get; private set; }
        public string Source { get; private set; }
        public string Summary { get; private set; }
        public DataReference Entity { get; private set; }
        public string Details { get; private set; }
        public string HelpId { get; private set; }

        public override string ToString() { return MessageType + " (" + Source + "): " + Summary; }
    }

    /// <summary>Hands the events that add-ins publish to whoever listens, the host among them.</summary>
    public class EventManager
    {
        private static readonly EventManager _frameworkInstance = new EventManager();

        public static EventManager FrameworkInstance { get { return _frameworkInstance; } }

        public event Action<IEvent> Published;

        /// <summary>Delivers the event to every listener before it returns.</summary>
        public void PublishAndWait(IEvent e)
        {
            var published = Published;
            if (published != null)
                published(e);
        }
    }
}

namespace Melmedex.Addins.Infrastructure.Events
{
    public class FrameworkEventArgs : EventArgs
    {
        public FrameworkEventArgs(IFullContext context, IEvent eventInformation)
        {
            Context = context; EventInformation = eventInformation;
        }

        public IFullContext Context { get; private set; }
        public IEvent EventInformation { get; private set; }
    }

    /// <summary>The framework's events. The host raises each through its On... method.</summary>
    public class FrameworkEvents
    {
        private static readonly FrameworkEvents _instance = new FrameworkEvents();
        private readonly UIEvents _uiEvents = new UIEvents();

        public static FrameworkEvents Instance { get { return _instance; } }
        public UIEvents UIEvents { get { return _uiEvents; } }

        public event EventHandler<FrameworkEventArgs> SystemFullyCreated;
        public event EventHandler<FrameworkEventArgs> SystemAboutToDelete;
        public event EventHandler<FrameworkEventArgs> EntityModified;
        public event EventHandler<FrameworkEventArgs> ProjectAboutToReplace;
        public event EventHandler<FrameworkEventArgs> ProjectAboutToRevert;
        public event EventHandler<FrameworkEventArgs> ProjectAboutToSave;
        public event EventHandler<FrameworkEventArgs> ProjectReplaced;
        public event EventHandler<FrameworkEventArgs> ProjectUnarchived;
        public event EventHandler<FrameworkEventArgs> ProjectSaved;
        public event EventHandler<FrameworkEventArgs> ProjectUnitSystemChanged;
        public event EventHandler<FrameworkEventArgs> DesignPointChanged;
        public event EventHandler<FrameworkEventArgs> AboutToDeleteDesignPointFilesFromPartialUpdate;
        public event EventHandler<FrameworkEventArgs> FilesRelinked;
        public event EventHandler<FrameworkEventArgs> FilesRepaired;
        public event EventHandler<FrameworkEventArgs> SessionExiting;

        public void OnSystemFullyCreated(FrameworkEventArgs e) { Raise(SystemFullyCreated, this, e); }
        public void OnSystemAboutToDelete(FrameworkEventArgs e) { Raise(SystemAboutToDelete, this, e); }
        public void OnEntityModified(FrameworkEventArgs e) { Raise(EntityModified, this, e); }
        public void OnProjectAboutToReplace(FrameworkEventArgs e) { Raise(ProjectAboutToReplace, this, e); }
        public void OnProjectAboutToRevert(FrameworkEventArgs e) { Raise(ProjectAboutToRevert, this, e); }
        public void OnProjectAboutToSave(FrameworkEventArgs e) { Raise(ProjectAboutToSave, this, e); }
        public void OnProjectReplaced(FrameworkEventArgs e) { Raise(ProjectReplaced, this, e); }
        public void OnProjectUnarchived(FrameworkEventArgs e) { Raise(ProjectUnarchived, this, e); }
        public void OnProjectSaved(FrameworkEventArgs e) { Raise(ProjectSaved, this, e); }
        public void OnProjectUnitSystemChanged(FrameworkEventArgs e) { Raise(ProjectUnitSystemChanged, this, e); }
        public void OnDesignPointChanged(FrameworkEventArgs e) { Raise(DesignPointChanged, this, e); }
        public void OnAboutToDeleteDesignPointFilesFromPartialUpdate(FrameworkEventArgs e) { Raise(AboutToDeleteDesignPointFilesFromPartialUpdate, this, e); }
        public void OnFilesRelinked(FrameworkEventArgs e) { Raise(FilesRelinked, this, e); }
        public void OnFilesRepaired(FrameworkEventArgs e) { Raise(FilesRepaired, this, e); }
        public void OnSessionExiting(FrameworkEventArgs e) { Raise(SessionExiting, this, e); }

        /// <summary>Calls each handler in turn; a handler's exception (a veto) reaches the host.</summary>
        internal static void Raise(EventHandler<FrameworkEventArgs> handler, object sender, FrameworkEventArgs e)
        {
            if (handler != null)
                handler(sender, e);
        }
    }

    /// <summary>The events of the host's user interface.</summary>
    public class UIEvents
    {
        public event EventHandler<FrameworkEventArgs> ViewCoordinateMapChanged;
        public event EventHandler<FrameworkEventArgs> ApplicationAboutToExit;

        public void OnViewCoordinateMapChanged(FrameworkEventArgs e) { FrameworkEvents.Raise(ViewCoordinateMapChanged, this, e); }
        public void OnApplicationAboutToExit(FrameworkEventArgs e) { FrameworkEvents.Raise(ApplicationAboutToExit, this, e); }
    }
}

namespace Melmedex.ProjectSchematic.Events
{
    public enum ActionState { Before, After }

    /// <summary>An update that the host runs, raised before and after it.</summary>
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs(IFullContext context, ActionState actionState, string updateCommand, bool viaRsm)
        {
            Context = context; ActionState = actionState; UpdateCommand = updateCommand; ViaRsm = viaRsm;
        }

        public IFullContext Context { get; private set; }
        public ActionState ActionState { get; private set; }
        /// <summary>The host's update command, e.g. "UpdateAllDesignPoints" or "UpdateProject".</summary>
        public string UpdateCommand { get; private set; }
        /// <summary>Whether the update is sent to the remote solve manager.</summary>
        public bool ViaRsm { get; private set; }
    }

    public class AllUpdatesCompletedEventArgs : EventArgs { }

    public static class UpdateEventHelper
    {
        public static bool IsUpdateAllDesignPointsUpdate(UpdateEventArgs e) { return e.UpdateCommand == "UpdateAllDesignPoints"; }
        public static bool IsProjectUpdateViaRsm(UpdateEventArgs e) { return e.UpdateCommand == "UpdateProject" && e.ViaRsm; }
    }

    /// <summary>The design-point update events. The host raises each through its On... method.</summary>
    public class DesignPointEventSource
    {
        private static readonly DesignPointEventSource _source = new DesignPointEventSource();

        public static DesignPointEventSource GetEventSource() { return _source; }

        public event EventHandler<UpdateEventArgs> Update;
        public event EventHandler<AllUpdatesCompletedEventArgs> AllUpdatesCompleted;

        public void OnUpdate(UpdateEventArgs e)
        {
            var update = Update;
            if (update != null)
                update(this, e);
        }

        public void OnAllUpdatesCompleted(AllUpdatesCompletedEventArgs e)
        {
            var completed = AllUpdatesCompleted;
            if (completed != null)
                completed(this, e);
        }
    }

    /// <summary>The cells of a view have moved: its coordinate map has changed.</summary>
    public class ViewCoordinateMapChangedEvent : IEvent
    {
        public ViewCoordinateMapChangedEvent(Melmedex.UI.Views.View view) { View = view; }

        public Melmedex.UI.Views.View View { get; private set; }

        public object GetData(string name) { return name == "View" ? View : null; }
    }
}

namespace Melmedex.Addins.Infrastructure.Remoting
{
    public delegate void FrameworkEventHandler();

    public static class RemotingEventHelper
    {
        /// <summary>Runs a call that came in over remoting as a framework event: at once when it is
        /// waited for, else on a worker thread.</summary>
        public static void FrameworkAutoEvent(bool waitForCompletion, FrameworkEventHandler handler)
        {
            if (waitForCompletion)
                handler();
            else
                Task.Run(() => handler());
        }
    }
}
