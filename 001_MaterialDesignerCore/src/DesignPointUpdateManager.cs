using System;
using Melmedex.Core.DataModel;
using Melmedex.Core.Commands;
using Melmedex.Core.Preference.Queries;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.MaterialDesigner.Core.DataModel;
using Melmedex.MaterialDesigner.Core.Commands;

namespace Melmedex.MaterialDesigner.Core
{
	/// <summary>
	/// Switches the geometry editor between design point updates: closes it before, and reopens it
	/// after, per Material Designer container.
	/// </summary>
	public class DesignPointUpdateManager
	{
		public bool IsOptimized { get; set; }
		public bool IsInteractive { get; set; }
		public bool IsDPUpdateAll { get; set; }
		/// <summary>
		/// Field initializers run before the constructor body, so the constructor can already read
		/// this value.
		/// </summary>
		private string envVar = System.Environment.GetEnvironmentVariable("MELVIREN_GEOM_INTERACTIVE");
		private bool LeaveEditorOpen { get; set; }
		private System.DateTime UpdateBegan { get; set; }
		private bool IsCurrentlyUpdatingDPs { get; set; }
		private bool RestartIntervalEnabled { get; set; }
		private uint RestartInterval { get; set; }
		private uint DPCounter { get; set; }
		private enumInteractivityType Interactivity { get; set; }

        // Constructor which only sets interactive to be what the MELVIREN_GEOM_INTERACTIVE environment variable sets it to be.
        public DesignPointUpdateManager(){
			// Only the exact string "1" counts; an unset variable (null) or any other value gives
			// false.
			IsInteractive = envVar == "1"; //If environment var = 1, it is interactive, toggled by a workbench script.
			IsOptimized = false;
			IsDPUpdateAll = false;
			Interactivity = enumInteractivityType.enumInteractivityType_Default;
		}

        /*
         * Prep for updates by checking the interactive and optimized preference settings.
         * Closes a running editor and, in optimized mode, reopens it in addin mode.
         * This is called immediately prior to the update of the DP which allows design point files to be mangaged first
         */
        public void beginUpdate(IFullContext context) {

			// Runs first so the Interactivity check on open editors below sees the current
			// preference.
			determineInteractivity(context);
			foreach ( DataContainerReference container in  context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner") ) {
                DataReference mdDataRef = Addin.GetDataReferenceFromContainer( context, container, "MaterialDesigner");
				var md = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
				IsCurrentlyUpdatingDPs = true; //Will always be true we this is called but used in other places
				LeaveEditorOpen = false;
                // The preferences are read again for each container, so the last container's
                // values are the ones that stay in effect. A negative interval would make ToUInt32
                // throw.
                IsOptimized = Convert.ToBoolean(GetPreferenceValueQuery.InvokeAndWait(context, "GeometryImportDPUpdateOptimizeToggle"));
                RestartIntervalEnabled = Convert.ToBoolean(GetPreferenceValueQuery.InvokeAndWait(context, "GeometryImportDPUpdateRestartIntervalToggle"));
                RestartInterval = Convert.ToUInt32(GetPreferenceValueQuery.InvokeAndWait(context, "GeometryImportDPUpdateRestartInterval"));
				if ( md.IsRunning ) { //If the editor was open, remember whether to leave it open and exit it
					// In Batch mode a running editor is closed and is not reopened when the update
					// finishes.
					if ( Interactivity != enumInteractivityType.enumInteractivityType_Batch ) {
						LeaveEditorOpen = true;
					}
					Exit.InvokeAndWait(context, container);
				}
				UpdateBegan = System.DateTime.Now;
				if ( IsOptimized ) {
					if (Addin.IsSCInAddinMode(context, container)) {
						// Reopens the editor only for containers in addin mode, with the
						// interactivity chosen above.
						EditMDInvoker.InvokeAndWait(context, container, IsInteractive, "");
					}
                }
            }
        }
/*
 * As design points resolve, this routine is called.  Restarting the SC at regular intervals can alleviate any memory buildup in the SC.
 */
		public void handleDPChange(IFullContext context) {
			// Without optimization DPCounter never advances, so the interval restart cannot
			// happen.
			if (!IsOptimized) { // If not optimized, only clean up failed design point attempts
				Addin.CleanUpFailedDesignPointAttempts(context);
				return;
			}
			if (IsCurrentlyUpdatingDPs) { // this should always be true but just in case
				DPCounter++;
			}
			// An interval of 0 turns restarts off. With an interval of 5, the fifth change
			// triggers a restart. The counter is reset only if the restart runs against an idle,
			// running editor. Otherwise every later change triggers it again.
			if (RestartIntervalEnabled && RestartInterval != 0 && DPCounter >= RestartInterval) {
				// Passes finished = false so the editor is exited and then reopened for the
				// remaining design points.
				handleDPCompletion(context, false);
			}
		}
/*
 * At the completion of any design point, restarts the SC in optimized(addin) and normal mode as appropriate
 */
		public void handleDPCompletion(IFullContext context, bool finished ) {
			if (context == null) {
				return;
			}
			foreach ( var container in context.Project.GetContainersByType("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner") ) {
                DataReference mdDataRef = Addin.GetDataReferenceFromContainer(context, container, "MaterialDesigner");
				var md = context.Project.Bind<MaterialDesignerDataObject>(mdDataRef);
				if (md.IsRunning && !md.IsGeomCellRefreshing && !md.IsGeomCellUpdating) {
					DPCounter = 0;
					// Once finished, this stays false, so handleDPChange stops counting.
					IsCurrentlyUpdatingDPs = !finished; //next DP has started, being updated getting into a DP from an empty cell state
					Addin.IsSCInAddinMode(context, container);
					Exit.InvokeAndWait(context, container);
					// Reopens when more design points follow, or when the editor was open before
					// the update and the mode is not Batch.
					if (!finished || LeaveEditorOpen) {
						EditMDInvoker.InvokeAndWait(context, container, IsInteractive, "" );
					}
				} else if ( LeaveEditorOpen ) {
					EditMDInvoker.InvokeAndWait(context, container, true, "");
				}
            }
		}

        public enumInteractivityType queryInteractivity(IFullContext context) {
			// Expects a non-empty string array and reads only its first element. The match ignores
			// case.
			var interactiveOption = (String[])GetPreferenceValueQuery.InvokeAndWait(context, "GeometryImportDPUpdateInteractiveOption");
            enumInteractivityType returnValue;
            if (interactiveOption[0].ToUpper().CompareTo("DEFAULT") == 0)
            {
                returnValue = enumInteractivityType.enumInteractivityType_Default;
            }
            else if (interactiveOption[0].ToUpper().CompareTo("INTERACTIVE") == 0)
            {
                returnValue = enumInteractivityType.enumInteractivityType_Interactive;
            }
            else if (interactiveOption[0].ToUpper().CompareTo("BATCH") == 0)
            {
                returnValue = enumInteractivityType.enumInteractivityType_Batch;
            }
            else
            {
                //Shouldn't ever happen
                returnValue = enumInteractivityType.enumInteractivityType_Default;
            }
            return returnValue;
        }

        /*
         * Reads the interactivity preference at the beginning of an update and sets IsInteractive accordingly.
         * The default option leaves IsInteractive unchanged.
         */
        private void determineInteractivity(IFullContext context) {
            // Under Default, IsInteractive keeps the value from the environment variable or from
            // an earlier update.
            Interactivity = queryInteractivity(context);
            if ( Interactivity == enumInteractivityType.enumInteractivityType_Interactive) {
				IsInteractive = true;
			} else if ( Interactivity == enumInteractivityType.enumInteractivityType_Batch ) {
				IsInteractive = false;
			}
		}
	}
}
