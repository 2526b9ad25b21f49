/*
 * Launches an external editor executable with a fresh IPC channel name, then polls that channel
 * until the launched process publishes a connector object and returns a remote helper bound to the
 * caller's callback. A process-wide callback channel is registered once before launching, so calls
 * made on the callback from the other process have a channel to arrive on. If the process exits or
 * the timeout passes first, the process is killed when still running and null is returned. Each
 * instance wraps the remote helper and forwards every interface member to it unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using Melmedex.MaterialDesigner.Connector;

namespace Melmedex.MaterialDesigner.Wrapper
{
    /// <summary>
    /// Starts SpaceClaim with the Material Designer connector and hands on the editor's helper
    /// that the connector creates for the given callback.
    /// </summary>
    public class MaterialDesignerHelper : IMDHelper
    {
        /// <summary>
        /// How long to wait for SpaceClaim to publish its connector
        /// </summary>
        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Static, so it is shared by every helper created in this process; it is registered at
        /// most once and is not unregistered here.
        /// </summary>
        private static IpcChannel _callbackChannel;

        /// <summary>
        /// Remote proxy from the connector; all interface members below delegate to it.
        /// </summary>
        private readonly IMDHelper _helper;

        private MaterialDesignerHelper(IMDHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// Starts SpaceClaim from its installation folder and joins its connector.
        /// Returns null when SpaceClaim does not connect.
        /// </summary>
        public static MaterialDesignerHelper CreateMaterialDesignerHelper(IMDCallback callback, string filePath, string plugInName, bool isBatchMode,
            string spaceClaimLocation, bool isUseWBLanguage, string additionalArguments)
        {
            // A null location becomes an empty folder, so the bare executable name is checked
            // against the current working directory.
            string exePath = Path.Combine(spaceClaimLocation ?? "", "SpaceClaim.exe");
            if (!File.Exists(exePath))
            {
                Trace.WriteLine("SpaceClaim is not installed at " + exePath);
                return null;
            }

            // The "N" format gives 32 hex digits without hyphens, so each launch gets its own
            // channel name; the same name goes to the child on the command line and into the URL
            // polled in JoinConnector.
            string channelName = "MaterialDesigner_" + Guid.NewGuid().ToString("N");
            // With no additional arguments the string starts with a space, e.g. "
            // /channel=MaterialDesigner_<32 hex digits>", which the child sees as a leading
            // separator.
            string arguments = (additionalArguments ?? "").Trim() + " /channel=" + channelName;
            if (isBatchMode)
                arguments += " /Headless=True";
            if (isUseWBLanguage)
                arguments += " /UseWBLanguage=True";
            if (!string.IsNullOrEmpty(plugInName))
                arguments += " /plugin=" + plugInName;
            // The file path is quoted so a path containing spaces stays one argument; it is always
            // appended last.
            if (!string.IsNullOrEmpty(filePath))
                arguments += " \"" + filePath + "\"";

            // Registered before the process starts so the callback can be marshalled when the
            // connector is asked for the helper.
            RegisterCallbackChannel();
            var startInfo = new ProcessStartInfo(exePath, arguments) { UseShellExecute = false };
            Process process = Process.Start(startInfo);
            IMDHelper helper = JoinConnector(process, channelName, callback);
            if (helper == null)
            {
                // HasExited is checked first because Kill throws on a process that has already
                // ended; killing prevents a launched editor from lingering after a failed connect.
                if (!process.HasExited)
                    process.Kill();
                return null;
            }
            return new MaterialDesignerHelper(helper);
        }

        /// <summary>
        /// The channel on which SpaceClaim calls back into this process (once a process).
        /// </summary>
        private static void RegisterCallbackChannel()
        {
            // Later calls reuse the first channel, so the port name is fixed by the first call in
            // this process.
            if (_callbackChannel != null)
                return;
            // The current process id in the port name keeps two host processes from asking for the
            // same IPC port.
            var properties = new Hashtable { { "portName", "MaterialDesignerCallback_" + Process.GetCurrentProcess().Id } };
            var serverSink = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            _callbackChannel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverSink);
            ChannelServices.RegisterChannel(_callbackChannel, false);
        }

        /// <summary>
        /// Waits until SpaceClaim publishes its connector on the channel and asks it for the helper;
        /// null when SpaceClaim exits first or the time is up.
        /// </summary>
        private static IMDHelper JoinConnector(Process process, string channelName, IMDCallback callback)
        {
            string url = "ipc://" + channelName + "/" + typeof(MaterialDesignerConnector).Name;
            // The deadline is fixed once, so ConnectTimeout changes made while waiting do not
            // affect this call.
            DateTime deadline = DateTime.Now + ConnectTimeout;
            while (DateTime.Now < deadline)
            {
                // The 250 ms wait also serves as the poll delay: with the default 60 seconds there
                // are at most about 240 rounds, fewer when connect attempts take time.
                if (process.WaitForExit(250))
                {
                    Trace.WriteLine("SpaceClaim exited with code " + process.ExitCode + " without connecting");
                    return null;
                }
                try
                {
                    // GetObject only builds a proxy without contacting the server; the call on the
                    // next line is what reaches the other process and throws RemotingException
                    // while nothing is listening yet, which sends the loop round again.
                    var connector = (MaterialDesignerConnector)Activator.GetObject(typeof(MaterialDesignerConnector), url);
                    return connector.CreateMaterialDesingerHelper(callback);
                }
                catch (RemotingException)
                {
                    // not published yet
                }
            }
            // Reached only when every attempt failed with RemotingException; any other exception
            // from the connector propagates to the caller instead.
            Trace.WriteLine("SpaceClaim did not publish its connector in " + ConnectTimeout);
            return null;
        }

        /// <summary>
        /// Each member from here on passes its arguments and results straight through to the remote
        /// helper, so failures in the other process surface as exceptions from these calls.
        /// </summary>
        public void ActivateSpaceClaim() { _helper.ActivateSpaceClaim(); }
        public void AllowCallBacks(bool allow) { _helper.AllowCallBacks(allow); }
        public void SetGeometryCellUpdating(bool isGeomCellUpdating) { _helper.SetGeometryCellUpdating(isGeomCellUpdating); }
        public void SetProjectName(String projName) { _helper.SetProjectName(projName); }
        public void SetUniqueSystemName(String sysName) { _helper.SetUniqueSystemName(sysName); }
        public void SetFrameworkPID(int fwPID) { _helper.SetFrameworkPID(fwPID); }
        public void SetProjectSavedStatus(int savedStatus) { _helper.SetProjectSavedStatus(savedStatus); }
        public void SetGeometryCellRefreshing(bool isGeomCellRefreshing) { _helper.SetGeometryCellRefreshing(isGeomCellRefreshing); }
        public void PublishParameters() { _helper.PublishParameters(); }
        public int AttachToGeometry(String strFileName, String plugInName, int importAttachOption) { return _helper.AttachToGeometry(strFileName, plugInName, importAttachOption); }
        public int OpenSCDOC(String strSCDOCFile) { return _helper.OpenSCDOC(strSCDOCFile); }
        public void SaveProject() { _helper.SaveProject(); }
        public int DoSave(String strSCDOCFile) { return _helper.DoSave(strSCDOCFile); }
        public void SetUnit(int lengthUnit, int angleUnit) { _helper.SetUnit(lengthUnit, angleUnit); }
        public void UpdateAllWB2ToSCPreferences(Dictionary<string, object> SCPrefs) { _helper.UpdateAllWB2ToSCPreferences(SCPrefs); }
        public int RunScript(String strFileName, bool useAsMacro) { return _helper.RunScript(strFileName, useAsMacro); }
        public int Generate() { return _helper.Generate(); }
        public int Export(String strFileName) { return _helper.Export(strFileName); }
        public int SetSystemId(String strSystemId) { return _helper.SetSystemId(strSystemId); }
        public int SetSystemName(String strSystemName) { return _helper.SetSystemName(strSystemName); }
        /// <summary>
        /// The out values are whatever the remote call sets; this wrapper does not check them.
        /// </summary>
        public int UpdateParameters(Dictionary<string, double> parametersInWB2, out bool assignmentStatus) { return _helper.UpdateParameters(parametersInWB2, out assignmentStatus); }
        public int UpdateParameters2(Dictionary<string, double> parametersInWB2, int[] unitArray, out bool isParamAssignmentSucceeded, out bool isParameterValuesChanged) { return _helper.UpdateParameters2(parametersInWB2, unitArray, out isParamAssignmentSucceeded, out isParameterValuesChanged); }
        public int UpdateCADParameters() { return _helper.UpdateCADParameters(); }
        public List<Dictionary<string, string>> GetTransferDataFeatures() { return _helper.GetTransferDataFeatures(); }
        public string GetPlugInInstance() { return _helper.GetPlugInInstance(); }
        public int GetModelerState() { return _helper.GetModelerState(); }
        public int FileNew() { return _helper.FileNew(); }
        public int SetNeedSaving(int flag) { return _helper.SetNeedSaving(flag); }
        public int GetNeedSaving() { return _helper.GetNeedSaving(); }
        public int GetProcessId() { return _helper.GetProcessId(); }
        public void RefreshImportFeature(string filePath, string projectFolder) { _helper.RefreshImportFeature(filePath, projectFolder); }
        public void UpdateParameterValues() { _helper.UpdateParameterValues(); }
        public void ReplaceImportFeatureSource(string originalSource, string newSource, string projectFolder) { _helper.ReplaceImportFeatureSource(originalSource, newSource, projectFolder); }
        public void RepairImportAttachFeatureFileSource(string originalSource, string newSource, bool fileRepaired) { _helper.RepairImportAttachFeatureFileSource(originalSource, newSource, fileRepaired); }
        public void UnregisterImportedFiles() { _helper.UnregisterImportedFiles(); }
        public string GetModelFile() { return _helper.GetModelFile(); }
        public bool SetModelPathAndFile(string path, string fileName) { return _helper.SetModelPathAndFile(path, fileName); }
        /// <summary>
        /// The wrapper holds no reference to the launched process, so ending it is left entirely to
        /// the remote helper.
        /// </summary>
        public void ExitSpaceClaim() { _helper.ExitSpaceClaim(); }
        public bool HasParameters { get { return _helper.HasParameters; } }
        public bool IsConnected { get { return _helper.IsConnected; } }
        public bool DocumentIsActive { get { return _helper.DocumentIsActive; } }
        public void RefreshMaterials() { _helper.RefreshMaterials(); }
    }
}
