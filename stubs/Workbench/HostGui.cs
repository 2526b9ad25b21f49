// Stand-in for the Workbench host's schematic view and context menu: the host selects a cell, shows the GUI operations
// the add-ins registered as the context menu offers them, runs one by its menu text or shortcut (honouring the
// licence check of its [Validation]), prints the status bar texts and message boxes shown, and guards the exit.
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Addins.Infrastructure.Events;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.View;
using Melmedex.UI;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;

namespace Melmedex.Host
{
    public partial class Workbench
    {
        private ProjectSchematicView _view;

        /// <summary>The schematic view of the host's one workspace, with the cells the journal selected.</summary>
        public ProjectSchematicView View
        {
            get { return _view ?? (_view = new ProjectSchematicView(UIManager.Instance.Workspace)); }
        }

        /// <summary>Selects a cell in the schematic (its container and its component), or nothing when the cell is null.
        /// The view's cell-id map is laid out anew: a column a system, a row a cell.</summary>
        public void Select(DataReference cell)
        {
            View.CoordinateMap.Clear();
            int column = 0;
            foreach (var system in Systems())
            {
                int row = 1;
                foreach (var each in Cells(system))
                {
                    if (!View.CoordinateMap.ContainsKey(ContainerOf(each)))
                        View.CoordinateMap[ContainerOf(each)] = new List<Coordinate>();
                    View.CoordinateMap[ContainerOf(each)].Add(new Coordinate(column, row++));
                }
                column++;
            }
            if (cell == null)
                View.Select();
            else
                View.Select(ContainerOf(cell), new ComponentSelection(Project, cell));
        }

        /// <summary>Each registered operation with what its callback says for the selection, in the context menu's order.</summary>
        public List<Tuple<GuiOperationRegistration, GuiInformationContext>> Menu()
        {
            var menu = new List<Tuple<GuiOperationRegistration, GuiInformationContext>>();
            foreach (var operation in Gui.Operations.OrderBy(o => o.ContextMenuEntry == null ? float.MaxValue : o.ContextMenuEntry.Priority))
            {
                var information = new GuiInformationContext(CommandManager.RootContext, View);
                var container = Activator.CreateInstance(operation.Type) as IGuiOperationContainer;
                if (container != null)
                    container.GuiItemCallBack(information);
                if (information.Text == null)
                    information.Text = operation.Text;
                menu.Add(Tuple.Create(operation, information));
            }
            return menu;
        }

        /// <summary>Runs the operation the menu shows under the text (or shortcut, e.g. Ctrl+E), when it is offered and
        /// the licence check of its [Validation] passes.</summary>
        public void RunOperation(string text)
        {
            var named = Menu().Where(m => m.Item2.Text == text || Shortcut(m.Item1.Operation.ShortcutKeys) == text).ToList();
            if (named.Count == 0)
                throw new CommandException("The menu has no operation '" + text + "'.");
            var offered = named.FirstOrDefault(m => m.Item2.Visible && m.Item2.Enabled);
            if (offered == null)
                throw new CommandException("'" + text + "' is not offered for the selection.");
            var validation = offered.Item1.Validation;
            if (validation != null && !Melmedex.Core.Components.Validation.Validator.Check(validation.Code))
                throw new CommandException("The licence check " + validation.Code + " refused '" + offered.Item2.Text + "'.");

            var operation = (IGuiOperation)Activator.CreateInstance(offered.Item1.Type);
            operation.Invoke(new GuiOperationContext(CommandManager.RootContext, View, View.Workspace));
        }

        /// <summary>Prints the status bar texts and the message boxes shown since the last print.</summary>
        private void PrintShown()
        {
            foreach (var status in View.Workspace.StatusLog)
                Output.WriteLine("  Status = " + status);
            View.Workspace.StatusLog.Clear();
            while (MessageBox.Shown.Count > 0)
                Output.WriteLine("  Message = " + MessageBox.Shown.Dequeue().TrimEnd('\n').Replace("\n", "\n    "));
        }

        private static string Shortcut(Keys keys)
        {
            if (keys == 0)
                return null;
            return ((keys & Keys.Control) != 0 ? "Ctrl+" : "") + (keys & ~Keys.Control);
        }

        /// <summary>The end of the session: the host raises ApplicationAboutToExit; a handler that throws refuses the exit.</summary>
        public bool Exit()
        {
            try
            {
                FrameworkEvents.Instance.UIEvents.OnApplicationAboutToExit(new FrameworkEventArgs(CommandManager.RootContext,
                    new StandardDataEvent("ApplicationAboutToExit", new Dictionary<string, object>())));
            }
            catch (ApplicationBusyException ex)
            {
                Output.WriteLine("exit refused: " + ex.Message);
                return false;
            }
            return true;
        }

        [HostCall("select")]
        private void SelectCall(ArgumentDictionary args)
        {
            object cell;
            Select(args.TryGetValue("Cell", out cell) ? Cell(cell) : null);
        }

        [HostCall("menu")]
        private void MenuCall(ArgumentDictionary args)
        {
            foreach (var item in Menu())
                Output.WriteLine("  " + item.Item2.Text + " (" + item.Item1.Type.Name + ") = " +
                    (item.Item2.Visible ? "visible" : "hidden") + ", " + (item.Item2.Enabled ? "enabled" : "disabled"));
        }

        [HostCall("operation")]
        private void OperationCall(ArgumentDictionary args)
        {
            try
            {
                RunOperation(Arg<string>(args, "Text"));
            }
            finally
            {
                PrintShown();
            }
        }

        [HostCall("answer")]
        private void AnswerCall(ArgumentDictionary args)
        {
            MessageBox.Answers.Enqueue((DialogResult)Enum.Parse(typeof(DialogResult), Arg<string>(args, "Result")));
        }
    }
}
