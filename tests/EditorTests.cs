/*
 * Drives a running editor through the core's commands and callbacks and checks the project side:
 * parameters, object state, running flag, saved model files and the work directory. Each test gets
 * a new EditorSession, because xUnit makes a new class instance for each test. It opens a small
 * XML document in the editor, usually runs a script that sets the document's Length group, and
 * then runs a command line or calls a callback. Dispose closes every editor that is still
 * connected. Helpers read the project's parameters by display text and capture console output
 * around an action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.Units;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.MaterialDesigner.Core;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>The editor session behind the licence: Edit, Stop, Exit, RefreshMD, the editor's model saved
    /// (GetGeometryFile, project save) and the document's parameters reaching the project, each begun with
    /// EditorSession.</summary>
    public class EditorTests : IDisposable
    {
        private readonly EditorSession _s = new EditorSession();
        /// <summary>
        /// Every editor a test starts is listed here so Dispose can close it.
        /// </summary>
        private readonly List<IMDHelper> _editors = new List<IMDHelper>();

        /// <summary>Closes the documents the tests left open, without calling back, so that later sessions do not see them.</summary>
        public void Dispose()
        {
            // Only connected helpers are exited, so an editor that a test has already ended is
            // skipped.
            foreach (IMDHelper helper in _editors.Where(h => h.IsConnected))
            {
                helper.AllowCallBacks(false);
                helper.ExitSpaceClaim();
            }
        }

        /// <summary>A document of the stand-in's format with one linear group (in metres).</summary>
        private string Document(string name, double metres)
        {
            // The folder is created here because it does not exist until the first document is
            // written.
            Directory.CreateDirectory(_s.Folder);
            string path = Path.Combine(_s.Folder, name + ".scdoc");
            // The saved file is <Document><Group name="Length" type="Linear"
            // value="…"/></Document>, with the value written in metres, e.g. 0.002 for the 2 mm
            // every editor starts with.
            new XElement("Document", new XElement("Group", new XAttribute("name", "Length"), new XAttribute("type", "Linear"), new XAttribute("value", metres))).Save(path);
            return path;
        }

        private string Script(string text)
        {
            // A random file name keeps several scripts in one test from overwriting each other.
            string path = Path.Combine(_s.Folder, Guid.NewGuid().ToString("N") + ".scscript");
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The system's editor running with a document open.</summary>
        private IMDHelper Editor(string system)
        {
            IMDHelper helper = _s.StartEditor(system);
            _editors.Add(helper);
            // OpenSCDOC must return 0; each document opened here starts with a Length of 0.002 m.
            Assert.Equal(0, helper.OpenSCDOC(Document(system, 0.002)));
            return helper;
        }

        /// <summary>The value of the active document's group, in the window's user units.</summary>
        private static double GroupValue(string name)
        {
            var window = SpaceClaim.Api.V17.Window.ActiveWindow;
            double value = 0;
            var type = SpaceClaim.Api.V17.DimensionType.Linear;
            // Single throws unless exactly one group has this name, and the assertion fails if no
            // linear value can be read.
            Assert.True(window.Groups.Single(g => g.Name == name).TryGetDimensionValue(ref value, ref type));
            // The dimension value comes in metres; multiplied by the window's length
            // ConversionFactor it is in user units, so a script's "Length = 5" reads back as 5.
            return value * window.Units.Length.ConversionFactor;
        }

        /// <summary>The project's parameters by display text.</summary>
        private Dictionary<string, DataObject> Parameters()
        {
            var project = _s.Workbench.Project;
            // ToDictionary throws if two parameters share a display text, so a duplicate fails the
            // test instead of being hidden.
            return project.Containers.Where(c => project.GetContainerType(c) == "ParameterManager")
                .SelectMany(c => project.AllDataObjects(c)).Where(o => o.TypeName == "Parameter")
                .ToDictionary(p => (string)p.GetProperty("DisplayText"));
        }

        private string Console(Action action)
        {
            // The previous writer is restored in finally, so an action that throws does not leave
            // console output redirected for later code.
            var console = System.Console.Out;
            var captured = new StringWriter();
            System.Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(console);
            }
            return captured.ToString();
        }

        [Fact]
        public void EditMDOnACellWhoseEditorRunsActivatesItAndStartsNoSecondSession()
        {
            Editor("First");
            var callback = _s.Callback("First");

            // EditMD on a cell whose editor already runs only reports to the console; the same
            // callback object staying registered shows that no new session replaced it.
            string console = Console(() => _s.Workbench.RunLine("EditMD MaterialDesignerContainer=@First:MaterialDesigner"));

            Assert.Contains("SpaceClaim: brought to front", console);
            Assert.Same(callback, _s.Callback("First"));
            Assert.True(_s.MDObject("First").IsRunning);
        }

        [Fact]
        public void TheDocumentsDimensionChangesReachTheCallbackHelperWhichCreatesChangesAndRemovesTheCellsParameters()
        {
            IMDHelper helper = Editor("First");

            // The script changes the document's Length, and the editor reports this back through
            // the callback, which creates the project parameter with value 5.
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));
            Assert.Equal(5.0, ((Quantity)Parameters()["Length"].GetProperty("Value")).Value);

            // The callback is called directly, as the editor would call it, and it updates the
            // existing parameter instead of adding one.
            _s.Callback("First").onParameterChanged("Length", 7);
            Assert.Equal(7.0, ((Quantity)Parameters()["Length"].GetProperty("Value")).Value);

            _s.Callback("First").onParameterRemoved("Length");
            // Length was the only parameter, so removing it leaves the table empty.
            Assert.Empty(Parameters());
        }
            [Fact]
        public void StopRefusesAnEditorThatMayNotBeTerminatedBeforeItRemovesTheSessionsParametersOrRestoresTheState()
        {
            IMDHelper helper = Editor("First");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));
            // The state is captured after the script, so the checks below compare against what
            // Stop must leave untouched.
            int state = _s.MDObject("First").ObjectState;
            // Marks the editor as not to be terminated; Stop must then throw
            // ApplicationBusyException before it changes anything.
            _s.Callback("First").onAllowProcessTermination(false);

            Assert.Throws<Melmedex.Core.Commands.ApplicationBusyException>(() => _s.Workbench.RunLine("Stop MaterialDesignerContainer=@First:MaterialDesigner"));

            Assert.Single(Parameters());
            Assert.Equal(state, _s.MDObject("First").ObjectState);
            Assert.True(_s.MDObject("First").IsRunning);
        }

        [Fact]
        public void RefreshMDPushesTheParametersToTheEditorAndBringsTheUpstreamMaterialIntoTheMDFolder()
        {
            IMDHelper helper = Editor("First");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));
            // The change is made on the project side only, so the MD object flags its parameters
            // as out of date until something pushes them to the editor.
            _s.Workbench.RunLine("ChangeParameter MaterialDesignerDataRef=@First:MaterialDesigner#MaterialDesigner ParameterName=Length ParameterValue=9 UnitType=1 Unit=-1");
            Assert.True(_s.MDObject("First").AreParametersOutOfDate);

            _s.Workbench.RunLine("RefreshMD Container=@First:MaterialDesigner");

            // The refresh has written 9 into the document's Length group; the tolerance of 9
            // digits absorbs the unit conversion.
            Assert.Equal(9.0, GroupValue("Length"), 9);
            Assert.False(_s.MDObject("First").AreParametersOutOfDate);
            // Exactly one file whose name starts with "material" must be in the cell's work
            // directory after the refresh.
            Assert.Single(Directory.GetFiles(Addin.GetMDAddinWorkDirectory(_s.Context, _s.Container("First"), null), "material*"));
            // The pushed value changed the document, so the editor reports that it needs saving
            // (1).
            Assert.Equal(1, helper.GetNeedSaving());
            Assert.True(_s.MDObject("First").IsRunning);
        }

        [Fact]
        public void GetGeometryFileSavesTheRunningEditorsModelFirst()
        {
            IMDHelper helper = Editor("First");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));

            // GetGeometryFile must first save the editor's unsaved model, then write
            // "GeometryFilePath = <path>" to the output.
            _s.Workbench.RunLine("GetGeometryFile Container=@First:MaterialDesigner");

            // The path is resolved the same way the core resolves it, so it must match the output,
            // the editor's model file and the object's property.
            string saved = Addin.ResolveTargetFilePath(_s.Context, _s.Container("First"), null);
            Assert.Contains("GeometryFilePath = " + saved, _s.Output.ToString());
            Assert.Equal(saved, helper.GetModelFile());
            Assert.Equal(saved, _s.MDObject("First").GeometryFilePath);
            Assert.Equal(0, helper.GetNeedSaving());
        }

        [Fact]
        public void ProjectSaveWithTheEditorRunningSavesTheEditorsModelThroughTheSaveCommand()
        {
            IMDHelper helper = Editor("First");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));

            // Saving the project must make the editor save its model to the cell's target file.
            _s.Workbench.RunLine("save-project Path=" + Path.Combine(_s.Folder, "saved"));

            string saved = Addin.ResolveTargetFilePath(_s.Context, _s.Container("First"), null);
            Assert.Equal(saved, helper.GetModelFile());
            Assert.Equal(0, helper.GetNeedSaving());
            // Reads the saved XML directly: the value is in metres, and in user units it must be
            // the 5 the script set.
            double metres = (double)XElement.Load(saved).Element("Group").Attribute("value");
            Assert.Equal(5.0, metres * SpaceClaim.Api.V17.Window.ActiveWindow.Units.Length.ConversionFactor, 9);
        }

        [Fact]
        public void ExitSavesTheEditorsModelIntoTheCellAndEndsTheSession()
        {
            IMDHelper helper = Editor("Second");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));

            // This test uses a second system name; the assertion message carries the path and the
            // workbench output to show why a file is missing.
            _s.Workbench.RunLine("Exit MaterialDesignerContainer=@Second:MaterialDesigner");

            var md = _s.MDObject("Second");
            Assert.False(md.IsRunning);
            Assert.True(File.Exists(md.GeometryFilePath), md.GeometryFilePath + "|" + _s.Output);
        }

        [Fact]
        public void PushingTheParametersToTheEditorSetsTheDocumentsValuesAndReportsSuccessWithoutChangedValues()
        {
            IMDHelper helper = Editor("First");
            Assert.Equal(0, helper.RunScript(Script("Length = 5"), false));
            _s.Workbench.RunLine("ChangeParameter MaterialDesignerDataRef=@First:MaterialDesigner#MaterialDesigner ParameterName=Length ParameterValue=4 UnitType=1 Unit=-1");

            // Calls the core directly instead of through a command; the result object and the
            // static LastParameterUpdateSucceeded flag both record the outcome.
            var result = Addin.PushParametersToGeometryEditor(_s.Context, _s.MD("First"));

            Assert.True(result.ParameterUpdateSucceeded);
            // Success is reported with ParameterValueChanged false, even though the document's
            // Length now reads 4.
            Assert.False(result.ParameterValueChanged);
            Assert.True(Addin.LastParameterUpdateSucceeded);
            Assert.Equal(4.0, GroupValue("Length"), 9);
            Assert.False(_s.MDObject("First").AreParametersOutOfDate);
        }

        /// <summary>
        /// Only a name with a non-empty stem before the extension counts, in any letter case:
        /// "/p/MD/First.SCDOC" passes, while ".scdoc", a trailing ".1", an empty name and null all
        /// fail.
        /// </summary>
        [Theory]
        [InlineData("a.scdoc", true)]
        [InlineData("/p/MD/First.SCDOC", true)]
        [InlineData("First.scdoc.1", false)]
        [InlineData(".scdoc", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void OnlyANameEndingInScdocIsAnEditorFile(string name, bool expected)
        {
            Assert.Equal(expected, Addin.IsGeometryFileSCDOC(name));
        }

        [Fact]
        public void SaveModelRefusesACellWithoutARunningEditor()
        {
            // The system is created without StartEditor, so no editor is registered for it.
            _s.Workbench.CreateSystem("Material Designer", "First");

            var ex = Assert.Throws<Exception>(() => Addin.saveModel(_s.Context, _s.MD("First"), null, true));
            // The exact message is compared, so any change to its wording breaks this test.
            Assert.Equal("SC is not running. Cannot save the model", ex.Message);
        }

        [Fact]
        public void SaveModelLeavesAnUnchangedModelThatIsAlreadyTheCellsFileAsItIs()
        {
            IMDHelper helper = Editor("First");
            // The first save writes the model to the cell's file, and its write time is recorded.
            string saved = Addin.saveModel(_s.Context, _s.MD("First"), null, true);
            DateTime written = File.GetLastWriteTimeUtc(saved);
            // The pause lets a second write show up as a changed last-write time, since file
            // timestamps have limited resolution.
            System.Threading.Thread.Sleep(20);

            // With no changes since the first save and the file already the cell's, the second
            // call returns the same path without writing.
            Assert.Equal(saved, Addin.saveModel(_s.Context, _s.MD("First"), null, true));
            Assert.Equal(written, File.GetLastWriteTimeUtc(saved));
            Assert.Equal(0, helper.GetNeedSaving());
        }

        [Fact]
        public void TheEditorsOutputParametersBecomeTheCellsOutputParametersAndTheSessionsOnesGoWithTheSession()
        {
            Editor("First");
            var callback = _s.Callback("First");

            // An output parameter reported by the editor becomes a project parameter flagged
            // IsOutput.
            callback.onOutputParameterCreated("Volume", 2);
            Assert.True((bool)Parameters()["Volume"].GetProperty("IsOutput"));
            callback.onOutputParameterChanged("Volume", 3);
            // The changed value is read through the cell's parameter query, from the adapter named
            // Volume.
            var adapter = Melmedex.MaterialDesigner.Core.Queries.MaterialDesignerParameterQueryInvoker.InvokeAndWait(_s.Context, _s.Container("First"), "Volume")["Volume"];
            Assert.Equal(3.0, ((Quantity)_s.Workbench.Project.GetProperty(adapter, "Value")).Value);
            callback.onOutputParameterRemoved("Volume");
            Assert.Empty(Parameters());

            // An input created during the session is removed again by
            // RemoveParametersCreatedDuringTheSession, leaving the table empty.
            callback.onParameterCreated("Width", 1);
            callback.RemoveParametersCreatedDuringTheSession();
            Assert.Empty(Parameters());
        }
    }
}
