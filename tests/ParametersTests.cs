/*
 * Runs the core's parameter commands as command lines against one Material Designer system, A, and
 * checks that the project's parameter table and the cell's parameter query stay in step. Each test
 * loads the core and GUI assemblies into a new workbench with its own temporary project files
 * directory. Most tests start from three parameters created by name: Len, shown in mm, Ang, an
 * angle, and Vol, an output. The design-point tests add design points and run the host's
 * update-all. They then check the output log, the files kept for each design point and the
 * interactivity flags of the core's update manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Addins.Infrastructure.Preferences;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Units;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.Queries;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>The core's parameter commands run by name as the host invokes them, and the host's design-point update.</summary>
    public class ParametersTests
    {
        /// <summary>
        /// This is the data reference argument for the Create, Change, Rename and Comment commands;
        /// RemoveParameter and RemoveAllParameters take the same reference as mdDataObjRef.
        /// </summary>
        private const string MD = "MaterialDesignerDataRef=@A:MaterialDesigner#MaterialDesigner";
        private readonly Workbench _workbench;
        private readonly StringWriter _output = new StringWriter();

        public ParametersTests()
        {
            _workbench = AddinLoadTests.LoadCore(_output);
            _workbench.LoadAddinAssembly(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Addin).Assembly.CodeBase).LocalPath), "Melmedex.MaterialDesigner.GUI.dll"));
            _workbench.Project.FileManager.ProjectFilesDirectoryPath = Path.Combine(Path.GetTempPath(), "md_tests_" + Guid.NewGuid().ToString("N"));
            _workbench.CreateSystem("Material Designer", "A");
        }

        private Project Project { get { return _workbench.Project; } }
        private DataContainerReference Container { get { return (DataContainerReference)Project.GetProperty(_workbench.FindCell(_workbench.FindSystem("A"), "MaterialDesigner"), "DataContainer"); } }

        /// <summary>The project's parameters by display text.</summary>
        private Dictionary<string, DataObject> Parameters()
        {
            var table = Project.Containers.Where(c => Project.GetContainerType(c) == "ParameterManager")
                .SelectMany(c => Project.AllDataObjects(c)).Where(o => o.TypeName == "Parameter");
            // ToDictionary throws if two parameters share a display text.
            return table.ToDictionary(p => (string)p.GetProperty("DisplayText"));
        }

        private Dictionary<string, DataReference> Query(string name)
        {
            // A null name returns every adapter of the container; a known name returns only that
            // one, and an unknown name returns an empty dictionary.
            return MaterialDesignerParameterQueryInvoker.InvokeAndWait(_workbench.CommandManager.RootContext, Container, name);
        }

        private void CreateLengthAngleAndOutput()
        {
            // The assertions depend on these arguments: Len's expression reads back as "2 [mm]"
            // and Ang's quantity name as Angle.
            _workbench.RunLine("CreateParameter " + MD + " Name=Len Access=eGeometryParameterInput Value=2 UnitType=1 Unit=4");
            _workbench.RunLine("CreateParameter " + MD + " Name=Ang Access=eGeometryParameterInput Value=30 UnitType=2 Unit=0");
            _workbench.RunLine("CreateParameter " + MD + " Name=Vol Access=eGeometryParameterOutput Value=5 UnitType=3 Unit=0");
        }

        [Fact]
        public void TheParameterCommandsByNameCreateChangeRenameCommentAndRemoveTheProjectsParameters()
        {
            CreateLengthAngleAndOutput();
            Assert.Equal(new[] { "Len", "Ang", "Vol" }, Parameters().Keys);
            Assert.Equal("2 [mm]", Parameters()["Len"].GetProperty("Expression"));
            Assert.Equal("Angle", Parameters()["Ang"].GetProperty("ValueQuantityName"));
            Assert.True((bool)Parameters()["Vol"].GetProperty("IsOutput"));

            _workbench.RunLine("ChangeParameter " + MD + " ParameterName=Len ParameterValue=3 UnitType=1 Unit=4");
            Assert.Equal("3 [mm]", Parameters()["Len"].GetProperty("Expression"));
            // The change also reaches the adapter the query returns, which now holds 3.
            Assert.Equal(3.0, ((Quantity)Project.GetProperty(Query("Len")["Len"], "Value")).Value);

            _workbench.RunLine("RenameParameter " + MD + " ParameterName=Ang NewName=Angle");
            Assert.Contains("Angle", Parameters().Keys);
            // After the rename, the query lists the new name where the old one was.
            Assert.Equal(new[] { "Len", "Angle", "Vol" }, Query(null).Keys);

            _workbench.RunLine("ParameterSetComment " + MD + " ParameterName=Angle Comment=\"cell angle\"");
            Assert.Equal("cell angle", Parameters()["Angle"].GetProperty("Description"));

            // RemoveParameter names its target with Name instead of ParameterName.
            _workbench.RunLine("RemoveParameter mdDataObjRef=@A:MaterialDesigner#MaterialDesigner Name=Vol");
            Assert.Equal(new[] { "Len", "Angle" }, Parameters().Keys);
            Assert.Equal(new[] { "Len", "Angle" }, Query(null).Keys);

            _workbench.RunLine("RemoveAllParameters mdDataObjRef=@A:MaterialDesigner#MaterialDesigner");
            Assert.Empty(Parameters());
            Assert.Empty(Query(null));
        }

        [Fact]
        public void TheParameterQueryGivesEveryAdapterOrTheNamedOne()
        {
            CreateLengthAngleAndOutput();
            Assert.Equal(3, Query(null).Count);
            var named = Assert.Single(Query("Ang"));
            Assert.Equal("Ang", Project.GetProperty(named.Value, "ParameterName"));
            Assert.Empty(Query("Nothing"));
        }

        [Fact]
        public void ASecondParameterOfOneNameIsNotCreated()
        {
            CreateLengthAngleAndOutput();
            // A duplicate name writes a null adapter reference to the output and leaves the count
            // at 3.
            _workbench.RunLine("CreateParameter " + MD + " Name=Len Access=eGeometryParameterInput Value=7 UnitType=1 Unit=4");
            Assert.Contains("ParameterAdapterReference = null", _output.ToString());
            Assert.Equal(3, Parameters().Count);
        }

        [Fact]
        public void ChangingAnOutputSetsItsAdaptersValueAndAnUnknownNameChangesNothing()
        {
            CreateLengthAngleAndOutput();
            // Changing an output passes Access=eGeometryParameterOutput along with the new value.
            _workbench.RunLine("ChangeParameter " + MD + " ParameterName=Vol ParameterValue=8 UnitType=3 Unit=0 Access=eGeometryParameterOutput");
            Assert.Equal(8.0, ((Quantity)Project.GetProperty(Query("Vol")["Vol"], "Value")).Value);

            // Unknown names are ignored by both change and rename without error, so the names and
            // Len's expression stay as they were.
            _workbench.RunLine("ChangeParameter " + MD + " ParameterName=Nothing ParameterValue=1 UnitType=1 Unit=4");
            _workbench.RunLine("RenameParameter " + MD + " ParameterName=Nothing NewName=Other");
            Assert.Equal(new[] { "Len", "Ang", "Vol" }, Parameters().Keys);
            Assert.Equal("2 [mm]", Parameters()["Len"].GetProperty("Expression"));
        }

        [Fact]
        public void UpdatingAllDesignPointsSetsEachOnesInputsAndKeepsTheAddinsFilesOfARetainedOne()
        {
            CreateLengthAngleAndOutput();
            // Two files go into dp0's MD/MD directory; the retained design point must keep only
            // the .scdoc model, not the log.
            var systemDirectory = Path.Combine(Project.FileManager.GetDesignPointDirectoryPath("dp0", true), "MD", "MD");
            Directory.CreateDirectory(systemDirectory);
            File.WriteAllText(Path.Combine(systemDirectory, "model.scdoc"), "model");
            File.WriteAllText(Path.Combine(systemDirectory, "scratch.log"), "log");
            // P1 and P2 are the host's names for Len and Ang in creation order, as the units in
            // the output show; only the first design point is retained.
            _workbench.RunLine("add-design-point P1=\"4 [mm]\" Retain=true");
            _workbench.RunLine("add-design-point P1=\"5 [mm]\"");

            _workbench.UpdateAllDesignPoints();

            string text = _output.ToString();
            Assert.Contains("DP1 (dp1, active, retained): {P1: 4 [mm], P2: 30 [degree]}", text);
            // The system's update is reported as failed for DP1, yet its model file is still kept.
            Assert.Contains("DP1 A:Material Designer failed: ", text);
            Assert.Contains("DP1 kept in dp1: " + Path.Combine("MD", "MD", "model.scdoc"), text);
            Assert.Contains("DP2 kept in dp2: none", text);
            Assert.Equal(new[] { "model.scdoc" }, Directory.GetFiles(Project.FileManager.GetDesignPointDirectoryPath("dp1", false), "*", SearchOption.AllDirectories).Select(Path.GetFileName));
            Assert.Empty(Directory.GetFiles(Project.FileManager.GetDesignPointDirectoryPath("dp2", false), "*", SearchOption.AllDirectories));
            // After the update, Len is back to 2, its value before the design points were added.
            Assert.Equal(2.0, ((Quantity)Project.GetProperty(Query("Len")["Len"], "Value")).Value);
        }

        [Fact]
        public void TheDesignPointUpdateManagerFollowsTheInteractivityPreferenceAndEndsTheUpdateAll()
        {
            // The core returns one shared manager, so IsInteractive carries over from one loop
            // pass to the next.
            var manager = Addin.GetDPUpdateMgr();
            var context = _workbench.CommandManager.RootContext;
            foreach (var option in new[] { "Interactive", "Default", "Batch", "Default" })
            {
                bool before = manager.IsInteractive;
                PreferenceHandler.SetPreference(context, "GeometryImportDPUpdateInteractiveOption", new[] { option });

                _workbench.UpdateAllDesignPoints();

                // Traced through the loop: Interactive gives true, Default keeps true, Batch gives
                // false, and the second Default keeps false.
                Assert.Equal(option == "Interactive" || (option == "Default" && before), manager.IsInteractive);
                // After each update-all, the update-all and optimized flags are both off again.
                Assert.False(manager.IsDPUpdateAll);
                Assert.False(manager.IsOptimized);
            }
        }
    }
}
