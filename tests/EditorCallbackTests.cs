/*
 * Runs a host with an editor started through EditorSession and checks the by-name commands that
 * need that editor (UpdateMD, GenerateMD, SendCommand, RunScript), as well as the callbacks the
 * editor makes into the core. Most tests begin with OpenDocument, which starts First's editor with
 * a one-group document in the cell's MD folder and saves it there. GroupValue reads a group back
 * from the editor's active window, and Output returns only the text that one command line added to
 * the session's output. Script values are in millimetres and are stored in metres, so "Length = 3"
 * becomes 0.003.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.DataModel;
using Xunit;
using SC = SpaceClaim.Api.V17;

namespace MaterialDesigner.Tests
{
    /// <summary>Update, generate and scripts with a running editor, and the editor's callbacks into the core (file saved,
    /// state, busy, save project, close, messages): each begun behind the licence with an EditorSession.</summary>
    public class EditorCallbackTests
    {
        /// <summary>
        /// A new session for each test instance, with its own host, folder and output.
        /// </summary>
        private readonly EditorSession _s = new EditorSession();
        private IMDHelper _helper;
        private string _doc;

        /// <summary>
        /// The folder under the project files that holds the cell's editor files; the transfer file
        /// and the closed document are expected here.
        /// </summary>
        private string MDFolder { get { return Path.Combine(_s.Workbench.Project.FileManager.ProjectFilesDirectoryPath, "dp0", "MD", "MD"); } }

        /// <summary>The editor of First runs with a document of one linear group (2 mm), which it opened and saved.</summary>
        private void OpenDocument()
        {
            _helper = _s.StartEditor("First");
            _doc = Path.Combine(MDFolder, "First.scdoc");
            Directory.CreateDirectory(MDFolder);
            // 0.002 m, the value that GenerateMD is expected to write back out.
            new XElement("Document", new XElement("Group", new XAttribute("name", "Length"), new XAttribute("type", "Linear"), new XAttribute("value", 0.002))).Save(_doc);
            Assert.Equal(0, _helper.OpenSCDOC(_doc));
            // The save makes this document the cell's registered geometry file, as the save test
            // checks.
            Assert.Equal(0, _helper.DoSave(_doc));
        }

        /// <summary>A script file of the SpaceClaim stand-in (lines "group = value in mm").</summary>
        private string Script(string text)
        {
            // A GUID name lets several scripts sit in one folder.
            string path = Path.Combine(_s.Folder, Guid.NewGuid().ToString("N") + ".py");
            Directory.CreateDirectory(_s.Folder);
            File.WriteAllText(path, text);
            return path;
        }

        private string Output(string line)
        {
            // The output's length before the line runs, so only the newly added text is returned.
            int before = _s.Output.ToString().Length;
            _s.Workbench.RunLine(line);
            return _s.Output.ToString().Substring(before);
        }

        private double GroupValue(string name)
        {
            double value = 0;
            var type = SC.DimensionType.Linear;
            // Single throws unless exactly one group has the name; TryGetDimensionValue fills the
            // value and the type by ref.
            Assert.True(SC.Window.ActiveWindow.Groups.Single(g => g.Name == name).TryGetDimensionValue(ref value, ref type));
            return value;
        }

        [Fact]
        public void UpdateMDWritesTheEditorsMaterialRegistersItForTheProviderAndLeavesTheCellUpToDate()
        {
            OpenDocument();
            Assert.True(SC.Application.RunScript(Script("Length = 3")));  // the user changes the model in the editor

            _s.Workbench.RunLine("UpdateMD Container=@First:MaterialDesigner");

            var md = _s.MDObject("First");
            string transfer = Path.Combine(MDFolder, "MatML_out.xml");
            // The transfer file is registered on the data object and also as the transfer file of
            // the container's single provider.
            Assert.Equal(transfer, md.EngineeringDataTransfer.GetProperty<string>(_s.Context, "Location"));
            Assert.Equal("0.003", XDocument.Load(transfer).Descendants("Property").Single(p => (string)p.Attribute("name") == "Length").Attribute("value").Value);
            Assert.Equal(md.EngineeringDataTransfer, md.Container.GetDataObjectsByType<Melmedex.MaterialDesigner.Core.Commands.MatML31Provider>().Single().TransferFile);
            Assert.Contains("State = Healthy (0), wb2qh_uptodate", Output("status Cell=@First:MaterialDesigner"));
        }

        [Fact]
        public void GenerateMDHasTheEditorWriteTheMaterialOfItsDocument()
        {
            OpenDocument();

            _s.Workbench.RunLine("GenerateMD MaterialDesignerContainer=@First:MaterialDesigner");

            var material = XDocument.Load(Path.Combine(MDFolder, "MatML_out.xml")).Root.Element("Material");
            Assert.Equal("0.002", material.Elements("Property").Single().Attribute("value").Value);
            // Unlike UpdateMD, GenerateMD writes the file but registers no transfer reference.
            Assert.Null(_s.MDObject("First").EngineeringDataTransfer);
        }

        [Fact]
        public void SendCommandAndRunScriptRunInTheEditorAndItsNewDimensionBecomesACellParameter()
        {
            OpenDocument();

            _s.Workbench.RunLine("SendCommand MaterialDesignerContainer=@First:MaterialDesigner Command=\"Width = 4\"");
            _s.Workbench.RunLine("RunScript MaterialDesignerContainer=@First:MaterialDesigner ScriptFile=" + Script("Length = 5"));

            // "Width = 4", sent as a command, is stored as 0.004 m, and the parameters listing
            // shows it as an input of 4.
            Assert.Equal(0.004, GroupValue("Width"), 9);
            Assert.Equal(0.005, GroupValue("Length"), 9);
            Assert.Contains("\"Width\" input = 4", Output("parameters"));
        }

        [Fact]
        public void GenerateMDAndSendCommandOnACellWhoseEditorIsNotRunningEndInTheirOwnErrors()
        {
            // The system exists but no editor is started for it.
            _s.Workbench.CreateSystem("Material Designer", "First");

            Assert.Equal("Failed to update. Material Designer is not running.",
                Assert.Throws<UserReadableFailureException>(() => _s.Workbench.RunLine("GenerateMD MaterialDesignerContainer=@First:MaterialDesigner")).Message);
            // SendCommand starts an edit for the script, which SpaceClaim does not connect to; running the script then fails
            Assert.ThrowsAny<Exception>(() => _s.Workbench.RunLine("SendCommand MaterialDesignerContainer=@First:MaterialDesigner Command=\"Width = 4\""));
            Assert.False(_s.MDObject("First").IsRunning);
        }

        [Fact]
        public void TheEditorSavingItsDocumentMakesItTheCellsRegisteredGeometryFileAndTellsTheEditorItsFolder()
        {
            OpenDocument();

            var md = _s.MDObject("First");
            Assert.Equal(_doc, md.GeometryFilePath);
            Assert.Equal(_doc, md.GeomFileReference.GetProperty<string>(_s.Context, "Location"));
            // After the save, the add-in's ActiveDirectory is the cell's MD folder.
            Assert.Equal(MDFolder, SC.Extensibility.AddIn.GetInstance<MELMEDEX.MaterialDesigner.MaterialDesignerAddIn>().ActiveDirectory);
        }

        [Fact]
        public void StateChangesFromTheEditorSetTheCellsState()
        {
            OpenDocument();
            // The core-side callback the session holds for First, so the test can act as the
            // editor.
            var callback = _s.Callback("First");

            // Editor codes map to host states: 1 to Error (4), 2 to Pending (2) and 0 to Healthy
            // (0).
            callback.onStateChange(1);
            Assert.Contains("State = Error (4)", Output("status Cell=@First:MaterialDesigner"));
            callback.onStateChange(2);
            Assert.Contains("State = Pending (2)", Output("status Cell=@First:MaterialDesigner"));
            callback.onStateChange(0);
            Assert.Contains("State = Healthy (0)", Output("status Cell=@First:MaterialDesigner"));
        }

        [Fact]
        public void WhileTheEditorIsBusyItsCommandsAndTheExitAreRefused()
        {
            OpenDocument();

            // While the editor reports busy, Exit returns false and prints a refusal, UpdateMD
            // throws ApplicationBusyException, and IsGeomCellUpdating stays false.
            _s.Callback("First").onBusyStateChange(1);
            Assert.False(_s.Workbench.Exit());
            Assert.Contains("exit refused: ", _s.Output.ToString());
            Assert.ThrowsAny<Exception>(() => _s.Workbench.RunLine("GenerateMD MaterialDesignerContainer=@First:MaterialDesigner"));
            Assert.Throws<ApplicationBusyException>(() => _s.Workbench.RunLine("UpdateMD Container=@First:MaterialDesigner"));
            Assert.False(_s.MDObject("First").IsGeomCellUpdating);

            // Once the busy state is cleared, Exit succeeds.
            _s.Callback("First").onBusyStateChange(0);
            Assert.True(_s.Workbench.Exit());
        }

        [Fact]
        public void TheEditorAsksTheHostToSaveTheProjectWhereItIsKept()
        {
            OpenDocument();
            // Before the project has a saved location, the editor's save request fails with
            // CommandException.
            Assert.Throws<CommandException>(() => _helper.SaveProject());

            string folder = Path.Combine(_s.Folder, "saved");
            _s.Workbench.SaveProject(folder);
            // The file is deleted so the check below can pass only if the editor's request saved
            // the project again.
            File.Delete(Path.Combine(folder, "project.wbpj"));
            _helper.SaveProject();

            Assert.True(File.Exists(Path.Combine(folder, "project.wbpj")));
        }

        [Fact]
        public void ClosingTheEditorsWindowSavesTheChangedDocumentWhereTheCoreSaysAndEndsTheSession()
        {
            OpenDocument();
            Assert.True(SC.Application.RunScript(Script("Length = 7")));

            // Deleting the window acts as closing it: the changed document is saved as MD.scdoc in
            // the MD folder, First.scdoc is removed, and the session ends.
            SC.Window.ActiveWindow.Delete();

            var md = _s.MDObject("First");
            Assert.Equal(Path.Combine(MDFolder, "MD.scdoc"), md.GeometryFilePath);
            Assert.Equal("0.007", XDocument.Load(md.GeometryFilePath).Root.Element("Group").Attribute("value").Value);
            Assert.False(File.Exists(_doc));
            Assert.False(md.IsRunning);
        }

        [Fact]
        public void TheEditorsErrorsAndWarningsArePostedToTheHost()
        {
            _helper = _s.StartEditor("First");
            _doc = Path.Combine(_s.Folder, "First.scdoc");
            Directory.CreateDirectory(_s.Folder);
            // An empty document in the session folder, opened without the save that OpenDocument
            // does.
            new XElement("Document").Save(_doc);
            Assert.Equal(0, _helper.OpenSCDOC(_doc));

            _s.Workbench.RunLine("GenerateMD MaterialDesignerContainer=@First:MaterialDesigner");  // the editor has no folder to write to
            _s.Callback("First").PostSCWarningMessage("Volume suppressed");

            // The failed generation arrives as an Error message from MDAddin, and the posted
            // warning arrives as a Warning.
            Assert.Contains("  message Error (MDAddin): Update failed.", _s.Output.ToString());
            Assert.Contains("  message Warning (MDAddin): Volume suppressed", _s.Output.ToString());
        }
    }
}
