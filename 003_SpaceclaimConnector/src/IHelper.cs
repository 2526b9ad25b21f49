/*
 * Declares the commands a client can issue to the SpaceClaim side of the connection. They cover
 * session setup (project, system and framework process details, units and preferences), opening,
 * saving, exporting and generating the model, running scripts, and passing parameter values in
 * both directions. Most commands return an int, and the parameter-update methods also report flags
 * through out parameters.
 */
using System;
using System.Collections.Generic;

namespace Melmedex.MaterialDesigner.Connector
{
    public interface IHelper
    {
        void ActivateSpaceClaim();

        void AllowCallBacks(bool allow);

        void SetGeometryCellUpdating(bool isGeomCellUpdating);

        void SetProjectName(String projName);

        void SetUniqueSystemName(String sysName);

        void SetFrameworkPID(int fwPID);

        void SetProjectSavedStatus(int savedStatus);

        void SetGeometryCellRefreshing(bool isGeomCellRefreshing);

        /// <summary>
        /// A read-only property, so a caller can only query it and never set it through this
        /// interface.
        /// </summary>
        bool HasParameters { get; }

        void PublishParameters();

        int AttachToGeometry(String strFileName, String plugInName, int importAttachOption);

        int OpenSCDOC(String strSCDOCFile);

        void SaveProject();

        int DoSave(String strSCDOCFile);

        void SetUnit(int lengthUnit, int angleUnit);

        void UpdateAllWB2ToSCPreferences(Dictionary<string, object> SCPrefs);

        int RunScript(String strFileName, bool useAsMacro);

        int Generate();

        int Export(String strFileName);

        int SetSystemId(String strSystemId);

        int SetSystemName(String strSystemName);

        int UpdateParameters(Dictionary<string, double> parametersInWB2, out bool assignmentStatus);

        /// <summary>
        /// Differs from UpdateParameters by also taking an int array and reporting two separate out
        /// flags instead of one.
        /// </summary>
        int UpdateParameters2(Dictionary<string, double> parametersInWB2, int[] unitArray, out bool isParamAssignmentSucceeded, out bool isParameterValuesChanged);

        int UpdateCADParameters();

        List<Dictionary<string, string>> GetTransferDataFeatures();

        bool IsConnected { get; }

        bool DocumentIsActive { get; }

        string GetPlugInInstance();

        int GetModelerState();

        int FileNew();

        int SetNeedSaving(int flag);

        int GetNeedSaving();

        int GetProcessId();

        void RefreshImportFeature(string filePath, string projectFolder);

        void UpdateParameterValues();

        void ReplaceImportFeatureSource(string originalSource, string newSource, string projectFolder);

        void RepairImportAttachFeatureFileSource(string originalSource, string newSource, bool fileRepaired);

        void UnregisterImportedFiles();

        //Methods that get and set information in the SpaceClaim document
        string GetModelFile();

        /// <summary>
        /// Reports its outcome as a bool rather than the int most other commands return.
        /// </summary>
        bool SetModelPathAndFile(string path, string fileName);

        void ExitSpaceClaim();
    }
}
