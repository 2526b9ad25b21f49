/*
 * Drives a Material Designer system through its life in a project: creation, connecting and
 * disconnecting an upstream Engineering Data cell, reset, delete and duplicate. It also checks
 * Addin's static helpers for data references and state conversion. Each test instance loads the
 * core and GUI add-ins into a new workbench with a GUID-named temporary files folder. Helpers go
 * from a system name to a cell, its DataContainer and the entity reference inside it, then to the
 * bound MaterialDesignerDataObject or EngineeringDataProvider. Status asks the schematic query for
 * the cell's State. The assembly attribute turns off parallel execution, so test classes in this
 * assembly never run their workbenches at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.EngineeringData;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.Commands;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.ProjectSchematic;
using Melmedex.ProjectSchematic.Queries;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MaterialDesigner.Tests
{
    /// <summary>A Material Designer system's life in the project, as the host runs it through both add-ins.</summary>
    public class SystemTests
    {
        private readonly Workbench _workbench;

        /// <summary>
        /// No system is created here; each test creates the systems it needs by name.
        /// </summary>
        public SystemTests()
        {
            _workbench = AddinLoadTests.LoadCore(new StringWriter());
            _workbench.LoadAddinAssembly(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Addin).Assembly.CodeBase).LocalPath), "Melmedex.MaterialDesigner.GUI.dll"));
            // A fresh GUID folder keeps each test's cell files apart.
            _workbench.Project.FileManager.ProjectFilesDirectoryPath = Path.Combine(Path.GetTempPath(), "md_tests_" + Guid.NewGuid().ToString("N"));
        }

        private Project Project { get { return _workbench.Project; } }
        /// <summary>
        /// The cast assumes the cell's DataContainer property holds a DataContainerReference.
        /// </summary>
        private DataContainerReference Container(string system, string cell) { return (DataContainerReference)Project.GetProperty(Cell(system, cell), "DataContainer"); }
        private DataReference Cell(string system, string cell) { return _workbench.FindCell(_workbench.FindSystem(system), cell); }
        /// <summary>
        /// Resolves the MaterialDesigner entity inside the named system's MaterialDesigner
        /// container.
        /// </summary>
        private DataReference MD(string system) { return Addin.GetDataReferenceFromContainer(_workbench.CommandManager.RootContext, Container(system, "MaterialDesigner"), "MaterialDesigner"); }
        private MaterialDesignerDataObject MDObject(string system) { return Project.Bind<MaterialDesignerDataObject>(MD(system)); }
        /// <summary>
        /// Runs GetComponentStateQuery against the cell and waits for its result.
        /// </summary>
        private State Status(string system) { return GetComponentStateQuery.InvokeAndWait(_workbench.CommandManager.RootContext, Cell(system, "MaterialDesigner")).State; }
        /// <summary>
        /// Resolves the EngineeringData entity in the system's own EngineeringData container. Its
        /// DataConnections keys are compared with the values of the MD object's
        /// UpstreamConnections.
        /// </summary>
        private EngineeringDataProvider Provider(string system) { return (EngineeringDataProvider)Project.GetObject(Addin.GetDataReferenceFromContainer(_workbench.CommandManager.RootContext, Container(system, "EngineeringData"), "EngineeringData")); }

        [Fact]
        public void CreatingASystemMakesTheMaterialDesignerCellJoinedToItsEngineeringData()
        {
            // A new system is expected to have a container of type Addin:MaterialDesigner whose
            // keyed container holds both the data object and a MatML31Provider. It should also
            // have an IsCreated attribute of "True" and the directory name MD. Its one upstream
            // connection must be a key in its own provider's DataConnections, and the cell must
            // start in NeedsUpdate.
            var system = _workbench.CreateSystem("Material Designer", "First");

            var container = Container("First", "MaterialDesigner");
            Assert.Equal("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", Project.GetContainerType(container));
            var objects = ((DataObjectContainer)Project.GetContainerObject(container, "MaterialDesignerMagicKey")).GetAllDataObjects().ToList();
            Assert.Contains(objects, o => o is MaterialDesignerDataObject);
            Assert.Contains(objects, o => o is MatML31Provider);
            Assert.Equal("True", DataModelHelper.GetProperty<Dictionary<string, string>>(_workbench.CommandManager.RootContext, system, "Attributes")["IsCreated"]);
            Assert.Equal("MD", MDObject("First").CachedUniqueSystemDirectory);

            var connection = Assert.Single(MDObject("First").UpstreamConnections);
            Assert.True(Provider("First").DataConnections.ContainsKey(connection.Value));
            Assert.Equal(State.NeedsUpdate, Status("First"));
        }

        [Fact]
        public void DataSourcesChangedTakesAndReleasesTheUpstreamConnections()
        {
            _workbench.CreateSystem("Material Designer", "First");
            _workbench.CreateSystem("Material Designer", "Second");
            // 0 is what ObjectStatesConvertBothWays expects for State.UpToDate, so the NeedsUpdate
            // seen after connecting comes from the connection itself.
            DataModelHelper.SetProperty(_workbench.CommandManager.RootContext, MD("First"), "ObjectState", 0);

            // Second's provider already holds one connection from its own cell. Connecting adds a
            // second connection to First's object and a matching second entry in that provider,
            // and the false call removes the added pair again.
            _workbench.Connect(Cell("Second", "EngineeringData"), Cell("First", "MaterialDesigner"), true);
            Assert.Equal(2, MDObject("First").UpstreamConnections.Count);
            Assert.Equal(2, Provider("Second").DataConnections.Count);
            Assert.Equal(State.NeedsUpdate, Status("First"));

            _workbench.Connect(Cell("Second", "EngineeringData"), Cell("First", "MaterialDesigner"), false);
            Assert.Single(MDObject("First").UpstreamConnections);
            Assert.Single(Provider("Second").DataConnections);
        }

        [Fact]
        public void SetStateLeavesTheStateWhileParametersAreOutOfDate()
        {
            _workbench.CreateSystem("Material Designer", "First");
            _workbench.CreateSystem("Material Designer", "Second");
            var context = _workbench.CommandManager.RootContext;
            DataModelHelper.SetProperty(context, MD("First"), "ObjectState", 0);
            // With AreParametersOutOfDate true, the same connection leaves ObjectState at 0
            // instead of moving the cell to NeedsUpdate.
            DataModelHelper.SetProperty(context, MD("First"), "AreParametersOutOfDate", true);

            _workbench.Connect(Cell("Second", "EngineeringData"), Cell("First", "MaterialDesigner"), true);
            Assert.Equal(0, MDObject("First").ObjectState);
        }

        [Fact]
        public void ResetGivesRefreshRequiredWithUpstreamDataAndOutdatedWithout()
        {
            _workbench.CreateSystem("Material Designer", "First");
            // While the system's own Engineering Data link exists, reset gives 3. After that link
            // is removed, the next reset gives 5 and no upstream connections remain.
            _workbench.ResetCell(Cell("First", "MaterialDesigner"));
            Assert.Equal(3, MDObject("First").ObjectState);

            _workbench.Connect(Cell("First", "EngineeringData"), Cell("First", "MaterialDesigner"), false);
            _workbench.ResetCell(Cell("First", "MaterialDesigner"));
            Assert.Equal(5, MDObject("First").ObjectState);
            Assert.Empty(MDObject("First").UpstreamConnections);
        }

        [Fact]
        public void DeleteRemovesTheSystemItsContainersAndItsConnections()
        {
            _workbench.CreateSystem("Material Designer", "First");
            _workbench.CreateSystem("Material Designer", "Second");
            _workbench.Connect(Cell("Second", "EngineeringData"), Cell("First", "MaterialDesigner"), true);
            var container = Container("First", "MaterialDesigner");

            // Deleting First removes its MaterialDesigner container and the connection First held
            // in Second's provider, leaving only Second's own. FindSystem then throws for the
            // name.
            _workbench.DeleteSystem(_workbench.FindSystem("First"));

            Assert.False(Project.HasContainer(container));
            Assert.Equal(new[] { MDObject("Second").UpstreamConnections.Values.Single() }, Provider("Second").DataConnections.Keys);
            Assert.Throws<Melmedex.Core.Commands.CommandException>(() => _workbench.FindSystem("First"));
        }

        [Fact]
        public void DuplicateGivesTheCopyItsOwnContainerGuidAndFolder()
        {
            _workbench.CreateSystem("Material Designer", "First");
            // The copy is expected to get a distinct container and Guid, the directory MD-1 rather
            // than First's MD, and one upstream connection of its own.
            _workbench.DuplicateSystem(_workbench.FindSystem("First"), "Copy");

            Assert.NotEqual(Container("First", "MaterialDesigner"), Container("Copy", "MaterialDesigner"));
            Assert.NotEqual(MDObject("First").Guid, MDObject("Copy").Guid);
            Assert.Equal("MD-1", MDObject("Copy").CachedUniqueSystemDirectory);
            Assert.Single(MDObject("Copy").UpstreamConnections);
        }

        [Fact]
        public void GetDataReferenceFromContainerFallsBackToTheSourceContainer()
        {
            _workbench.CreateSystem("Material Designer", "First");
            // Asking the MaterialDesigner container for EngineeringData yields a reference in the
            // system's EngineeringData container, so the lookup goes beyond the given container. A
            // name found nowhere gives null.
            var engineeringData = Addin.GetDataReferenceFromContainer(_workbench.CommandManager.RootContext, Container("First", "MaterialDesigner"), "EngineeringData");
            Assert.Equal(Container("First", "EngineeringData"), engineeringData.Container);
            Assert.Null(Addin.GetDataReferenceFromContainer(_workbench.CommandManager.RootContext, Container("First", "MaterialDesigner"), "NoSuchEntity"));
        }

        [Fact]
        public void ObjectStatesConvertBothWays()
        {
            // States 0 through 8 round-trip through State and back. An int outside that range,
            // such as 42, maps to State.Warning.
            for (int objectState = 0; objectState <= 8; objectState++)
                Assert.Equal(objectState, Addin.ConvertEnumState2IntObjectState(Addin.ConvertIntObjectState2EnumState(objectState)));
            Assert.Equal(State.Warning, Addin.ConvertIntObjectState2EnumState(42));
            Assert.Equal(0, Addin.ConvertEnumState2IntObjectState(State.UpToDate));
        }
    }
}
