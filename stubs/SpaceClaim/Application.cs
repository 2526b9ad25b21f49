// Stand-in for SpaceClaim's application API (SpaceClaim.Api.V17): the licence check, the session and exit events,
// write blocks, commands, options and scripts run by Application.RunScript.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;

namespace SpaceClaim.Api.V17
{
    /// <summary>A piece of work done inside a write block.</summary>
    public delegate void Task();

    public delegate void ExitProposedEventHandler(object sender, EventArgs e, CancelStatus status);

    public class CancelStatus
    {
    }

    public class SessionChangedEventArgs : EventArgs
    {
        public SessionChangedEventArgs(string name, bool undoStepAdded)
        {
            Name = name;
            UndoStepAdded = undoStepAdded;
        }

        public string Name { get; private set; }
        public bool UndoStepAdded { get; private set; }
    }

    public class SubjectEventArgs<T> : EventArgs
    {
        public SubjectEventArgs(T subject) { Subject = subject; }
        public T Subject { get; private set; }
    }

    public static class Application
    {
        private static readonly ManualResetEvent _exited = new ManualResetEvent(false);
        private static Options _userOptions = new Options();

        public static event EventHandler<SessionChangedEventArgs> SessionChanged;
        public static event ExitProposedEventHandler ExitProposed;

        /// <summary>No licence is available to the stand-in: every check is refused.</summary>
        public static bool CheckLicense(string feature)
        {
            Console.WriteLine("SpaceClaim: licence '" + feature + "' refused");
            return false;
        }

        /// <summary>Shown before the document name in the title bar.</summary>
        public static string TitleBarPrefix { get; set; }

        /// <summary>A copy of the user options; assign it back to apply changes.</summary>
        public static Options UserOptions
        {
            get { return _userOptions.Clone(); }
            set { _userOptions = value.Clone(); }
        }

        /// <summary>Signalled once Exit has been called.</summary>
        public static WaitHandle Exited { get { return _exited; } }

        public static void ReportStatus(string message)
        {
            Console.WriteLine("SpaceClaim status: " + message);
        }

        public static void BringToFront()
        {
            Console.WriteLine("SpaceClaim: brought to front");
        }

        /// <summary>Runs a script file on the active window's document: one line a step, "name = value"
        /// sets the dimension value (in the window's user units) of the group of that name, creating a linear one
        /// when there is none. Blank lines and lines starting with '#' are skipped. False when the file is
        /// missing, there is no active window or a line cannot be read.</summary>
        public static bool RunScript(string path)
        {
            Window window = Window.ActiveWindow;
            if (!File.Exists(path) || window == null)
                return false;
            bool success = true;
            WriteBlock.ExecuteTask("Run Script", () =>
            {
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    string[] parts = line.Split('=');
                    double value;
                    if (parts.Length != 2 || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        success = false;
                        return;
                    }
                    string name = parts[0].Trim();
                    Group group = window.Document.FindGroup(name) ?? window.Document.AddGroup(name, DimensionType.Linear, 0);
                    group.SetDimensionValue(value / window.Units.ConversionFactor(group.DimensionType));
                }
            });
            return success;
        }

        /// <summary>Proposes the exit to whoever listens, then ends the session.</summary>
        public static void Exit()
        {
            ExitProposed?.Invoke(null, EventArgs.Empty, new CancelStatus());
            Console.WriteLine("SpaceClaim: exit");
            _exited.Set();
        }

        internal static void OnSessionChanged(string name, bool undoStepAdded)
        {
            SessionChanged?.Invoke(null, new SessionChangedEventArgs(name, undoStepAdded));
        }
    }

    /// <summary>Keeps remote references to documents alive; the stand-in holds its documents itself.</summary>
    public static class Api
    {
        public static void KeepAlive(Document document, bool keepAlive)
        {
        }
    }

    public class ManualKeepAliveBlock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>Runs a task as one step of the session; the session is told of the step, and whether it changed
    /// a document.</summary>
    public static class WriteBlock
    {
        internal static bool DocumentChanged;

        public static void ExecuteTask(string text, Task task)
        {
            DocumentChanged = false;
            task();
            Application.OnSessionChanged(text, DocumentChanged);
        }
    }

    public class CommandExecutingEventArgs : EventArgs
    {
    }

    /// <summary>A named command with its text, hint and image; Updating decides whether it is enabled,
    /// Executing runs it.</summary>
    public class Command
    {
        private static readonly Dictionary<string, Command> _commands = new Dictionary<string, Command>();

        private Command(string name)
        {
            Name = name;
            IsEnabled = true;
        }

        public string Name { get; private set; }
        public string Text { get; set; }
        public string Hint { get; set; }
        public Image Image { get; set; }
        public bool IsEnabled { get; set; }

        public event EventHandler Updating;
        public event EventHandler<CommandExecutingEventArgs> Executing;

        public static Command GetCommand(string name)
        {
            Command command;
            return _commands.TryGetValue(name, out command) ? command : null;
        }

        public static Command Create(string name)
        {
            var command = new Command(name);
            _commands[name] = command;
            return command;
        }

        /// <summary>Updates the command of that name and runs it when it is enabled; a name nobody created does nothing.</summary>
        public static void Execute(string name)
        {
            Command command = GetCommand(name);
            if (command == null)
                return;
            command.Updating?.Invoke(command, EventArgs.Empty);
            if (command.IsEnabled)
                command.Executing?.Invoke(command, new CommandExecutingEventArgs());
        }
    }

    public class AnalysisOptions
    {
        public Color MultipleConnectedEdgeColor { get; set; }
        public Color TripleConnectedEdgeColor { get; set; }
        public Color DoubleConnectedEdgeColor { get; set; }
        public Color SingleConnectedEdgeColor { get; set; }
    }

    public class Options
    {
        public Options()
        {
            Analysis = new AnalysisOptions();
        }

        public AnalysisOptions Analysis { get; private set; }

        internal Options Clone()
        {
            var copy = new Options();
            copy.Analysis.MultipleConnectedEdgeColor = Analysis.MultipleConnectedEdgeColor;
            copy.Analysis.TripleConnectedEdgeColor = Analysis.TripleConnectedEdgeColor;
            copy.Analysis.DoubleConnectedEdgeColor = Analysis.DoubleConnectedEdgeColor;
            copy.Analysis.SingleConnectedEdgeColor = Analysis.SingleConnectedEdgeColor;
            return copy;
        }
    }
}
