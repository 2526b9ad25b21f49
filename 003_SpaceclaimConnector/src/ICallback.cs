namespace Melmedex.MaterialDesigner.Connector
{
    /// <summary>
    /// The callback object for SpaceClaim.
    /// This needs to be implemented by any program that uses SpaceClaimConnector.
    /// </summary>
    public interface ICallback
    {
        /// <summary>
        /// Ask the client to bring the project's parent Window forward.
        /// </summary>
        void onRaiseProjectWindow();

        /// <summary>
        /// Notify the client of a change in the modeler state.
        /// </summary>
        /// <param name="stateValue">The modeler state value</param>
        void onStateChange(int stateValue);

        /// <summary>
        /// Notify the client that a file has been saved in SpaceClaim.
        /// </summary>
        void onFileSave(string filename);

        /// <summary>
        /// Only records the path; this interface does not say when or how the file is removed.
        /// </summary>
        void onQueueFileForPostSCStopRemoval(string filePath);

        void onAllowProcessTermination(bool allowTermination);

        string onCloseSC(bool moveFileToBackup);

        void onParameterCreated(string parameterName, double parameterValue);

        void onParameterChanged(string parameterName, double parameterValue);

        void onParameterRemoved(string parameterName);

        /// <summary>
        /// Returns an int status rather than throwing, so callers must check the value.
        /// </summary>
        int onSaveProject();

        void registerImportedFile(string filename);

        void unregisterImportedFile(string filename);

        string getCurrentWorkingDirectory();

        /// <summary>
        /// The busy flag arrives as an int, unlike the bool flags elsewhere in this interface.
        /// </summary>
        void onBusyStateChange(int isBusy);

        string onGetUserFolderPath();

        string onGetPermanentFilesFolderPath();

        void onRefreshInput();

        /// <summary>
        /// Answers a query, unlike the on-prefixed members that report events.
        /// </summary>
        bool DoesNeedRefresh();

        void onCleanUpGeometryCell();

        string GetGeometryCellPreference(string preferenceName);

        int GetProjectLengthUnit();

        int GetProjectAngleUnit();

        string GetWB2TemporaryFolder();

        void onSetUnitInAddin(string unitSystemName);

        void onLogSCExit();

        void PostSCErrorMessage(string message);

        void PostSCWarningMessage(string message);
    }
}
