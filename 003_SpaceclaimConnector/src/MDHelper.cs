/*
 * Keeps one SpaceClaim document attached for a remote callback and mirrors that document's
 * dimension groups and the add-in's output variables to the callback as named parameters. It also
 * carries the callback's save, export, script, unit and update requests into SpaceClaim write
 * blocks. SetDocument is the one place where SpaceClaim session, close and exit events are tied to
 * or untied from the attached document. Those handlers then update the modified flag, send state
 * reports through SetState and resync parameters through UpdateParamSet. AttachToGeometry,
 * OpenSCDOC or FileNew must attach a document first, because most other public calls go through
 * ActivateDocument or read doc directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;

using MELMEDEX.MaterialDesigner;

using SP = SpaceClaim.Api.V17;
using SpaceClaim.Api.V17;
using SpaceClaim.Api.V17.Extensibility;
using SpaceClaim.Api.V17.Geometry;
using SpaceClaim.Api.V17.Modeler;

using MelmedexSCPlugin;
using SpaceClaim.Api.V17.Unsupported.Internal;

namespace Melmedex.MaterialDesigner.Connector
{
    /// <summary>
    /// Derives from MarshalByRefObject so callers in another application domain reach this object
    /// through a proxy rather than a copy; all state below lives on this side of that boundary.
    /// </summary>
    internal class MDHelper : MarshalByRefObject, IMDHelper, IHelper
    {
        /// <summary>
        /// Receives every notification. When it is itself a MarshalByRefObject the constructor
        /// registers it with Sponsor.Instance.
        /// </summary>
        readonly IMDCallback callback;
        SP.Document doc;
        /// <summary>
        /// Set by undoable session changes, the add-in's DocumentModified event and successful
        /// attaches; cleared by SaveDocument, FileNew and a fresh OpenSCDOC. GetNeedSaving reports
        /// it, and SaveAndDisconnect writes the file only while it is true.
        /// </summary>
        bool modified;

        /// <summary>
        /// Each tracked dimension group, keyed by the name it had when it was reported as created.
        /// UpdateParamSet drops an entry whose group is deleted or whose name no longer matches, so
        /// a rename reaches the callback as a removal followed by a creation.
        /// </summary>
        readonly RemoteKeyDictionary<SP.Group, string> groupToName = new RemoteKeyDictionary<SP.Group, string>();
        /// <summary>
        /// Maps an add-in output variable name to the output parameter name reported to the
        /// callback. An entry is added only by UpdateOutputParamSet and removed only by
        /// UpdateOutputParameterValues when the variable vanishes.
        /// </summary>
        readonly Dictionary<string, string> variableNamesToName = new Dictionary<string, string>();
        /// <summary>
        /// When false, SaveAndDisconnect neither asks for a path nor saves, and SaveDocument and
        /// the close path stop notifying the callback.
        /// </summary>
        bool allowCallbacks = true;
        bool saveChanges = true;
        /// <summary>
        /// While either of these two flags is true, SetState sends nothing at all.
        /// </summary>
        bool geomCellUpdating;
        bool geomCellRefreshing;
        string systemId;
        string systemName;
        string uniqueSystemName;
        int workbenchProcessId;
        /// <summary>
        /// SetState stays silent until this becomes true (or a caller passes newDoc), so the steps
        /// of opening a document do not show up as state changes. OpenSCDOC clears it and
        /// Application_SessionChanged sets it.
        /// </summary>
        bool sessionChangedSinceDocOpened;
        /// <summary>
        /// Snapshot of the new-document unit defaults taken by AdoptWorkbenchLengthUnit and written
        /// back by ResetNewDocUnitSettings.
        /// </summary>
        SpaceClaim.Api.V17.MetricUnits newDocMetricUnits;
        SpaceClaim.Api.V17.ImperialUnits newDocImperialUnits;
        SpaceClaim.Api.V17.UnitsSystemType newDocUnitSystem;
        /// <summary>
        /// These five collections are rebuilt at the start of each UpdateParameters write block.
        /// Comparing each UpdateState taken here with the value after the parameters are set shows
        /// which source bodies were regenerated.
        /// </summary>
        Dictionary<IDesignBody, UpdateState> _standardBodyStates;
        Dictionary<IBeam, UpdateState> _beamBodyStates;
        Dictionary<IDesignMesh, UpdateState> _meshBodyStates;
        List<IDesignBody> _extractionBodies;
        List<IDesignBody> _enclosureBodies;
        /// <summary>
        /// Generate polls this flag, and UpdateFinshed_Executed clears it. The next two fields hold
        /// the status and message of the last finished update.
        /// </summary>
        bool isUpdating = false;
        string state = null;
        string message = null;

        /// <summary>
        /// Subscribes to add-in events for the lifetime of this object. Events that concern a
        /// specific document are tied in SetDocument instead.
        /// </summary>
        public MDHelper(IMDCallback callback)
        {
            Trace.WriteLine("inside MDHelper");
            this.callback = callback;
            MarshalByRefObject mbrCallback = callback as MarshalByRefObject;
            if (mbrCallback != null)
                Sponsor.Instance.Register(mbrCallback);
            // events subscribed during this launching of SpaceClaim
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().DocumentModified += DocumentModified_Executed;
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().FileAboutToBeRewritten += FileAboutToBeRewritten_Executed;
            // some events from the DM minion
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().OutputParametersChanged += OutputParametersChanged_Executed;
            Trace.WriteLine("leaving MDHelper");
        }

        /// <summary>
        /// Calls UpdateOutputParamSet first so that variables new to the add-in are created before
        /// the value pass. UpdateOutputParameterValues then reports values for all tracked
        /// variables and removes those that vanished.
        /// </summary>
        private void OutputParametersChanged_Executed(object sender, EventArgs e)
        {
            this.UpdateOutputParamSet();
            this.UpdateOutputParameterValues();
        }

        private void DocumentModified_Executed(object sender, EventArgs e)
        {
            SetModified();
        }

        /// <summary>
        /// Lets the callback back up the file at e.FilePath before the add-in rewrites it.
        /// </summary>
        private void FileAboutToBeRewritten_Executed(object sender, MaterialDesignerAddIn.FileAboutToBeRewrittenEventArgs e)
        {
            this.callback.BackupFile(e.FilePath);
        }

        /// <summary>
        /// Unsubscribes from the static SpaceClaim events before subscribing again, so attaching
        /// twice never leaves a handler registered twice. KeepAlive pins the new document and
        /// releases the old one. Passing null detaches: the title bar prefix is cleared and the
        /// button receives process id 0.
        /// </summary>
        private void SetDocument(SP.Document doc)
        {
            if (this.doc != null)
            {
                SP.Api.KeepAlive(this.doc, false);
                SP.Document.DocumentCloseAgreed -= Document_DocumentCloseAgreed;
                SP.Application.SessionChanged -= Application_SessionChanged;
                SP.Application.ExitProposed -= Application_ExitProposed;
            }
            if (doc != null)
            {
                SP.Api.KeepAlive(doc, true);
                SP.Document.DocumentCloseAgreed += Document_DocumentCloseAgreed;
                SP.Application.SessionChanged += Application_SessionChanged;
                SP.Application.ExitProposed += Application_ExitProposed;
            }
            this.doc = doc;
            UpdateTitleBar();
            UpdateWorkbenchButton();
        }

        /// <summary>
        /// Does nothing until SetFrameworkPID has supplied a nonzero id. After that it passes the
        /// id while a document is attached and 0 while detached.
        /// </summary>
        void UpdateWorkbenchButton()
        {
            if (this.workbenchProcessId == 0)
                return;
            PluginAddin pluginAddin = SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<PluginAddin>();
            if (pluginAddin != null)
            {
                pluginAddin.SetWorkbenchProcessId(doc != null ? workbenchProcessId : 0);
            }
        }

        public bool IsConnected
        {
            get { return doc != null; }
        }

        static string ObjectVisibilityChange = "Change Object Visibility";
        /// <summary>
        /// Commands whose name starts with the add-in prefix report state 1 even when they add no
        /// undo step. Everything after the undo-step check handles only undoable changes.
        /// </summary>
        void Application_SessionChanged(object sender, SP.SessionChangedEventArgs e)
        {
            if (e.Name.StartsWith("MELMEDEX.MaterialDesigner."))
                SetState(1);
            if (!e.UndoStepAdded)
                return;
            string cmd = e.Name;
            // Name is localized so need to translate it
            string cmdInvariant;
            // e.Name is localized, so it is mapped to the invariant name before the string
            // comparisons below; a name that cannot be mapped is compared as given.
            if (MelmedexMethods.TryGetInvariantCommandName(cmd, out cmdInvariant))
                cmd = cmdInvariant;
            if (cmd == ObjectVisibilityChange)
            {
                // A visibility change may not have followed by an optimise step step
                modified = true;
                sessionChangedSinceDocOpened = true;
                return;
            }
            // After an add-in update the window tabs and parameter set are refreshed. Unless the
            // modeler state is 2, the refresh is bracketed by state 1 and then state 0, so the
            // callback ends on state 0.
            if (cmd == "MELMEDEX.MaterialDesigner.UpdateFinished")
            {
                if (GetModelerState() == 2)
                {
                    UpdateWindowTabs();
                    UpdateParamSet();
                    return;
                }
                SetState(1);
                UpdateWindowTabs();
                UpdateParamSet();
                SetState(0);
                return;
            }
            // When no window still shows the attached document, the session change is treated as
            // its close: exit is logged and the helper detaches.
            if (DocumentIsClosed(doc))
            {
                if (allowCallbacks)
                    callback.onLogSCExit();
                SetDocument(null);
            }
            else if (cmd == "Save Changes" || cmd == "Update MELMEDEX Modeling" || cmd == "Open Document")
            {
                return;
            }
            else
            {
                // Any other undoable command is a user edit: it marks the document modified,
                // reports state 1 and resyncs the parameter set.
                modified = true;
                SetState(1);
                UpdateWindowTabs();
                UpdateParamSet();
            }

            sessionChangedSinceDocOpened = true;
        }

        /// <summary>
        /// State codes used in this class are 0, 1 and 2. Generate passes newDoc = true so that its
        /// state 2 report is sent even before any session change has been seen.
        /// </summary>
        void SetState(int state, bool newDoc = false)
        {
            if (geomCellUpdating || geomCellRefreshing)
                return;
            if (sessionChangedSinceDocOpened || newDoc)
                callback.onStateChange(state);
        }

        /// <summary>
        /// Also true when the document never appeared in a window.
        /// </summary>
        static bool DocumentIsClosed(SP.Document doc)
        {
            return SP.Window.AllWindows.All(window => window.Document != doc);
        }

        public bool HasParameters
        {
            get
            {
                return groupToName.Count > 0 || variableNamesToName.Count > 0;
            }
        }

        public bool DocumentIsActive
        {
            get
            {
                SP.Window activeWindow = SP.Window.ActiveWindow;
                return activeWindow != null && activeWindow.Document == doc;
            }
        }

        static string ParameterPrefix
        {
            get { return ""; }
        }

        /// <summary>
        /// Reports each tracked group's current value multiplied by its user-unit factor. For
        /// example, a stored 0.025 with a length factor of 1000 is sent as 25. A group without a
        /// dimension value is reported removed but stays in groupToName until UpdateParamSet runs.
        /// </summary>
        public void UpdateParameterValues()
        {
            ActivateDocument();
            SP.Window activeWindow = SP.Window.ActiveWindow;
            string prefix = ParameterPrefix;
            // groupToName
            double value = 0;
            SP.DimensionType type = default(SP.DimensionType);
            foreach (var entry in groupToName)
            {
                if (entry.Key.TryGetDimensionValue(ref value, ref type))
                    callback.onParameterChanged(entry.Value, value * ConversionToUserUnits(activeWindow, type));
                else
                    callback.onParameterRemoved(entry.Value);
            }
            UpdateOutputParameterValues();
        }

        /// <summary>
        /// The three lists from GetOutputParameters are parallel, so an index found in
        /// variableNames also selects the matching value. Vanished keys are collected and removed
        /// after the loop, because removing from a Dictionary while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        private void UpdateOutputParameterValues()
        {
            List<string> variableNames, outParamNames;
            List<double> outputValues;
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().GetOutputParameters(out variableNames, out outParamNames, out outputValues);
            List<string> parametersToBeDeleted = new List<string>();
            foreach (var entry in variableNamesToName)
            {
                int index = variableNames.FindIndex(variableName => variableName == entry.Key);
                if (index >= 0)
                    callback.onOutputParameterChanged(entry.Value, outputValues[index]);
                else
                {
                    callback.onOutputParameterRemoved(entry.Value);
                    parametersToBeDeleted.Add(entry.Key);
                }
            }
            foreach (string variableName in parametersToBeDeleted)
                variableNamesToName.Remove(variableName);
        }

        /// <summary>
        /// Switches to the Select tool and empties the selection so that nothing stays highlighted
        /// after a programmatic change.
        /// </summary>
        static void CleanWindow()
        {
            SP.Window window = SP.Window.ActiveWindow;
            if (window == null)
                return;
            SP.Command.Execute("Select");
            window.SceneContext.Selection = SpaceClaim.Collections.EmptyCollection<SP.IDocObject>.Default;
        }

        /// <summary>
        /// Runs only when the active window shows the attached document's main part. The first pass
        /// drops stale groups; the second pass adds groups that have a dimension value, and a group
        /// without one is tried again on the next call.
        /// </summary>
        void UpdateParamSet()
        {
            SP.Window window = SP.Window.ActiveWindow;
            if (window == null)
                return;
            if (window.Document != doc)
                return;
            if (window.Scene != doc.MainPart)
                return;
            SP.Part part = (SP.Part)window.Scene;
            // Removals go through the modifier rather than through groupToName itself, because
            // groupToName is being enumerated at the same time.
            using (var modifier = SpaceClaim.Collections.DictionaryHelper.GetModifier<SP.Group, string>(groupToName))
            {
                foreach (var entry in groupToName)
                {
                    if (entry.Key.IsDeleted || entry.Key.Name != entry.Value)
                    {
                        modifier.Remove(entry.Key);
                        callback.onParameterRemoved(entry.Value);
                    }
                }
            }
            {
                string prefix = ParameterPrefix;
                string name;
                double value = 0;
                SP.DimensionType type = default(SP.DimensionType);
                foreach (SP.Group group in window.Groups)
                {
                    name = group.Name;
                    // Because renamed groups were dropped in the first pass, a renamed group is
                    // found untracked here and is reported again under its new name.
                    if (name.StartsWith(prefix) && !groupToName.ContainsKey(group))
                    {
                        if (group.TryGetDimensionValue(ref value, ref type))
                        {
                            groupToName[group] = name;
                            callback.onParameterCreated(name, value * ConversionToUserUnits(window, type));
                        }
                    }
                }
                UpdateOutputParamSet();
            }
        }

        /// <summary>
        /// Only adds variables that are not tracked yet; values of known variables are left to
        /// UpdateOutputParameterValues. outParamNames and outputValues are read at the same index
        /// as variableNames.
        /// </summary>
        private void UpdateOutputParamSet()
        {
            List<string> variableNames, outParamNames;
            List<double> outputValues;
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().GetOutputParameters(out variableNames, out outParamNames, out outputValues);
            for (int i = 0; i < variableNames.Count; ++i)
            {
                if (!variableNamesToName.ContainsKey(variableNames[i]))
                {
                    variableNamesToName[variableNames[i]] = outParamNames[i];
                    callback.onOutputParameterCreated(outParamNames[i], outputValues[i]);
                }

            }
        }

        /// <summary>
        /// Returns the factor that converts a stored value to the window's user units. Multiplying
        /// converts to user units and dividing converts back, as UpdateParameters does. Dimension
        /// types other than length and angle pass through unchanged with factor 1.0.
        /// </summary>
        static double ConversionToUserUnits(SP.Window window, SP.DimensionType type)
        {
            switch (type)
            {
                case SP.DimensionType.Linear:
                case SP.DimensionType.Radius:
                case SP.DimensionType.Diameter:
                    return window.Units.Length.ConversionFactor;
                case SP.DimensionType.Angular:
                    return window.Units.Angle.ConversionFactor;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Needs both an attached document and a unique system name. The tab command is looked up
        /// by a fixed name and created once; its text and image are set only at creation. Every
        /// window of the document then receives it.
        /// </summary>
        void UpdateWindowTabs()
        {
            if (doc == null)
                return;

            if (string.IsNullOrEmpty(uniqueSystemName))
                return;

            // See if the command that adds the doc tab exists
            String docTabCmdName = string.Format("Melmedex.18.2.DocumentTab");
            SP.Command command = SP.Command.GetCommand(docTabCmdName);

            // If not, create a new one with the system name.
            if (command == null)
            {
                command = SP.Command.Create(docTabCmdName);
                command.Image = Properties.Resources.MelmedexLogoSmall;
                command.Text = uniqueSystemName;
            }

            // Update all of the document windows to use this command
            foreach (SP.Window window in SP.Window.GetWindows(doc))
                window.Command = command;
        }

        // Ask the user to save changes when there is a risk to them being lost
        void Application_ExitProposed(object sender, EventArgs args, SpaceClaim.Api.V17.CancelStatus status)
        {
            // Exit of the whole application always goes through the save-and-detach path,
            // regardless of which document is active.
            SaveAndDisconnect();
        }

        void Document_DocumentCloseAgreed(object sender, SP.SubjectEventArgs<SP.Document> args)
        {
            // Other documents closing are ignored; only the attached one triggers saving and
            // detaching.
            if (args.Subject == doc)
                SaveAndDisconnect();
        }

        /// <summary>
        /// onCloseSC receives the modified flag and returns the path to save to. The document is
        /// written only when it is modified and saving is enabled. Detaching happens in every case.
        /// </summary>
        void SaveAndDisconnect()
        {
            if (allowCallbacks)
            {
                if (saveChanges)
                {
                    string path = callback.onCloseSC(modified);
                    if (modified)
                        SaveDocument(path);
                }
                callback.onLogSCExit();
            }
            SetDocument(null);
        }

        /// <summary>
        /// The referenced documents are redirected and the main document is saved in one write
        /// block, so both appear as a single "Save Changes" step, which Application_SessionChanged
        /// ignores. For example, saving to dir\model.scdoc places the referenced documents in
        /// dir\otherDocs.
        /// </summary>
        void SaveDocument(string path)
        {
            SP.WriteBlock.ExecuteTask("Save Changes", () =>
            {
                string folder = Path.Combine(Path.GetDirectoryName(path), "otherDocs");
                SetDocumentPaths(folder, doc.GetReferencedDocuments(true));
                doc.SaveAs(path);
            });
            if (allowCallbacks)
                callback.onFileSave(path);
            modified = false;
        }

        // Set document paths for saving.  It's best to save all child documents to a separate folder.
        // The document names need to be unique, so we append numbers where needed.
        // For imported documents, use the name of the original.
        static void SetDocumentPaths(string folder, ICollection<SP.Document> docs)
        {
            // For imported documents, we want to keep the name of the original
            var names = new Dictionary<SP.Document, string>(docs.Count);
            string path;
            foreach (SP.Document doc in docs)
            {
                path = doc.Path;
                if (!string.IsNullOrEmpty(path))
                {
                    // The directory comparison ignores case, so a folder that differs from the
                    // target only in letter case still counts as the target folder.
                    if (string.Compare(Path.GetDirectoryName(path), folder, true) == 0)
                        names[doc] = Path.GetFileNameWithoutExtension(path);
                }
            }
            string baseName;
            foreach (SP.Document doc in docs)
            {
                if (!names.ContainsKey(doc))
                {
                    path = doc.Path;
                    if (!string.IsNullOrEmpty(path))
                    {
                        baseName = Path.GetFileNameWithoutExtension(path);
                        baseName = SpaceClaim.Names.GetUniqueName(names.Values, baseName, false);
                        // The path is set without an extension, and IsModified makes sure the
                        // document is written to its new place.
                        doc.Path = Path.Combine(folder, baseName);
                        doc.IsModified = true;
                        names[doc] = baseName;
                    }
                }
            }
            string name;
            string savedName;
            foreach (SP.Document doc in docs)
            {
                if (!names.ContainsKey(doc))
                {
                    name = doc.MainPart.Name;
                    savedName = SpaceClaim.PathHelper.GetValidFileName(name);
                    savedName = SpaceClaim.Names.GetUniqueName(names.Values, savedName, false);
                    doc.Path = Path.Combine(folder, savedName);
                    doc.IsModified = true;
                    names[doc] = savedName;
                }
            }
        }

        public void SaveProject()
        {
            callback.onSaveProject();
        }

        public void ActivateSpaceClaim()
        {
            SP.Application.BringToFront();
        }

        public void AllowCallBacks(bool allow)
        {
            this.allowCallbacks = allow;
        }

        public void SetGeometryCellUpdating(bool isGeomCellUpdating)
        {
            this.geomCellUpdating = isGeomCellUpdating;
        }

        public void SetProjectName(string projName)
        {
        }

        /// <summary>
        /// Returns early when the name is unchanged. Otherwise it updates the system name used by
        /// MelmedexMethods, refreshes the window tabs and points the add-in's active directory at
        /// the working directory plus sysName\MD.
        /// </summary>
        public void SetUniqueSystemName(string sysName)
        {
            // The "System ID:System_Name" in the title bar is automatically generated 
            // from the systemId and systemName strings which are passed in when the Workbench plugin is initialized.
            // This is confusing if the uniqueSystemName is different so we change the can change the title bar
            // to match the unique system name if the user selects a non-unique material name
            if (uniqueSystemName == sysName)
                return;

            uniqueSystemName = sysName;
            MelmedexMethods.SetSystemName(sysName);
            UpdateWindowTabs();
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().SetActiveDirectory(callback.getCurrentWorkingDirectory() + "\\" + sysName + "\\MD");
        }

        /// <summary>
        /// Stores the process id and forwards it at once when a document is attached; otherwise 0
        /// is forwarded.
        /// </summary>
        public void SetFrameworkPID(int fwPID)
        {
            workbenchProcessId = fwPID;
            UpdateWorkbenchButton();
        }

        public void SetProjectSavedStatus(int savedStatus)
        {
        }

        public void SetGeometryCellRefreshing(bool isGeomCellRefreshing)
        {
            this.geomCellRefreshing = isGeomCellRefreshing;
        }

        public void PublishParameters()
        { }

        #region Adopt language and units from Workbench

        /// <summary>
        /// Gets the length unit and angle unit used in workbench project
        /// </summary>
        /// <param name="metricLength"></param>
        /// <param name="imperialLength"></param>
        /// <param name="unitSystemType"></param>
        /// <param name="angleUnit"></param>
        void GetWorkbenchLengthUnit(out SP.MetricLengthUnit metricLength, out SP.ImperialLengthUnit imperialLength, out SP.UnitsSystemType unitSystemType, out SP.AngleUnit angleUnit)
        {
            metricLength = SP.MetricLengthUnit.meter;
            imperialLength = SP.ImperialLengthUnit.foot;
            unitSystemType = SP.UnitsSystemType.Metric;

            // length unit
            int lengthUnit = callback.GetProjectLengthUnit();
            switch (lengthUnit)
            {
                case 1:
                    metricLength = SP.MetricLengthUnit.meter;
                    break;
                case 3:
                    metricLength = SP.MetricLengthUnit.centimeter;
                    break;
                case 4:
                    metricLength = SP.MetricLengthUnit.millimeter;
                    break;
                case 6:
                    unitSystemType = SP.UnitsSystemType.Imperial;
                    imperialLength = SP.ImperialLengthUnit.inch;
                    break;
                case 7:
                    unitSystemType = SP.UnitsSystemType.Imperial;
                    imperialLength = SP.ImperialLengthUnit.foot;
                    break;
                case 9:
                    metricLength = SP.MetricLengthUnit.micrometer;
                    break;
                case 0:
                case 10:
                default:
                    break;
            }

            // angle unit
            angleUnit = SP.AngleUnit.deg;
            int outAngleUnit = callback.GetProjectAngleUnit();
            switch (outAngleUnit)
            {
                case 1:
                    angleUnit = SP.AngleUnit.rad;
                    break;
                case 0:
                default:
                    break;
            }
        }

        /// <summary>
        /// Snapshots the three new-document defaults so that ResetNewDocUnitSettings can restore
        /// them after an import.
        /// </summary>
        void CacheNewDocUnitSettings(SP.Units units)
        {
            newDocMetricUnits = MelmedexMethods.GetNewDocumentMetricUnits();
            newDocImperialUnits = MelmedexMethods.GetNewDocumentImperialUnits();
            newDocUnitSystem = MelmedexMethods.GetNewDocumentUnitsSystem();
        }

        /// <summary>
        /// Applies the callback's project units to all new documents only while AdoptWBUnits is
        /// true. The snapshot is taken before the defaults are overwritten. Mass is fixed to
        /// kilogram or slug. A failure is traced and swallowed so that the attach can continue.
        /// </summary>
        void AdoptWorkbenchLengthUnit()
        {
            if (!AdoptWBUnits)
                return;

            var window = SP.Window.ActiveWindow;

            CacheNewDocUnitSettings(window == null ? null : window.Units);

            SP.MetricLengthUnit metricLength = SP.MetricLengthUnit.meter;
            SP.ImperialLengthUnit imperialLength = SP.ImperialLengthUnit.foot;
            SP.UnitsSystemType unitSystemType = SP.UnitsSystemType.Metric;
            SP.AngleUnit angleUnit = SP.AngleUnit.deg;
            GetWorkbenchLengthUnit(out metricLength, out imperialLength, out unitSystemType, out angleUnit);
            SP.Units tempUnits = window == null ? null : window.Units;
            try
            {
                SP.WriteBlock.ExecuteTask("Setting WB2 units to All new documents", () =>
                {
                    if (unitSystemType == SP.UnitsSystemType.Metric)
                    {
                        MelmedexMethods.SetNewDocumentUnitsSystem(tempUnits, SP.UnitsSystemType.Metric);
                        MelmedexMethods.SetNewDocumentMetricUnits(tempUnits, new SP.MetricUnits(metricLength, SP.MetricMassUnit.kilogram, angleUnit));
                    }
                    else
                    {
                        MelmedexMethods.SetNewDocumentUnitsSystem(tempUnits, SP.UnitsSystemType.Imperial);
                        MelmedexMethods.SetNewDocumentImperialUnits(tempUnits, new SP.ImperialUnits(imperialLength, SP.ImperialMassUnit.slug, angleUnit));
                    }
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Failed to set Units of WB2 to All new documents: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes back the snapshot taken by AdoptWorkbenchLengthUnit. Both methods are guarded by
        /// the same flag, so the call pairs inside AttachToGeometry normally line up.
        /// </summary>
        void ResetNewDocUnitSettings()
        {
            if (!AdoptWBUnits)
                return;

            var window = SP.Window.ActiveWindow;
            SP.Units tempUnits = window == null ? null : window.Units;
            try
            {
                SP.WriteBlock.ExecuteTask("re-setting new document units", () =>
                {
                    if (newDocUnitSystem == SP.UnitsSystemType.Metric)
                    {
                        MelmedexMethods.SetNewDocumentUnitsSystem(tempUnits, SP.UnitsSystemType.Metric);
                        MelmedexMethods.SetNewDocumentMetricUnits(tempUnits, newDocMetricUnits);
                    }
                    else
                    {
                        MelmedexMethods.SetNewDocumentUnitsSystem(tempUnits, SP.UnitsSystemType.Imperial);
                        MelmedexMethods.SetNewDocumentImperialUnits(tempUnits, newDocImperialUnits);
                    }
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Failed to reset new document units: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// The new-document unit override covers only this call: it is applied first and reset
        /// before the method returns, whichever branch runs. A matching plug-in name reuses the
        /// active window's document; otherwise strFileName is imported. On success the document
        /// counts as modified.
        /// </summary>
        public int AttachToGeometry(string strFileName, string plugInName, int importAttachOption)
        {
            AdoptWorkbenchLengthUnit();
            bool success = false;
            if (plugInName != null && plugInName == GetPlugInInstance())
            {
                SP.Window window = SP.Window.ActiveWindow;
                if (window != null)
                {
                    AttachToDocument(window.Document);
                    success = true;
                }
            }
            else if (!string.IsNullOrEmpty(strFileName))
                success = OpenDocument("Import File", strFileName);
            if (success)
            {
                modified = true;
                SetState(1);
            }

            ResetNewDocUnitSettings();

            if (!success)
                return Result.Failure;
            return Result.Success;
        }

        public int OpenSCDOC(string strSCDOCFile)
        {
            // Cleared first so that the steps of opening the document do not produce state
            // reports.
            sessionChangedSinceDocOpened = false;
            SP.Document currentDoc = SP.Document.GetDocument(strSCDOCFile);
            if (currentDoc != null && SP.Window.GetWindows(currentDoc).Count > 0)
            {
                // If the user opens the same project again during the same launch of SpaceClaim,
                // it seems good to attach to the currently open project rather than reopen it.
                AttachToDocument(currentDoc);
                // Reattaching to a document that is already open counts as modified, so the next
                // close or save writes it.
                modified = true;  // force a save even though no change has been made
            }
            else
            {
                if (!OpenDocument("Open Document", strSCDOCFile))
                    return Result.Failure;
                modified = false;
            }
            return Result.Success;
        }

        /// <summary>
        /// SetDocument must run first because UpdateWindowTabs and UpdateParamSet both read
        /// this.doc.
        /// </summary>
        void AttachToDocument(SP.Document doc)
        {
            SetDocument(doc);
            UpdateWindowTabs();
            UpdateParamSet();
            CleanWindow();
        }

        /// <summary>
        /// commandText names the write block, and Application_SessionChanged sees that name, so
        /// "Open Document" is ignored there while "Import File" counts as an edit. An
        /// ArgumentException or InvalidOperationException turns into a false return; any other
        /// exception propagates.
        /// </summary>
        bool OpenDocument(string commandText, string path)
        {
            bool success = false;
            SP.WriteBlock.ExecuteTask(commandText, () =>
            {
                try
                {
                    SP.ImportOptions options = SP.ImportOptions.Create();
                    ICollection<SP.Window> windows = SP.Document.Open(path, options);
                    // Avoid setDoc if the file fails to open
                    SetDocument(windows.First().Document);
                    success = true;
                }
                catch (ArgumentException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            });
            if (success)
                CleanWindow();
            return success;
        }

        /// <summary>
        /// Pushes the current parameter values to the callback before writing the file, so the
        /// callback sees the values that are saved. It always returns 0.
        /// </summary>
        public int DoSave(string strSCDOCFile)
        {
            UpdateParameterValues();
            SaveDocument(strSCDOCFile);
            return 0;
        }

        public void GetWorkbenchOptions()
        {
            try
            {
                // Reads the current user options and assigns them back inside a write block; when
                // they are null nothing is assigned. Exceptions are traced and swallowed.
                SP.WriteBlock.ExecuteTask("Getting WB2 options", () =>
                {
                    SP.Options uOptions = SP.Application.UserOptions;
                    if (uOptions == null)
                        return;
                    SP.Application.UserOptions = uOptions;
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Failed to adopt language from WB2: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same code table as GetWorkbenchLengthUnit, but applies it directly to the
        /// active document's units instead of the new-document defaults. It expects an active
        /// window.
        /// </summary>
        public void SetUnit(int lengthUnit, int angleUnit)
        {
            var window = SP.Window.ActiveWindow;
            SP.Document ActiveDocument = window.Document;
            if (ActiveDocument == null)
                return;

            MetricLengthUnit metricLength = MetricLengthUnit.meter;
            ImperialLengthUnit imperialLength = ImperialLengthUnit.foot;
            bool unitSysTypeIsMetric = true;      // this is different from original unit enum UnitsSystemType
            switch (lengthUnit)
            {
                case 1:
                    metricLength = MetricLengthUnit.meter;
                    break;
                case 3:
                    metricLength = MetricLengthUnit.centimeter;
                    break;
                case 4:
                    metricLength = MetricLengthUnit.millimeter;
                    break;
                case 6:
                    unitSysTypeIsMetric = false;
                    imperialLength = ImperialLengthUnit.inch;
                    break;
                case 7:
                    unitSysTypeIsMetric = false;
                    imperialLength = ImperialLengthUnit.foot;
                    break;
                case 9:
                    metricLength = MetricLengthUnit.micrometer;
                    break;
                case 0:
                case 10:
                default:
                    break;
            }
            SP.AngleUnit scAngle = SP.AngleUnit.deg;
            switch (angleUnit)
            {
                case 1:
                    scAngle = SP.AngleUnit.rad;
                    break;
                case 0:
                default:
                    break;
            }
            try
            {
                SP.WriteBlock.ExecuteTask("Setting WB2 units", () =>
                {
                    if (unitSysTypeIsMetric)
                    {
                        ActiveDocument.Units.ActiveUnitsSystem = SP.UnitsSystemType.Metric;
                        ActiveDocument.Units.MetricUnits = new SP.MetricUnits(metricLength, SP.MetricMassUnit.kilogram, scAngle);
                    }
                    else
                    {
                        ActiveDocument.Units.ActiveUnitsSystem = SP.UnitsSystemType.Imperial;
                        ActiveDocument.Units.ImperialUnits = new SP.ImperialUnits(imperialLength, SP.ImperialMassUnit.slug, scAngle);
                    }
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Failed to set Units of WB2: " + ex.Message);
            }
        }

        /// <summary>
        /// Every key is optional. Colors arrive as boxed OLE color integers and the two flags as
        /// boxed bools; a value of another type makes the cast throw InvalidCastException. The
        /// flags only set properties on this object, and UserOptions is reassigned only when a
        /// color changed.
        /// </summary>
        public void UpdateAllWB2ToSCPreferences(Dictionary<string, object> SCPrefs)
        {
            bool colorChanged = false;
            SP.Options options = SP.Application.UserOptions;
            object obj;
            SCPrefs.TryGetValue(string.Format("PID_Shared4EdgeColor"), out obj);
            if (obj != null)
            {
                colorChanged = true;
                options.Analysis.MultipleConnectedEdgeColor = ColorTranslator.FromOle((int)obj);
            }

            SCPrefs.TryGetValue(string.Format("PID_Shared3EdgeColor"), out obj);
            if (obj != null)
            {
                colorChanged = true;
                options.Analysis.TripleConnectedEdgeColor = ColorTranslator.FromOle((int)obj);
            }

            SCPrefs.TryGetValue(string.Format("PID_SharedEdgeColor"), out obj);
            if (obj != null)
            {
                colorChanged = true;
                options.Analysis.DoubleConnectedEdgeColor = ColorTranslator.FromOle((int)obj);
            }

            SCPrefs.TryGetValue(string.Format("PID_UnsharedEdgeColor"), out obj);
            if (obj != null)
            {
                colorChanged = true;
                options.Analysis.SingleConnectedEdgeColor = ColorTranslator.FromOle((int)obj);
            }
            
            SCPrefs.TryGetValue(string.Format("PID_Show_Beta_Options"), out obj);
            if (obj != null)
                BetaOptions = (bool)obj;

            SCPrefs.TryGetValue(string.Format("PID_SC_Use_WB_Units"), out obj);
            if (obj != null)
                AdoptWBUnits = (bool)obj;

            // only this work: it assigns UserOptions back 
            if (colorChanged)
                SP.Application.UserOptions = options;
            
        }
        public bool BetaOptions { get; set; }
        public bool AdoptWBUnits  { get; set; }

        #region journal, script, macro
        /// <summary>
        /// Chooses the runner by file extension, ignoring case. A journal runs through the
        /// unsupported journal API; a script or Python file runs through Application.RunScript. Any
        /// other extension runs nothing and still returns Success. Exceptions are traced and become
        /// Failure.
        /// </summary>
        public int RunScript(string strFileName, bool useAsMacro)
        {
            try
            {
                if (strFileName.ToLower().EndsWith(".scjournal"))
                    SpaceClaim.Api.V17.Unsupported.JournalMethods.RunJournal(strFileName, 0);
                else if (strFileName.ToLower().EndsWith(".scscript") || strFileName.ToLower().EndsWith(".py"))
                {
                    if (!SP.Application.RunScript(strFileName))
                    {
                        return Result.Failure;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error running journal " + strFileName + ": " + ex.Message);
                return Result.Failure;
            }
            return Result.Success;
        }
        #endregion

        /// <summary>
        /// Raised by the add-in when its update ends. Clearing isUpdating releases the wait loop in
        /// Generate, which then reads state and message.
        /// </summary>
        private void UpdateFinshed_Executed(object sender, MaterialDesignerAddIn.UpdateFinishedEventArgs e)
        {
            isUpdating = false;
            this.state = e.Status;
            this.message = e.Message;
        }

        /// <summary>
        /// Subscribes before StartUpdate so that a fast finish is not missed, then polls every 500
        /// ms until the handler fires. The finally block unsubscribes even on exceptions. Status
        /// mapping: no status gives state 1, complete gives 0, incomplete gives 2 (forced), and
        /// anything else gives 1 plus an error message. The method always returns 0.
        /// </summary>
        public int Generate()
        {
            using (new SP.ManualKeepAliveBlock())
            {
                MaterialDesignerAddIn minion = SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>();
                state = null;
                try
                {
                    ActivateDocument();
                    minion.UpdateFinished += UpdateFinshed_Executed;
                    isUpdating = true;
                    minion.StartUpdate();
                    while (isUpdating)
                        System.Threading.Thread.Sleep(500);
                }
                finally
                {
                    minion.UpdateFinished -= UpdateFinshed_Executed;
                }
                if (state == null)
                {
                    // Unknown - this can happen if SpaceClaim does not respond
                    SetState(1);
                }
                else if (state == "complete")
                {
                    SetState(0);
                }
                else if (state == "incomplete")
                {
                    SetState(2, true);
                }
                else
                {
                    SetState(1);
                    if (message != null)
                        callback.PostSCErrorMessage("Update failed.\n" + message);
                }
            }
            return 0;
        }

        /// <summary>
        /// Chooses the exporter by file name ending, ignoring case. .anf, .amm and any name ending
        /// in "model" are exported from the active window. .sab, .sat, .stp and .step export the
        /// main part inside a write block. Other endings, or an empty name, return Failure.
        /// </summary>
        public int Export(string strFileName)
        {
            System.Diagnostics.Trace.WriteLine("Entering Export:  " + strFileName);
            if (string.IsNullOrEmpty(strFileName))
                return Result.Failure;
            SP.Window window = SP.Window.ActiveWindow;
            System.Diagnostics.Trace.WriteLine("Exporting1:  " + strFileName);
            try
            {
                if (strFileName.ToLower().EndsWith(".anf"))
                    window.Export(SP.WindowExportFormat.MelmedexShapeMetadata, strFileName);
                else if (strFileName.ToLower().EndsWith(".amm"))
                    window.Export(SP.WindowExportFormat.MelmedexMechanicalMetadata, strFileName);
                else if (strFileName.ToLower().EndsWith("model"))
                    window.Export(SP.WindowExportFormat.Model, strFileName);
                else
                {
                    // Export the whole object (don't rely on the viewport selection)
                    SP.PartExportFormat type;
                    if (strFileName.ToLower().EndsWith(".sab"))
                        type = SP.PartExportFormat.AcisBinary;
                    else if (strFileName.ToLower().EndsWith(".sat"))
                        type = SP.PartExportFormat.Acis;
                    else if (strFileName.ToLower().EndsWith(".stp") || strFileName.ToLower().EndsWith(".step"))
                        type = SP.PartExportFormat.Step;
                    else
                        return Result.Failure;

                    SP.Part part = window.Document.MainPart;
                    SP.WriteBlock.ExecuteTask("Export Part", () =>
                    {
                        part.Export(type, strFileName, true, null);
                    });
                }
                System.Diagnostics.Trace.WriteLine("Exporting2:  " + strFileName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error exporting " + strFileName + ": " + ex.Message);
                return Result.Failure;
            }
            return Result.Success;
        }

        /// <summary>
        /// An unchanged id does nothing; otherwise the title bar is refreshed. The return is always
        /// 0.
        /// </summary>
        public int SetSystemId(string strSystemId)
        {
            if (systemId == strSystemId)
                return 0;
            this.systemId = strSystemId;
            UpdateTitleBar();
            return 0;
        }

        public int SetSystemName(string strSystemName)
        {
            if (systemName == strSystemName)
                return 0;
            this.systemName = strSystemName;
            UpdateTitleBar();
            return 0;
        }

        /// <summary>
        /// Detaching clears the prefix. While attached, the prefix is set to id:name only when both
        /// are known; for example, id A and name Geometry give "A:Geometry". If either is missing
        /// the current prefix is left as it is.
        /// </summary>
        void UpdateTitleBar()
        {
            if (doc == null)
            {
                SP.Application.TitleBarPrefix = null;
                return;
            }
            if (string.IsNullOrEmpty(systemId) || string.IsNullOrEmpty(systemName))
                return;
            SP.Application.TitleBarPrefix = string.Format("{0}:{1}", systemId, systemName);
        }

        /// <summary>
        /// Inside one write block it snapshots body states, sets each group named in
        /// parametersInWB2 and checks the result. It then regenerates volume extractions and
        /// enclosures whose sources changed, and only then marks done. The add-in is told to update
        /// afterwards even when done is false. The method always returns 0.
        /// </summary>
        public int UpdateParameters(Dictionary<string, double> parametersInWB2, out Boolean assignmentStatus)
        {
            ActivateDocument();
            try
            {
                Boolean done = false;
                SpaceClaim.Api.V17.WriteBlock.ExecuteTask("Update Parameters", () =>
                {
                    SP.Window window = SP.Window.ActiveWindow;
                    _standardBodyStates = new Dictionary<IDesignBody, UpdateState>();
                    _beamBodyStates = new Dictionary<IBeam, UpdateState>();
                    _meshBodyStates = new Dictionary<IDesignMesh, UpdateState>();
                    _extractionBodies = new List<IDesignBody>();
                    _enclosureBodies = new List<IDesignBody>();

                    // When the scene is not a part no states are cached, so the extraction and
                    // enclosure passes below find empty lists.
                    SP.Part part = window.Scene as SP.Part;
                    if (part != null)
                        CacheBodyStates(part);

                    List<SpaceClaim.Collections.Pair<SP.Group, double>> changedParamsSCUnit =
                    new List<SpaceClaim.Collections.Pair<SP.Group, double>>();

                    double value = 0;
                    SP.DimensionType type = default(SP.DimensionType);
                    foreach (SpaceClaim.Api.V17.Group group in window.Groups)
                    {
                        double valueInUserInput;
                        if (parametersInWB2.TryGetValue(group.Name, out valueInUserInput))
                        {
                            try
                            {
                                double valueInSCUnits = 1;
                                if (!group.TryGetDimensionValue(ref value, ref type))
                                {
                                    // This return leaves the whole write-block lambda, not just
                                    // this group, so verification and the aspect passes are
                                    // skipped and assignmentStatus stays false.
                                    return;
                                }
                                // Dividing undoes the user-unit factor; for example, 25 entered
                                // with a length factor of 1000 is stored as 0.025.
                                valueInSCUnits = valueInUserInput / ConversionToUserUnits(window, type);  // >(WB2) (SC)
                                changedParamsSCUnit.Add(new SpaceClaim.Collections.Pair<SP.Group, double>(group, valueInSCUnits));
                                group.SetDimensionValue(valueInSCUnits);   // >(WB2) (SC)
                                if (group.IsDeleted)     // bodies are deleted after budates in this iteration and group name is changed to null
                                {
                                    return;
                                }
                                if (!group.TryGetDimensionValue(ref value, ref type))
                                {
                                    SpaceClaim.Api.V17.Application.ReportStatus(Melmedex.MaterialDesigner.Connector.Properties.Resources.UpdateParametersFailedWarning);
                                    return;
                                }
                            }
                            catch (InvalidOperationException)
                            {
                                // group dimension cannot get from group.TryGetDimensionValue(ref value, ref type)
                            }
                        } // if not, the query group is deleted, do nothing
                    }

                    double prmValue = 0;
                    SP.DimensionType prmType = default(SP.DimensionType);
                    string errorMsg = null;
                    // Finds each changed group again by reference and compares the expected and
                    // actual values in user units with an absolute tolerance of 1e-8. A mismatch
                    // is only warned about; it does not make the call fail.
                    foreach (var pair in changedParamsSCUnit)
                    {
                        foreach (SpaceClaim.Api.V17.Group group in window.Groups)
                        {
                            if (pair.First == group && group.TryGetDimensionValue(ref prmValue, ref prmType))
                            {
                                prmValue = prmValue * ConversionToUserUnits(window, prmType);
                                 // (WB2) > (SC)
                                double prmValueExpected = pair.Second * ConversionToUserUnits(window, prmType);
                                if (!EqualDoubles(prmValueExpected, prmValue, 1e-8))
                                {
                                    errorMsg = string.Format(Properties.Resources.UpdateParametersIncorrectValueWarning,
                                        prmValueExpected, Math.Round(prmValue * 100000000) / 100000000, group.Name);
                                    callback.PostSCWarningMessage(errorMsg);
                                    System.Diagnostics.Trace.WriteLine(errorMsg);
                                }
                            }
                        }
                    }
                    // set the bodies which are volume extracts to be the correct volume
                    ApplyVolumeExtractions();

                    ApplyEnclosureAspects();

                    done = true;
                });
                assignmentStatus = done;
            }
            finally
            {
                // without this, fields are highlighted
                CleanWindow();
            }

            // SpaceClaim has succesfully accepted WB2 parameters. 
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().UpdateParametersFromWB();

            return 0;
        }

        // As UpdateParameters; the values come in the active window's user units, so the unit codes are not needed.
        // Also tells whether any of the values differs from the one the document holds.
        public int UpdateParameters2(Dictionary<string, double> parametersInWB2, int[] unitArray, out Boolean isParamAssignmentSucceeded, out Boolean isParameterValuesChanged)
        {
            ActivateDocument();
            SP.Window window = SP.Window.ActiveWindow;
            isParameterValuesChanged = false;
            double value = 0;
            SP.DimensionType type = default(SP.DimensionType);
            foreach (SpaceClaim.Api.V17.Group group in window.Groups)
            {
                double valueInUserInput;
                if (parametersInWB2.TryGetValue(group.Name, out valueInUserInput) && group.TryGetDimensionValue(ref value, ref type)
                    && !EqualDoubles(valueInUserInput, value * ConversionToUserUnits(window, type), GetTolerance(valueInUserInput)))
                    isParameterValuesChanged = true;
            }
            return UpdateParameters(parametersInWB2, out isParamAssignmentSucceeded);
        }

        /// <summary>
        /// Covers the part and every non-external descendant part. Each body's first seen
        /// UpdateState is recorded once, and bodies carrying a volume extraction or an enclosure
        /// aspect are listed once for the passes after the parameters are set.
        /// </summary>
        void CacheBodyStates(SP.IPart part)
        {
            List<SP.IPart> allParts = GetAllChildParts(part);
            allParts.Add(part);
            foreach (var curPart in allParts)
            {
                foreach (IDesignBody body in curPart.Bodies)
                {
                    if (!_standardBodyStates.ContainsKey(body))
                        _standardBodyStates.Add(body, body.Master.UpdateState);

                    if (body.Master.VolumeExtraction != null && !_extractionBodies.Contains(body))
                        _extractionBodies.Add(body);
                    if (body.Master.Enclosure != null && !_enclosureBodies.Contains(body))
                        _enclosureBodies.Add(body);
                }

                foreach (IBeam body in curPart.Beams)
                {
                    if (!_beamBodyStates.ContainsKey(body))
                        _beamBodyStates.Add(body, body.Master.UpdateState);
                }

                foreach (IDesignMesh body in curPart.Meshes)
                {
                    if (!_meshBodyStates.ContainsKey(body))
                        _meshBodyStates.Add(body, body.Master.UpdateState);
                }
            }
        }

        // Function to apply the volume extractions that need updating
        void ApplyVolumeExtractions()
        {
            foreach (IDesignBody body in _extractionBodies)
            {
                VolumeExtractionAspect extraction = body.Master.VolumeExtraction;
                if (extraction == null)
                    continue;
                if (body.IsSuppressed)
                {
                    callback.PostSCWarningMessage(string.Format(Melmedex.MaterialDesigner.Connector.Properties.Resources.VolumeSuppressedWarning, body.Name));
                    continue;
                }

                bool needsUpdate = false;
                if (extraction.SourceBodies == null || extraction.SourceBodies.Count == 0)
                    return; // if the user clears this at anytime, all subsequent extractions will not update. They might try adding the body back in

                foreach (IDesignBody sourceBody in extraction.SourceBodies)
                {
                    UpdateState lastUpdateState;
                    if (_standardBodyStates.TryGetValue(sourceBody, out lastUpdateState))
                        if (sourceBody.Master.UpdateState != lastUpdateState)
                        {
                            needsUpdate = true;
                            break;
                        }
                }

                if (needsUpdate)
                {
                    UpdateState lastUpdateState;
                    if (_standardBodyStates.TryGetValue(body, out lastUpdateState))
                        if (body.Master.UpdateState != lastUpdateState)
                            callback.PostSCWarningMessage(string.Format(Melmedex.MaterialDesigner.Connector.Properties.Resources.VolumeParameterWarning));
                    // just in case update errors
                    try { extraction.Update(); }
                    catch (Exception) { }
                }

            }
        }
        /// <summary>
        /// Follows the same rules as ApplyVolumeExtractions, but applied to enclosure aspects and
        /// with the enclosure warnings.
        /// </summary>
        void ApplyEnclosureAspects()
        {
            foreach (IDesignBody body in _enclosureBodies)
            {
                EnclosureAspect enclosure = body.Master.Enclosure;
                if (enclosure == null)
                    continue;
                if (body.IsSuppressed)
                {
                    callback.PostSCWarningMessage(string.Format(Melmedex.MaterialDesigner.Connector.Properties.Resources.EnclosureSuppressedWarning, body.Name));
                    continue;
                }

                bool needsUpdate = false;
                if (enclosure.SourceBodies == null || enclosure.SourceBodies.Count == 0)
                    return; // if the user clears this at anytime, all subsequent extractions will not update. They might try adding the body back in

                foreach (IDesignBody sourceBody in enclosure.SourceBodies)
                {
                    UpdateState lastUpdateState;
                    if (_standardBodyStates.TryGetValue(sourceBody, out lastUpdateState))
                        if (sourceBody.Master.UpdateState != lastUpdateState)
                        {
                            needsUpdate = true;
                            break;
                        }
                }

                if (needsUpdate)
                {
                    UpdateState lastUpdateState;
                    if (_standardBodyStates.TryGetValue(body, out lastUpdateState))
                        if (body.Master.UpdateState != lastUpdateState)
                            callback.PostSCWarningMessage(string.Format(Melmedex.MaterialDesigner.Connector.Properties.Resources.EnclosureParameterWarning));
                    // just in case update errors
                    try { enclosure.Update(); }
                    catch (Exception) { }
                }

            }
        }
        /// <summary>
        /// Collects parts depth first through component contents. Null contents and external parts
        /// are skipped and not descended into. A part used by several components is listed once per
        /// use, which CacheBodyStates absorbs with its ContainsKey checks.
        /// </summary>
        static List<SP.IPart> GetAllChildParts(SP.IPart part)
        {
            List<SP.IPart> allComponents = new List<SP.IPart>();
            foreach (var comp in part.Components)
            {
                SP.IPart curPart = comp.Content;
                if (curPart != null && curPart.Type != SP.PartType.External)
                {
                    allComponents.Add(curPart);
                    allComponents.AddRange(GetAllChildParts(curPart));
                }
            }
            return allComponents;
        }
        static double GetTolerance(double value)
        {
            // The same fixed tolerance is returned whatever the value.
            return 1E-10;
        }
        static bool EqualDoubles(double a, double b, double tolerance)
        {
            // Uses an absolute, strict comparison: values exactly tolerance apart count as
            // different.
            return Math.Abs(a - b) < tolerance;
        }

        /// <summary>
        /// Requires an attached document. If the active window does not show its main part, the
        /// first such window becomes active; when there is none, First() throws
        /// InvalidOperationException.
        /// </summary>
        void ActivateDocument()
        {
            ICollection<SP.Window> windows = SP.Window.GetWindows(doc.MainPart);
            if (!windows.Contains(SP.Window.ActiveWindow))
                SP.Window.ActiveWindow = windows.First();
        }

        public int UpdateCADParameters()
        {
            return -1;
        }

        public List<Dictionary<string, string>> GetTransferDataFeatures()
        {
            // Empty list. Might have to do something else for handling transfer data in Mechanical Techview
            return new List<Dictionary<string, string>>();
        }

        /// <summary>
        /// The format is SpaceClaim[id]. AttachToGeometry compares the caller's plug-in name with
        /// this string to decide whether to reuse the active document.
        /// </summary>
        public string GetPlugInInstance()
        {
            return string.Format("SpaceClaim[{0}]", MaterialDesignerConnector.GetPlugInId());
        }

        public int GetModelerState()
        {
            // A constant 0, which Application_SessionChanged compares against 2.
            return 0;
        }

        // Return value: < 0 for error.
        public int FileNew()
        {
            // Adopts the active window's document as the attached one and starts it as unmodified;
            // it expects an active window.
            SP.Window window = SP.Window.ActiveWindow;
            SetDocument(window.Document);
            modified = false;
            return 0;
        }

        public int SetNeedSaving(int flag)
        {
            // Any nonzero flag enables saving on close; zero makes SaveAndDisconnect skip
            // onCloseSC and the save.
            saveChanges = (flag != 0);
            return 0;
        }

        /// <summary>
        /// Marks the document modified and reports state 1, subject to the gates in SetState.
        /// </summary>
        internal void SetModified()
        {
            modified = true;
            SetState(1);
        }

        public int GetNeedSaving()
        {
            if (!modified)
                return 0;
            return 1;
        }

        public int GetProcessId()
        {
            return System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        public void RefreshImportFeature(string filePath, string projectFolder)
        {
        }

        public void ReplaceImportFeatureSource(string originalSource, string newSource, string projectFolder)
        {
        }

        public void RepairImportAttachFeatureFileSource(string originalSource, string newSource, Boolean fileRepaired)
        {
        }

        public void UnregisterImportedFiles()
        {
        }

        public String GetModelFile()
        {
            return doc.Path;
        }

        public Boolean SetModelPathAndFile(string path, string fileName)
        {
            // Needed by Material Designer. 
            // Returning false indicates that that path to model file is read-only and hence cannot be changed.
            return false;
        }


        #region clean quit
        /// <summary>
        /// When windows of other documents remain open, only the windows of the attached document
        /// and the documents it references are closed, and SpaceClaim keeps running. Otherwise
        /// script windows are closed and the application exits. Without an attached document the
        /// application exits directly.
        /// </summary>
        public void ExitSpaceClaim()
        {
            if (doc != null)
            {
                HashSet<SP.Document> docsToClose = new HashSet<SP.Document>(doc.GetReferencedDocuments(true));
                docsToClose.Add(doc);
                List<SP.Window> windowsToClose = SP.Window.AllWindows.Where(w => docsToClose.Contains(w.Document)).ToList();
                if (windowsToClose.Count < SP.Window.AllWindows.Count)
                {
                    SP.WriteBlock.ExecuteTask("Close Workbench Document", () =>
                    {
                        foreach (SP.Window window in windowsToClose)
                            window.Delete();
                    });
                    return;
                }
                else
                {
                    SpaceClaim.Api.V17.Unsupported.Internal.MelmedexMethods.CloseAllScriptWindows();
                }
            }
            SP.Application.Exit();
        }

        public void RefreshMaterials()
        {
            SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<MaterialDesignerAddIn>().RefreshMaterial();
        }
        #endregion
    }
}
