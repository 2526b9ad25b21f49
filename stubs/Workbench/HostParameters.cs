// Stand-in for the Workbench host's parameter and design-point work: listing the project's parameters and design points,
// adding design points with input values, and updating all design points with the design-point events that add-ins handle.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Melmedex.Addins.Infrastructure.Events;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.ParameterManager;
using Melmedex.ProjectSchematic.Events;

namespace Melmedex.Host
{
    public partial class Workbench
    {
        /// <summary>The project's parameters, then its design points with their input values.</summary>
        [HostCall("parameters")]
        private void ParametersCall(ArgumentDictionary args)
        {
            var parameters = ParameterTable.Parameters(Project).ToList();
            if (parameters.Count == 0)
                Output.WriteLine("  (no parameters)");
            foreach (var parameter in parameters)
            {
                var entity = parameter.GetProperty("Entity") as DataReference;
                var propertyName = (string)parameter.GetProperty("PropertyName");
                Output.WriteLine("  " + parameter.Name + " \"" + parameter.GetProperty("DisplayText") + "\" "
                    + ((bool)parameter.GetProperty("IsOutput") ? "output" : "input") + " = " + Format(ParameterValue(parameter))
                    + ", quantity " + Format(parameter.GetProperty("ValueQuantityName"))
                    + ", description \"" + parameter.GetProperty("Description") + "\""
                    + (entity == null ? ", unbound" : ", bound to " + Format(entity) + (Project.TryBind<DataObject>(entity) == null ? " (gone)" : "") + "." + propertyName));
            }
            foreach (var designPoint in ParameterTable.DesignPoints(Project))
                Output.WriteLine("  " + DescribeDesignPoint(designPoint));
        }

        /// <summary>add-design-point P1="3 [m]" ... [Retain=true]: a design point with other input values.</summary>
        [HostCall("add-design-point")]
        private void AddDesignPointCall(ArgumentDictionary args)
        {
            bool retain = args.ContainsKey("Retain") && Arg<bool>(args, "Retain");
            var values = args.Where(a => a.Key != "Retain").ToDictionary(a => a.Key, a => Convert.ToString(a.Value, System.Globalization.CultureInfo.InvariantCulture));
            Output.WriteLine("  " + DescribeDesignPoint(ParameterTable.AddDesignPoint(Project, values, retain)));
        }

        [HostCall("update-design-points")]
        private void UpdateDesignPointsCall(ArgumentDictionary args) { UpdateAllDesignPoints(); }

        /// <summary>Updates all design points as Workbench does. The update-all command's Update events (Before, After) come as
        /// the command starts. Each design point in turn, the current one last (so the project ends holding its update): its
        /// inputs are set, DesignPointChanged is raised, each cell is updated through its template's update command; the files of
        /// the partial update of another design point go to its directory, where those that the persistable add-ins name are kept
        /// when the design point is retained and the others are deleted (after AboutToDeleteDesignPointFilesFromPartialUpdate).
        /// Last comes AllUpdatesCompleted.</summary>
        public void UpdateAllDesignPoints()
        {
            var context = CommandManager.RootContext;
            var source = DesignPointEventSource.GetEventSource();
            source.OnUpdate(new UpdateEventArgs(context, ActionState.Before, "UpdateAllDesignPoints", false));
            source.OnUpdate(new UpdateEventArgs(context, ActionState.After, "UpdateAllDesignPoints", false));

            var current = ParameterTable.ActiveDesignPoint(Project);
            foreach (var designPoint in ParameterTable.DesignPoints(Project).Where(d => d != current).Concat(new[] { current }).ToList())
            {
                ParameterTable.Activate(Project, designPoint);
                Output.WriteLine("  " + DescribeDesignPoint(designPoint));
                FrameworkEvents.Instance.OnDesignPointChanged(new FrameworkEventArgs(context, new StandardDataEvent("DesignPointChanged",
                    new Dictionary<string, object> { { "DesignPoint", designPoint.DataReference } })));

                var updated = UpdateCells("DP" + designPoint.Name);
                var outputs = ParameterTable.Parameters(Project).Where(p => (bool)p.GetProperty("IsOutput")).ToList();
                if (outputs.Count > 0)
                    Output.WriteLine("  DP" + designPoint.Name + " outputs: " + string.Join(", ", outputs.Select(p => p.Name + " = " + Format(ParameterValue(p)))));
                if (designPoint != current)
                    EndPartialUpdate(designPoint, updated);
            }
            source.OnAllUpdatesCompleted(new AllUpdatesCompletedEventArgs());
        }

        /// <summary>Updates each cell that has an update command, printing how each went; gives the containers it updated.</summary>
        private List<DataContainerReference> UpdateCells(string designPointLabel)
        {
            var updated = new List<DataContainerReference>();
            foreach (var system in Systems().ToList())
                foreach (var cell in Cells(system).ToList())
                {
                    var update = TemplateOf(cell).UpdateCommand;
                    if (update == null)
                        continue;
                    string label = "  " + designPointLabel + " " + Project.GetProperty(system, "DisplayText") + ":" + Project.GetProperty(cell, "DisplayText");
                    updated.Add(ContainerOf(cell));
                    try
                    {
                        Invoke(update, new ArgumentDictionary { { "Container", ContainerOf(cell) } });
                        Output.WriteLine(label + " updated");
                    }
                    catch (Exception ex)
                    {
                        while ((ex is AggregateException || ex is System.Reflection.TargetInvocationException) && ex.InnerException != null)
                            ex = ex.InnerException;
                        Output.WriteLine(label + " failed: " + ex.Message);
                    }
                }
            return updated;
        }

        /// <summary>The updated systems' directories of the work directory go to the design point's directory; of these files, a retained
        /// design point keeps those that the persistable add-ins name for the updated containers, the others are deleted.</summary>
        private void EndPartialUpdate(DataObject designPoint, List<DataContainerReference> updated)
        {
            var context = CommandManager.RootContext;
            var files = Project.FileManager;
            string directoryName = (string)designPoint.GetProperty("DirectoryName");
            string work = files.GetActiveDesignPointDirectoryPath();
            string target = files.GetDesignPointDirectoryPath(directoryName, true);
            foreach (var systemDirectory in updated.Select(c => Project.GetUniqueSystemDirectoryName(c)).Where(n => n != null).Distinct())
                CopyDirectory(Path.Combine(work, systemDirectory), Path.Combine(target, systemDirectory));

            var kept = new List<string>();
            if ((bool)designPoint.GetProperty("Retain"))
                kept = _addins.OfType<PersistableAddinBase>()
                    .SelectMany(a => a.GetFilesToRetainAfterPartialDesignPointUpdate(context, directoryName, updated)).Distinct().ToList();
            var deleted = Directory.GetFiles(target, "*", SearchOption.AllDirectories).Except(kept).ToList();
            var affected = deleted.Select(files.FindRegisteredFile).Where(f => f != null).ToList();
            FrameworkEvents.Instance.OnAboutToDeleteDesignPointFilesFromPartialUpdate(new FrameworkEventArgs(context, new StandardDataEvent(
                "AboutToDeleteDesignPointFilesFromPartialUpdate", new Dictionary<string, object> { { "AffectedFiles", new ReadOnlyCollection<DataReference>(affected) } })));
            foreach (var file in deleted)
                File.Delete(file);
            Output.WriteLine("  DP" + designPoint.Name + " kept in " + directoryName + ": "
                + (kept.Count == 0 ? "none" : string.Join(", ", kept.Select(f => f.Substring(target.Length + 1)))));
        }

        private static void CopyDirectory(string source, string target)
        {
            if (!Directory.Exists(source))
                return;
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        /// <summary>An input's value, an output's the value of the entity property it is bound to.</summary>
        private object ParameterValue(DataObject parameter)
        {
            var entity = parameter.GetProperty("Entity") as DataReference;
            if ((bool)parameter.GetProperty("IsOutput") && entity != null && Project.TryBind<DataObject>(entity) != null)
                return Project.GetProperty(entity, (string)parameter.GetProperty("PropertyName"));
            return parameter.GetProperty("Value");
        }

        private static string DescribeDesignPoint(DataObject designPoint)
        {
            return "DP" + designPoint.Name + " (" + designPoint.GetProperty("DirectoryName") + ((bool)designPoint.GetProperty("IsActive") ? ", active" : "")
                + ((bool)designPoint.GetProperty("Retain") ? ", retained" : "") + "): "
                + Format(ParameterTable.Values(designPoint));
        }
    }
}
