/*
 * Loads the core add-in assembly into a host Workbench that writes to a StringWriter, then checks
 * what the load registered and how calls made by name behave. LoadCore is shared with the other
 * test classes. The first test checks the registered names, a file type, a preference, the one
 * migration handler and a direct invoker call, then that UnloadAll takes the registrations away.
 * The second feeds the host a journal and reads the host's errors back from the writer.
 */
using System.Collections.ObjectModel;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Host;
using Xunit;

namespace MaterialDesigner.Tests
{
    /// <summary>The core add-in as the host loads it: its commands and queries, called by name.</summary>
    public class AddinLoadTests
    {
        /// <summary>
        /// Builds a fresh host on each call, so tests share no registrations; the writer is the
        /// host's output, which journal tests read back afterwards.
        /// </summary>
        internal static Workbench LoadCore(StringWriter output)
        {
            var workbench = new Workbench(output);
            workbench.LoadAddinAssembly(typeof(Melmedex.MaterialDesigner.Core.Addin).Assembly.Location);
            return workbench;
        }

        [Fact]
        public void LoadRegistersTheCommandsAndQueriesAndAByNameCallReachesOne()
        {
            var workbench = LoadCore(new StringWriter());
            foreach (var name in new[] { "CreateMD", "EditMD", "UpdateMD", "RefreshMD", "DeleteMD", "ResetMD", "ChangeParameter", "MaterialDesignerDataStatusQuery", "GetEnvironmentVariablesForRsmDpUpdate" })
                Assert.True(workbench.CommandManager.IsRegistered(name), name);

            Assert.Contains("scdoc", workbench.FileTypes.Get("GeometryFileType").Extensions);
            Assert.Equal(true, Melmedex.Core.Preference.Queries.GetPreferenceValueQuery.InvokeAndWait(workbench.CommandManager.RootContext, "MaterialDesignerMyBoolean"));
            // Single throws unless exactly one migration handler is registered, so this line also
            // checks the count.
            var migration = (Melmedex.Core.Persistence.Migration.EntityPropertyValueProjectMigrationHandler)System.Linq.Enumerable.Single(workbench.Migrations.Handlers);
            Assert.Equal("CADImportParameterType_Independent", migration.Migrate("GeometryImportParameters", "True"));

            // A direct call accepts a null Container; the journal test below shows that leaving
            // the argument out is refused instead.
            var environment = Melmedex.MaterialDesigner.Core.Commands.GetEnvironmentVariablesForRsmDpUpdateInvoker.InvokeAndWait(workbench.CommandManager.RootContext, null);
            Assert.Equal(new[] { "WBDEBUG" }, environment);

            workbench.UnloadAll();
            Assert.False(workbench.CommandManager.IsRegistered("CreateMD"));
        }

        [Fact]
        public void ByNameCallsThatTheHostCannotRunGetItsErrorAndTheJournalGoesOn()
        {
            var output = new StringWriter();
            var workbench = LoadCore(output);
            // Three journal lines: the first lacks Container, the second names nothing registered,
            // and the third succeeds, which shows that an error on one line does not stop the
            // later lines.
            workbench.RunJournal(new StringReader("GetEnvironmentVariablesForRsmDpUpdate\nNoSuchCommand Container=null\nGetEnvironmentVariablesForRsmDpUpdate Container=null"));

            string text = output.ToString();
            Assert.Contains("error (line 1): The command 'GetEnvironmentVariablesForRsmDpUpdate' requires the parameter 'Container'.", text);
            Assert.Contains("error (line 2): No command or query is registered under the name 'NoSuchCommand'.", text);
            Assert.Contains("Environment = [WBDEBUG]", text);
            // The same missing parameter on a direct call, outside the journal, must surface as a
            // CommandException rather than as a line of output.
            Assert.Throws<CommandException>(() => workbench.CommandManager.RootContext.InvokeAsync("GetEnvironmentVariablesForRsmDpUpdate", new ArgumentDictionary()).Wait());
        }
    }
}
