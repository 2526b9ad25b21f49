/*
 * Builds a workbench with the core and GUI add-in assemblies loaded and a temporary project folder
 * of its own, then lets a test create a Material Designer system and register a running editor for
 * it. StartEditor fills the core's static helper tables under the cell's Guid in a fixed order:
 * the callback helper first, then the connector's helper made from that callback, then a
 * connection object that holds the helper. The lookups (Container, MD, MDObject, Callback) find a
 * system's MaterialDesigner cell by name each time they are called, so they work only after that
 * system exists. The tables belong to Addin.StaticHelper, which is reached through the type, so
 * every session in the process shares them.
 */
using System;
using System.IO;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Host;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.MaterialDesigner.Core;
using Melmedex.MaterialDesigner.Core.Commands;
using Melmedex.MaterialDesigner.Core.DataModel;
using MELMEDEX.MaterialDesigner;
using MelmedexSCPlugin;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>Material Designer cells whose editor runs, begun behind the licence that SpaceClaim refuses: inside the
    /// SpaceClaim stand-in's session the connector creates its helper for the core's callback helper of the cell, and the
    /// helper is handed to the core where StartMD puts it (the cell's connection object under the cell's Guid).</summary>
    internal class EditorSession
    {
        /// <summary>
        /// Gathers the workbench's text output; tests search it for command results and messages.
        /// </summary>
        public readonly StringWriter Output = new StringWriter();
        public readonly Workbench Workbench;
        /// <summary>
        /// A random Guid in the name keeps each session's project and document files apart from
        /// other sessions.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "md_editor_" + Guid.NewGuid().ToString("N"));

        public EditorSession()
        {
            Workbench = AddinLoadTests.LoadCore(Output);
            // The GUI add-in is loaded from the same directory as the core assembly; CodeBase is a
            // URI, so Uri.LocalPath turns it into a file path.
            Workbench.LoadAddinAssembly(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Addin).Assembly.CodeBase).LocalPath), "Melmedex.MaterialDesigner.GUI.dll"));
            // Project files go under the session folder, so each session's cell files stay
            // separate.
            Workbench.Project.FileManager.ProjectFilesDirectoryPath = Path.Combine(Folder, "project_files");
        }

        public Melmedex.Core.Commands.IFullContext Context { get { return Workbench.CommandManager.RootContext; } }

        public DataContainerReference Container(string system)
        {
            // Finds the system by name, then its cell named MaterialDesigner, then that cell's
            // DataContainer property; the cast fails if the property holds another type.
            return (DataContainerReference)Workbench.Project.GetProperty(Workbench.FindCell(Workbench.FindSystem(system), "MaterialDesigner"), "DataContainer");
        }

        public DataReference MD(string system) { return Addin.GetDataReferenceFromContainer(Context, Container(system), "MaterialDesigner"); }

        public MaterialDesignerDataObject MDObject(string system) { return Workbench.Project.Bind<MaterialDesignerDataObject>(MD(system)); }

        /// <summary>Creates a system and runs its cell's editor.</summary>
        public IMDHelper StartEditor(string system)
        {
            Workbench.CreateSystem("Material Designer", system);
            var md = MD(system);
            // The data object keeps its Guid as a string; once parsed, it is the key for all four
            // static tables filled below.
            var guid = new Guid(MDObject(system).Guid);
            // This must come before the callback's SetCommandContext, which reads the context back
            // from Addin.
            Addin.SetCommandContext(Context);

            var callback = new MaterialDesignerCallbackHelper(md);
            callback.SetCommandContext(Addin.GetCommandContext());
            // The same callback goes into both callback tables, so a lookup through either table
            // finds it; Callback(system) reads the first table.
            Addin.StaticHelper._SpaceClaimCallbackHelpers[guid] = callback;
            Addin.StaticHelper._SCCallbackHelpers[guid] = callback;

            // Neither instance is kept; both are only constructed before the connector is made.
            new PluginAddin();
            new MaterialDesignerAddIn();
            var connector = new MaterialDesignerConnector();
            // The test expects Connect to return false, and the helper is still made from the
            // callback after that.
            Assert.False(connector.Connect());
            IMDHelper helper = connector.CreateMaterialDesingerHelper(callback);

            // The helper is registered under the same Guid, along with a connection object that
            // pairs the Guid with the helper; GuiTests reads this object back to mark the editor
            // busy.
            Addin.StaticHelper._SpaceClaimHelpers[guid] = helper;
            Addin.StaticHelper._GeometryApplicationConnectionObjects[guid] = new GeometryApplicationConnectionObject { Guid = guid, SpaceClaimHelper = helper };
            return helper;
        }

        public MaterialDesignerCallbackHelper Callback(string system)
        {
            // This works only after StartEditor has registered this system's Guid.
            return Addin.StaticHelper._SpaceClaimCallbackHelpers[new Guid(MDObject(system).Guid)];
        }
    }
}
