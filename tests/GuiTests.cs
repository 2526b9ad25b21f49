/*
 * Exercises the GUI add-in's operations on a Material Designer cell through the workbench: the
 * context menu the host builds, journals of select, menu and operation lines, operations invoked
 * directly, and the workbench's exit. Each test gets a new EditorSession with system A already
 * created, and clears the status log and the message boxes and answers recorded on the MessageBox
 * type. Without that clearing, those records would carry over from earlier tests. Which operations
 * are offered depends on the selected cell, on whether its MD object has a geometry file and on
 * whether its editor runs. StartEditor registers a running editor for a second system, B.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.UI;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>The GUI operations on a Material Designer cell, as the host's context menu offers and runs them.</summary>
    public class GuiTests
    {
        private readonly EditorSession _session = new EditorSession();
        private readonly StringWriter _output;
        private readonly Workbench _workbench;

        public GuiTests()
        {
            _output = _session.Output;
            _workbench = _session.Workbench;
            _workbench.CreateSystem("Material Designer", "A");
            _workbench.View.Workspace.StatusLog.Clear();
            MessageBox.Shown.Clear();
            MessageBox.Answers.Clear();
        }

        private IFullContext Context { get { return _workbench.CommandManager.RootContext; } }
        private DataReference Cell(string cell) { return _workbench.FindCell(_workbench.FindSystem("A"), cell); }
        private DataReference MD() { return Addin.GetDataReferenceFromContainer(Context, (DataContainerReference)_workbench.Project.GetProperty(Cell("MaterialDesigner"), "DataContainer"), "MaterialDesigner"); }
        /// <summary>
        /// Menu yields pairs whose second item is the menu entry; only entries that are both
        /// visible and enabled count as offered, and they are listed by their text.
        /// </summary>
        private IEnumerable<string> Offered() { return _workbench.Menu().Where(m => m.Item2.Visible && m.Item2.Enabled).Select(m => m.Item2.Text); }

        /// <summary>The editor of a second system, B, running as the core keeps it: its connection object under the MD's Guid.</summary>
        private GeometryApplicationConnectionObject StartEditor()
        {
            _session.StartEditor("B");
            // Returns the connection object registered under B's Guid, through which a test can
            // mark the editor busy.
            return Addin.StaticHelper._GeometryApplicationConnectionObjects[new Guid(_session.MDObject("B").Guid)];
        }

        [Fact]
        public void TheHostShowsTheMenuOfAnMDCellRunsQueryDataAndRefusesWhatTheLicenceOrTheSelectionDoesNotAllow()
        {
            // The journal's lines are counted from 1, so Query Data runs as its third line, and
            // the errors for New MD and Stop name its fourth and fifth lines.
            _workbench.RunJournal(new StringReader("select Cell=@A:MaterialDesigner\nmenu\noperation Text=\"Query Data (Debug)\"\noperation Text=\"New MD...\"\noperation Text=Stop"));

            string text = _output.ToString();
            Assert.Contains("  New MD... (NewMD) = visible, enabled", text);
            Assert.Contains("  Edit... (EditMD) = hidden", text);
            Assert.Contains("  Message = MaterialDesignerDataObject:", text);
            Assert.Contains("    CachedSystemTypeAbbr: MD", text);
            // The engineering data path is expected inside the Query Data dump, followed by a
            // space.
            Assert.Contains(Path.Combine("MD", "ENGD", "EngineeringData.xml") + " ", text);
            // New MD is listed as visible and enabled, yet running it is refused with a licence
            // message.
            Assert.Contains("error (line 4): The licence check 10700 refused 'New MD...'.", text);
            Assert.Contains("error (line 5): 'Stop' is not offered for the selection.", text);
        }

        [Fact]
        public void EachOperationIsOfferedAsItsCallbackSaysForAnMDCellAnotherCellAndNoCell()
        {
            _workbench.Select(Cell("MaterialDesigner"));
            // Without a geometry file, an MD cell offers New MD instead of Edit.
            Assert.Equal(new[] { "New MD...", "Query Data (Debug)" }, Offered());

            _workbench.Select(Cell("EngineeringData"));
            Assert.Empty(Offered());
            _workbench.Select(null);
            Assert.Empty(Offered());

            _workbench.Select(Cell("MaterialDesigner"));
            // Setting a geometry file replaces New MD with Edit; Stop is added only when the
            // selected cell's editor also runs, as it does for B.
            DataModelHelper.SetProperty(Context, MD(), "GeometryFilePath", "A.scdoc");
            Assert.Equal(new[] { "Edit...", "Query Data (Debug)" }, Offered());
            StartEditor();
            _workbench.Select(_workbench.FindCell(_workbench.FindSystem("B"), "MaterialDesigner"));
            DataModelHelper.SetProperty(Context, _session.MD("B"), "GeometryFilePath", "B.scdoc");
            Assert.Equal(new[] { "Edit...", "Query Data (Debug)", "Stop" }, Offered());
        }

        [Theory]
        [InlineData(typeof(Melmedex.MaterialDesigner.GUI.EditMD))]
        [InlineData(typeof(Melmedex.MaterialDesigner.GUI.NewMD))]
        public void EditAndNewMDBehindTheLicenceCheckReachTheCoresEditMD(Type operation)
        {
            _workbench.Select(Cell("MaterialDesigner"));
            var context = new GuiOperationContext(Context, _workbench.View, _workbench.View.Workspace);

            // The core's EditMD starts the editor, which does not connect; the refresh that follows finds it not running
            var failure = Assert.Throws<UserReadableFailureException>(() => ((IGuiOperation)Activator.CreateInstance(operation)).Invoke(context));
            Assert.Equal("RefreshFailed", failure.Message);

            var md = _workbench.Project.Bind<MaterialDesignerDataObject>(MD());
            Assert.False(md.IsRunning);
            // The attempt to start the editor left a callback data object with the MD's Guid in
            // the container keyed MaterialDesignerMagicKey, even though the editor does not run
            // afterwards.
            Assert.Contains(((DataObjectContainer)_workbench.Project.GetContainerObject(MD().Container, "MaterialDesignerMagicKey")).GetAllDataObjects(),
                o => o is SpaceClaimCallBackDataObject && ((SpaceClaimCallBackDataObject)o).Guid == md.Guid);
            Assert.Contains("Starting MD...", _workbench.View.Workspace.StatusLog);
            // The status line is empty again, while the log keeps the start message.
            Assert.Empty(_workbench.View.Workspace.Status);
        }

        [Fact]
        public void EditOfACellWithAFileAsksBeforeItRefreshesTheModifiedUpstreamData()
        {
            string file = Path.Combine(Path.GetTempPath(), "md_tests_" + Guid.NewGuid().ToString("N") + ".scdoc");
            File.WriteAllText(file, "");
            DataModelHelper.SetProperty(Context, MD(), "GeometryFilePath", file);
            _workbench.Select(Cell("MaterialDesigner"));
            // The queued No answers the upstream-data question, so Edit ends without starting the
            // editor; the one box shown must be that question.
            MessageBox.Answers.Enqueue(DialogResult.No);

            new Melmedex.MaterialDesigner.GUI.EditMD().Invoke(new GuiOperationContext(Context, _workbench.View, _workbench.View.Workspace));

            Assert.Equal("UpstreamDataModified", MessageBox.Shown.Single());
            Assert.False(_workbench.Project.Bind<MaterialDesignerDataObject>(MD()).IsRunning);
        }

        [Fact]
        public void TheExitFailsWhileAnEditorIsBusy()
        {
            // With no editor running, the exit succeeds.
            Assert.True(_workbench.Exit());

            var connection = StartEditor();
            // The busy flag on B's connection object is enough to make the exit refused until it
            // is cleared.
            connection.IsGeometryAppBusy = true;

            Assert.False(_workbench.Exit());
            Assert.Contains("exit refused: ", _output.ToString());

            connection.IsGeometryAppBusy = false;
            Assert.True(_workbench.Exit());
        }
    }
}
