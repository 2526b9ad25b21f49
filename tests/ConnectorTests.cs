/*
 * Tests the connector that the editor loads, driven in this process after Connect has returned
 * false, with RecordingCallback in the core's place logging every call it receives. Each test
 * builds small XML documents holding one Linear group, in metres, inside its own temporary folder.
 * OpenHelper is the usual start: the refused Connect, then helper creation, then opening a
 * document. Assertions read the callback's log, the files written, or the return codes, where 0
 * means success and -1 a failed open. Values pass through the helper in millimetres unless SetUnit
 * picks another length code, so a script's 30 is saved as 0.03.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using MELMEDEX.MaterialDesigner;
using MelmedexSCPlugin;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>Starting SpaceClaim from the core, and the connector inside SpaceClaim: begun after the refused
    /// Connect, in this process, with a recording callback in the core's place.</summary>
    public class ConnectorTests
    {
        /// <summary>
        /// A new GUID for each test instance keeps tests from reading each other's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "md_connector_" + Guid.NewGuid().ToString("N"));
        private readonly RecordingCallback _callback = new RecordingCallback();
        private readonly MaterialDesignerConnector _connector;

        public ConnectorTests()
        {
            Directory.CreateDirectory(_folder);
            // These two objects are created only for what their construction does; the references
            // are not kept.
            new PluginAddin();
            new MaterialDesignerAddIn();
            _connector = new MaterialDesignerConnector();
        }

        /// <summary>A document of the stand-in's plain format with one linear group (in metres).</summary>
        private string Document(string name, double length)
        {
            string path = Path.Combine(_folder, name + ".scdoc");
            // The value is in metres, so 0.01 is the Length that code 4 reports as 10 and that the
            // default reporting gives as 10 as well.
            new XElement("Document", new XElement("Group", new XAttribute("name", "Length"), new XAttribute("type", "Linear"), new XAttribute("value", length))).Save(path);
            return path;
        }

        private IMDHelper OpenHelper(string document)
        {
            // Connect returns false here; the helper is created directly from the connector
            // anyway.
            Assert.False(_connector.Connect());
            IMDHelper helper = _connector.CreateMaterialDesingerHelper(_callback);
            // 0 is OpenSCDOC's success code; a missing file gives -1, as the missing-document test
            // shows.
            Assert.Equal(0, helper.OpenSCDOC(document));
            return helper;
        }

        [Fact]
        public void EditMDStartsSpaceClaimWhichTheLicenceRefusesAndTheCellStaysAsItWas()
        {
            var wb = AddinLoadTests.LoadCore(new StringWriter());
            // The GUI assembly is loaded from the folder of the core's assembly, found through its
            // CodeBase path.
            wb.LoadAddinAssembly(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Addin).Assembly.CodeBase).LocalPath), "Melmedex.MaterialDesigner.GUI.dll"));
            // Project files go to the test's own folder, so the cell's files stay apart from other
            // tests.
            wb.Project.FileManager.ProjectFilesDirectoryPath = _folder;
            wb.CreateSystem("Material Designer", "A");
            var cell = wb.FindCell(wb.FindSystem("A"), "MaterialDesigner");
            var container = (DataContainerReference)wb.Project.GetProperty(cell, "DataContainer");
            // The state is taken before the edit so the test can show that the refused start
            // changes nothing.
            State before = GetComponentStateQuery.InvokeAndWait(wb.CommandManager.RootContext, cell).State;

            // The edit is asked for on the cell's container; since the editor never comes up, the
            // data object must not be marked as running.
            Melmedex.MaterialDesigner.Core.Commands.EditMDInvoker.InvokeAndWait(wb.CommandManager.RootContext, container, true, "");

            var md = wb.Project.Bind<MaterialDesignerDataObject>(Addin.GetDataReferenceFromContainer(wb.CommandManager.RootContext, container, "MaterialDesigner"));
            Assert.False(md.IsRunning);
            Assert.Equal(before, GetComponentStateQuery.InvokeAndWait(wb.CommandManager.RootContext, cell).State);
            // The executable is expected under the install directory from PathHelper, which falls
            // back to the environment variable and then to the host's base folder.
            Assert.True(File.Exists(Path.Combine(Melmedex.Addins.Infrastructure.StaticHelpers.PathHelper.InstallDirectory, "scdm", "SpaceClaim.exe")));
        }

        [Fact]
        public void BehindTheRefusedConnectInitializeCreatesTheTwoCommandsAndTheRibbonNamesThem()
        {
            Assert.False(_connector.Connect());

            // Initialize works without a successful Connect.
            _connector.Initialize();

            // Both commands are looked up by their full names, which the ribbon XML from
            // GetCustomUI has to repeat exactly.
            var save = SpaceClaim.Api.V17.Command.GetCommand("Melmedex.18.2.SaveProject");
            var update = SpaceClaim.Api.V17.Command.GetCommand("Melmedex.18.2.UpdateParameters");
            Assert.Equal("Save Project", save.Text);
            Assert.NotNull(update.Image);
            string ribbon = _connector.GetCustomUI();
            Assert.Contains("command=\"Melmedex.18.2.SaveProject\"", ribbon);
            Assert.Contains("command=\"Melmedex.18.2.UpdateParameters\"", ribbon);
        }

        [Fact]
        public void TheHelperOpensChangesRunsAScriptSavesExportsAndExitsCallingBack()
        {
            IMDHelper helper = OpenHelper(Document("part", 0.01));
            Assert.True(helper.IsConnected);

            bool assigned;
            // The first update also turns the document's Length group into a parameter, so the
            // callback gets onParameterCreated; the out flag reports that the value was assigned.
            Assert.Equal(0, helper.UpdateParameters(new Dictionary<string, double> { { "Length", 20 } }, out assigned));
            Assert.True(assigned);
            Assert.Contains("onParameterCreated(Length, 20)", _callback.Calls);

            string script = Path.Combine(_folder, "set.scscript");
            File.WriteAllText(script, "# millimetres\nLength = 30\n");
            Assert.Equal(0, helper.RunScript(script, false));
            // A script's change reaches the callback only when UpdateParameterValues reports it,
            // as onParameterChanged.
            helper.UpdateParameterValues();
            Assert.Contains("onParameterChanged(Length, 30)", _callback.Calls);

            string saved = Path.Combine(_folder, "saved.scdoc");
            Assert.Equal(0, helper.DoSave(saved));
            Assert.Contains("onFileSave(" + saved + ")", _callback.Calls);
            Assert.Equal("0.03", XElement.Load(saved).Element("Group").Attribute("value").Value);
            // The .stp target is expected to produce an XML file whose root format attribute is
            // Step.
            string exported = Path.Combine(_folder, "part.stp");
            Assert.Equal(0, helper.Export(exported));
            Assert.Equal("Step", XElement.Load(exported).Attribute("format").Value);

            // Exiting disconnects the helper, and onLogSCExit must be the last callback recorded.
            helper.ExitSpaceClaim();
            Assert.False(helper.IsConnected);
            Assert.Equal("onLogSCExit()", _callback.Calls.Last());
        }

        [Fact]
        public void OpeningAMissingDocumentReturnsTheFailureCodeAndTheSessionGoesOn()
        {
            Assert.False(_connector.Connect());
            IMDHelper helper = _connector.CreateMaterialDesingerHelper(_callback);

            // The failed open leaves the helper disconnected, yet the same helper still opens a
            // real document afterwards.
            Assert.Equal(-1, helper.OpenSCDOC(Path.Combine(_folder, "missing.scdoc")));

            Assert.False(helper.IsConnected);
            Assert.Equal(0, helper.OpenSCDOC(Document("other", 0.01)));
            helper.ExitSpaceClaim();
        }

        [Fact]
        public void AttachingToAFileWithNoWindowOpenAdoptsTheWorkbenchUnitsAndOpensTheFile()
        {
            Assert.False(_connector.Connect());
            IMDHelper helper = _connector.CreateMaterialDesingerHelper(_callback);
            // With this preference on, attaching asks the callback for the project's length unit,
            // which RecordingCallback answers with 4.
            helper.UpdateAllWB2ToSCPreferences(new Dictionary<string, object> { { "PID_SC_Use_WB_Units", true } });
            // With no active window, the attach has to open the file itself.
            SpaceClaim.Api.V17.Window.ActiveWindow = null;

            Assert.Equal(0, helper.AttachToGeometry(Document("attached", 0.01), "", 0));

            Assert.Contains("GetProjectLengthUnit()", _callback.Calls);
            Assert.True(helper.IsConnected);
            helper.ExitSpaceClaim();
        }

        /// <summary>
        /// Each row pairs a length code with the value expected for the 0.01 m group: 4 gives 10, 3
        /// gives 1, 9 gives 10000, 6 divides 0.01 by 0.0254 and 7 divides it by 0.3048, while 1 and
        /// 10 leave 0.01.
        /// </summary>
        [Theory]
        [InlineData(1, 0.01)]
        [InlineData(3, 1)]
        [InlineData(4, 10)]
        [InlineData(6, 0.01 / 0.0254)]
        [InlineData(7, 0.01 / 0.3048)]
        [InlineData(9, 10000)]
        [InlineData(10, 0.01)]
        public void SetUnitMapsWorkbenchLengthCodesToTheDocumentsUnits(int code, double expected)
        {
            IMDHelper helper = OpenHelper(Document("units", 0.01));

            // The second argument is 0 in every row; only the length code varies.
            helper.SetUnit(code, 0);
            helper.UpdateParameterValues();

            // Nine decimal places absorb the rounding of the divided values.
            Assert.Equal(expected, _callback.LastValue("onParameterChanged", "Length"), 9);
            helper.ExitSpaceClaim();
        }

        [Fact]
        public void UpdateParameters2TellsWhetherAValueChangedAndLeavesOtherNamesAlone()
        {
            IMDHelper helper = OpenHelper(Document("update", 0.01));
            bool succeeded, changed;

            // One unit code for each value, 4 in both places; Length 10 under code 4 equals the
            // document's 0.01 m, so nothing changes, and Width, which is no group of the document,
            // is left alone without making the call fail.
            Assert.Equal(0, helper.UpdateParameters2(new Dictionary<string, double> { { "Length", 10 }, { "Width", 5 } }, new[] { 4, 4 }, out succeeded, out changed));
            Assert.True(succeeded);
            Assert.False(changed);

            // 25 differs from the stored value, so changed becomes true and the next report shows
            // 25.
            Assert.Equal(0, helper.UpdateParameters2(new Dictionary<string, double> { { "Length", 25 } }, new[] { 4 }, out succeeded, out changed));
            Assert.True(succeeded);
            Assert.True(changed);
            helper.UpdateParameterValues();
            Assert.Equal(25, _callback.LastValue("onParameterChanged", "Length"), 9);
            helper.ExitSpaceClaim();
        }

        /// <summary>The core's side of the callback: records and prints each call.</summary>
        private class RecordingCallback : MarshalByRefObject, IMDCallback
        {
            /// <summary>
            /// Every callback in the order received; the tests check for an entry or look at the
            /// last one.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// The last double for each key made of the call and the name, such as
            /// "onParameterChanged:Length".
            /// </summary>
            private readonly Dictionary<string, double> _values = new Dictionary<string, double>();

            private void Record(string call, params object[] args)
            {
                // Arguments are joined through their own ToString, so a double 20 appears as "20",
                // matching "onParameterCreated(Length, 20)".
                string line = call + "(" + string.Join(", ", args) + ")";
                Console.WriteLine("callback: " + line);
                Calls.Add(line);
                // Only calls with two arguments whose second is a double are kept, which covers
                // the parameter-created and parameter-changed calls and their output-parameter
                // forms.
                if (args.Length == 2 && args[1] is double)
                    _values[call + ":" + args[0]] = (double)args[1];
            }

            /// <summary>
            /// Throws KeyNotFoundException when no such call has carried that name.
            /// </summary>
            public double LastValue(string call, string name) { return _values[call + ":" + name]; }

            public void onRaiseProjectWindow() { Record("onRaiseProjectWindow"); }
            public void onStateChange(int stateValue) { Record("onStateChange", stateValue); }
            public void onFileSave(string filename) { Record("onFileSave", filename); }
            public void onQueueFileForPostSCStopRemoval(string filePath) { Record("onQueueFileForPostSCStopRemoval", filePath); }
            public void onAllowProcessTermination(bool allowTermination) { Record("onAllowProcessTermination", allowTermination); }
            /// <summary>
            /// Hands back a fixed path in the temporary folder as the place for the closed
            /// document.
            /// </summary>
            public string onCloseSC(bool moveFileToBackup) { Record("onCloseSC", moveFileToBackup); return Path.Combine(Path.GetTempPath(), "md_connector_closed.scdoc"); }
            public void onParameterCreated(string parameterName, double parameterValue) { Record("onParameterCreated", parameterName, parameterValue); }
            public void onParameterChanged(string parameterName, double parameterValue) { Record("onParameterChanged", parameterName, parameterValue); }
            public void onParameterRemoved(string parameterName) { Record("onParameterRemoved", parameterName); }
            public int onSaveProject() { Record("onSaveProject"); return 0; }
            public void registerImportedFile(string filename) { Record("registerImportedFile", filename); }
            public void unregisterImportedFile(string filename) { Record("unregisterImportedFile", filename); }
            public string getCurrentWorkingDirectory() { Record("getCurrentWorkingDirectory"); return Path.GetTempPath(); }
            public void onBusyStateChange(int isBusy) { Record("onBusyStateChange", isBusy); }
            public string onGetUserFolderPath() { Record("onGetUserFolderPath"); return Path.GetTempPath(); }
            public string onGetPermanentFilesFolderPath() { Record("onGetPermanentFilesFolderPath"); return Path.GetTempPath(); }
            public void onRefreshInput() { Record("onRefreshInput"); }
            public bool DoesNeedRefresh() { Record("DoesNeedRefresh"); return false; }
            public void onCleanUpGeometryCell() { Record("onCleanUpGeometryCell"); }
            public string GetGeometryCellPreference(string preferenceName) { Record("GetGeometryCellPreference", preferenceName); return null; }
            /// <summary>
            /// 4 is the length code under which the unit theory reports 0.01 m as 10.
            /// </summary>
            public int GetProjectLengthUnit() { Record("GetProjectLengthUnit"); return 4; }
            public int GetProjectAngleUnit() { Record("GetProjectAngleUnit"); return 0; }
            public string GetWB2TemporaryFolder() { Record("GetWB2TemporaryFolder"); return Path.GetTempPath(); }
            public void onSetUnitInAddin(string unitSystemName) { Record("onSetUnitInAddin", unitSystemName); }
            public void onLogSCExit() { Record("onLogSCExit"); }
            public void PostSCErrorMessage(string message) { Record("PostSCErrorMessage", message); }
            public void PostSCWarningMessage(string message) { Record("PostSCWarningMessage", message); }
            public void BackupFile(string filename) { Record("BackupFile", filename); }
            public void onOutputParameterCreated(string parameterName, double parameterValue) { Record("onOutputParameterCreated", parameterName, parameterValue); }
            public void onOutputParameterChanged(string parameterName, double parameterValue) { Record("onOutputParameterChanged", parameterName, parameterValue); }
            public void onOutputParameterRemoved(string parameterName) { Record("onOutputParameterRemoved", parameterName); }
        }
    }
}
