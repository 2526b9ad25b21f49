/*
 * Exercises how a Material Designer cell survives saving, opening and file changes. Each test gets
 * a fresh workbench with the core and GUI add-in assemblies loaded, a private temporary folder as
 * the project-files directory, and one system named First. Two helpers resolve First's cell to its
 * MaterialDesigner entity and bind it to the typed data object. Each test drives the workbench
 * through commands, save/open or direct property writes, then reads that object back. The tests
 * cover moving a saved project to another folder, repairing a geometry file, migrating a project
 * marked with an older add-in version, opening a folder that holds nothing, unit-system changes,
 * and how the geometry path is stored relative to the project files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.DataModel;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>Saving and opening the project through the add-ins' persistence, and the framework's events.</summary>
    public class ProjectTests
    {
        private readonly Workbench _workbench;
        /// <summary>
        /// A GUID-suffixed name under the temp directory gives each test instance its own tree. The
        /// work folder, saved copies and moved copies all live beneath it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "md_project_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from this same state. The GUI
        /// assembly is found beside the core add-in assembly via its CodeBase URI. The files
        /// directory is set before CreateSystem, so the repair test's paths resolve under
        /// _folder/work.
        /// </summary>
        public ProjectTests()
        {
            _workbench = AddinLoadTests.LoadCore(new StringWriter());
            _workbench.LoadAddinAssembly(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Addin).Assembly.CodeBase).LocalPath), "Melmedex.MaterialDesigner.GUI.dll"));
            _workbench.Project.FileManager.ProjectFilesDirectoryPath = Path.Combine(_folder, "work");
            _workbench.CreateSystem("Material Designer", "First");
        }

        /// <summary>
        /// Each call repeats the lookup from system name to cell, DataContainer and entity
        /// reference, so calls made after OpenProject resolve against the reopened project.
        /// </summary>
        private DataReference MD()
        {
            var cell = _workbench.FindCell(_workbench.FindSystem("First"), "MaterialDesigner");
            return Addin.GetDataReferenceFromContainer(_workbench.CommandManager.RootContext, (DataContainerReference)_workbench.Project.GetProperty(cell, "DataContainer"), "MaterialDesigner");
        }

        /// <summary>
        /// Tests call this again after each operation instead of keeping the bound object.
        /// </summary>
        private MaterialDesignerDataObject MDObject() { return _workbench.Project.Bind<MaterialDesignerDataObject>(MD()); }

        [Fact]
        public void AProjectSavedAndOpenedFromAnotherFolderBringsTheCellBackWithItsFilesThere()
        {
            // Sets a relative geometry path and remembers the Guid, then saves and moves the whole
            // saved folder. The expected paths below therefore point into "moved", never "saved".
            _workbench.RunLine("set-geometry-file Cell=@First:MaterialDesigner Path=dp0/MD/MD/First.scdoc");
            string guid = MDObject().Guid;
            _workbench.SaveProject(Path.Combine(_folder, "saved"));
            Directory.Move(Path.Combine(_folder, "saved"), Path.Combine(_folder, "moved"));

            _workbench.OpenProject(Path.Combine(_folder, "moved"));

            // Saved geometry is expected under project_files inside the project folder, keeping
            // the dp0/MD/MD part set above.
            string expected = Path.Combine(_folder, "moved", "project_files", "dp0", "MD", "MD", "First.scdoc");
            Assert.Equal(guid, MDObject().Guid);
            Assert.Equal(expected, MDObject().GeometryFilePath);
            Assert.Equal(expected, _workbench.Project.GetProperty(MDObject().GeomFileReference, "Location"));
            Assert.True(File.Exists(expected));
            // Beyond the paths, the container keyed MaterialDesignerMagicKey must again hold
            // exactly one MatML31Provider, and the object exactly one upstream connection.
            // Reopening therefore neither loses nor duplicates them.
            var container = (DataObjectContainer)_workbench.Project.GetContainerObject(MD().Container, "MaterialDesignerMagicKey");
            Assert.Single(container.GetDataObjectsByType<Melmedex.MaterialDesigner.Core.Commands.MatML31Provider>());
            Assert.Single(MDObject().UpstreamConnections);
        }

        [Fact]
        public void ARepairedGeometryFileIsClaimedByTheCellThatUsesIt()
        {
            _workbench.RunLine("set-geometry-file Cell=@First:MaterialDesigner Path=dp0/MD/MD/First.scdoc");
            // from is the absolute path, which is the key form checked in unclaimedRepairedFiles
            // below.
            string from = MDObject().GeometryFilePath;

            // After the rename, the cell's path follows the new name under the work folder, and
            // the old path is no longer left unclaimed.
            _workbench.RunLine("repair-file From=dp0/MD/MD/First.scdoc To=dp0/MD/MD/Moved.scdoc");

            Assert.Equal(Path.Combine(_folder, "work", "dp0", "MD", "MD", "Moved.scdoc"), MDObject().GeometryFilePath);
            Assert.False(Addin.StaticHelper.unclaimedRepairedFiles.ContainsKey(from));
        }

        [Fact]
        public void AProjectOfAnOlderVersionIsMigratedByTheRegisteredHandler()
        {
            _workbench.SaveProject(Path.Combine(_folder, "old"));
            string path = Path.Combine(_folder, "old", Workbench.ProjectFileName);
            var file = XElement.Load(path);
            file.Elements("Addin").Single(a => (string)a.Attribute("Id") == typeof(Addin).FullName).SetAttributeValue("Version", "16.2.0.0");
            file.Descendants("Object").Single(o => (string)o.Attribute("Type") == "MaterialDesigner")
                .Add(new XElement("Property", new XAttribute("Name", "GeometryImportParameters"), new XElement("Value", new XAttribute("Class", "System.String, mscorlib"), "True")));
            file.Save(path);

            _workbench.OpenProject(Path.Combine(_folder, "old"));

            Assert.Equal("CADImportParameterType_Independent", _workbench.Project.GetProperty(MD(), "GeometryImportParameters"));
        }

        [Fact]
        public void OpeningAFolderWithoutAProjectLeavesTheCurrentOne()
        {
            // The message is checked for "holds no saved project". The last check shows First's
            // data object is still reachable after the failed open.
            var error = Assert.Throws<Melmedex.Core.Commands.CommandException>(() => _workbench.OpenProject(Path.Combine(_folder, "nothing")));
            Assert.Contains("holds no saved project", error.Message);
            Assert.NotNull(MDObject());
        }

        [Fact]
        public void TheUnitSystemChangeReachesTheUnitsTheAddinReads()
        {
            // The units are set by command and read back through Addin's helpers from the root
            // context.
            _workbench.RunLine("unit-system Length=mm Angle=degree");
            Assert.Equal("mm", Addin.GetLengthUnit(_workbench.CommandManager.RootContext));
            Assert.Equal("degree", Addin.GetAngleUnit(_workbench.CommandManager.RootContext));
        }

        [Fact]
        public void TheGeometryPathIsKeptRelativeToTheProjectFilesAndFollowsTheDesignPoint()
        {
            // A path under the files directory is stored relative to it: files/dp0/MD/a.scdoc is
            // stored as dp0/MD/a.scdoc.
            var md = MDObject();
            string files = _workbench.Project.FileManager.ProjectFilesDirectoryPath;
            md.GeometryFilePath = Path.Combine(files, "dp0", "MD", "a.scdoc");
            Assert.Equal(Path.Combine("dp0", "MD", "a.scdoc"), md._geometryFileRelativePath);

            // The getter does not simply join the stored path: dp3/MD/a.scdoc written directly
            // reads back as files/dp0/MD/a.scdoc.
            md._geometryFileRelativePath = Path.Combine("dp3", "MD", "a.scdoc");
            Assert.Equal(Path.Combine(files, "dp0", "MD", "a.scdoc"), md.GeometryFilePath);

            // A path outside the files directory comes back unchanged. The separator helper turns
            // \a\b//c.scdoc into /a/b/c.scdoc, replacing backslashes and collapsing the doubled
            // slash.
            md.GeometryFilePath = "/elsewhere/b.scdoc";
            Assert.Equal("/elsewhere/b.scdoc", md.GeometryFilePath);
            Assert.Equal("/a/b/c.scdoc", Addin.EnsureCorrectOSPathSeparators("\\a\\b//c.scdoc"));
        }
    }
}
