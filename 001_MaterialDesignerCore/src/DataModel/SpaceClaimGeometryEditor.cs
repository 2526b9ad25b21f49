/*
 * Runs a separate geometry application for one Material Designer data object and talks to it
 * through a remoted helper. Start launches the application through StartMD and registers a
 * callback helper under the data object's Guid in Addin.StaticHelper. It also registers a
 * GeometryApplicationConnectionObject under that Guid and stores the returned helper on it. The
 * SpaceClaimHelper property reads that helper back by Guid, and most other overrides simply
 * forward to it. Duplicate re-keys both registry entries to a copied data object. Exit asks the
 * application to quit, waits on its process id, and then clears the helper and the callback
 * registration.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Channels;

using System.Linq;
using System.Collections.Generic;

using Melviren.IPC.Remoting.Connection;
using Melmedex.MaterialDesigner.Wrapper;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Preference.Queries;
using Melmedex.Addins.Infrastructure.StaticHelpers;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.MaterialDesigner.Connector;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.MaterialDesigner.Core.Commands;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
    public class SpaceClaimGeometryEditor : BaseGeometryEditor
    {
        /// <summary>
        /// Only swaps the icon key; the data object and Guid come from the base constructor.
        /// </summary>
        public SpaceClaimGeometryEditor(MaterialDesignerDataObject mdDataObject) : base(mdDataObject)
        {
            _iconName = "cad_spaceclaim";
        }

        public override int GetModelerState()
        {
            return SpaceClaimHelper.GetModelerState();
        }

        /// <summary>
        /// Reads the data object's flag instead of asking the helper, so it needs no live
        /// connection.
        /// </summary>
        public override bool IsRunning()
        {
            return _materialDesignerDataObject.IsRunning;
        }

        /// <summary>
        /// Returns 1 when a helper is already connected, in which case the application is only
        /// activated. Also returns 1 when a callback helper is already registered for this Guid.
        /// Returns 0 when the launch produced a live handle. Returns 2 when it did not, and in that
        /// case the callback registration is undone.
        /// </summary>
        public override int Start(IFullContext context, Melmedex.Core.DataModel.ProjectSystem.DataContainerReference mdContainer,
                bool startInBatchMode, bool suppressUnitBox,string StartupArguments)
        {
            _startInBatchMode = startInBatchMode;
            if (SpaceClaimHelper != null)
            {
                SpaceClaimHelper.ActivateSpaceClaim();
                return 1;
            }
            
            // The container is fetched with the add-in's magic key, and the callback data object
            // is created inside it under the container's write lock.
            DataObjectContainer container = context.Project.GetContainerObject(mdContainer, MaterialDesignerStringConstants.szMagicKey) as DataObjectContainer;

            SpaceClaimCallBackDataObject spaceClaimCallBackObj = null;
            using (context.ContainerWriteLock(mdContainer))
            {
                spaceClaimCallBackObj = new SpaceClaimCallBackDataObject("SCDataObject", container);
            }
            // The callback helper holds the data object's reference and the add-in's command
            // context.
            MaterialDesignerCallbackHelper callbackHelper = new MaterialDesignerCallbackHelper(_materialDesignerDataObject.GetDataReference());
            callbackHelper.SetCommandContext(Addin.GetCommandContext());

            string guid = _materialDesignerDataObject.Guid;
            spaceClaimCallBackObj.Guid = guid;
            Guid realGuid = new Guid(guid);
            MaterialDesignerCallbackHelper callbackHelperTemp = null;
            // The registry holds at most one callback helper per Guid. If one is already present,
            // Start stops with 1 and the helper built above is not registered.
            if (Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(realGuid, out callbackHelperTemp) == false)
            {
                Addin.StaticHelper._SpaceClaimCallbackHelpers.Add(realGuid, callbackHelper);                
            }
            else
            {
                return 1;
            }

            DataReference callbackProviderRef = spaceClaimCallBackObj.GetDataReference();
            
            _materialDesignerDataObject.IsSCRunningInBatchMode = startInBatchMode;

            // The application is launched from the scdm subfolder of the install directory.
            string installDir = PathHelper.InstallDirectory;
            installDir = Path.Combine(installDir, "scdm");
            string arguments = StartupArguments;

            // The ShowBetaOptions preference adds one incubator feature, and a second feature is
            // always added. Each feature joins an existing "/incubator=" list with a comma, or
            // starts the switch. Example: empty StartupArguments with the preference true gives `
            // /incubator="Small Units Modeling","Melmedex Meshing, Blocking, ST"` followed by the
            // /addins switch.
            var useBetaFeatures = GetPreferenceValueQuery.InvokeAndWait(context, "ShowBetaOptions");
            if ((bool)useBetaFeatures)
                arguments += (arguments.Contains("/incubator=") ? "," : " /incubator=") + "\"Small Units Modeling\"";
            arguments += (arguments.Contains("/incubator=") ? "," : " /incubator=") + "\"Melmedex Meshing, Blocking, ST\"";
            arguments += " /addins=\"MaterialDesigner\",\"MaterialDesignerConnector\"";

            bool useWbLanguage = (bool)GetPreferenceValueQuery.InvokeAndWait(context, "GeometryUseWBLanguageInSpaceClaim");
            
            // StartMD gets the callback object's reference, whose SpaceClaimCallBackHelper
            // property resolves to the helper just registered. It also gets the container name,
            // geometry file, temporary plug-in name, batch flag, install folder, language flag and
            // the built arguments.
            var handle = StartMD.InvokeAndWait(context, callbackProviderRef, container.Name, _materialDesignerDataObject.GeometryFilePath,
                                                _materialDesignerDataObject.TemporaryPlugInName, _startInBatchMode, installDir, useWbLanguage,  arguments);
            // A null handle or one that is no longer alive counts as a failed launch.
            if (handle != null && handle.IsAlive)
            {
                // The remoted helper is read from the handle and stored on this Guid's connection
                // object. The connection object is created and registered on first use; an
                // existing one, such as one kept after Exit, is reused.
                IMaterialDesignerHelper spaceClaimHelper = DataModelHelper.GetProperty<IMaterialDesignerHelper>
                    (context, handle, "SpaceClaimHelper");

                GeometryApplicationConnectionObject connObj = null;
                if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(new Guid(guid), out connObj) == false)
                {
                    connObj = new GeometryApplicationConnectionObject();
                    connObj.Guid = new Guid(guid);
                    Addin.StaticHelper._GeometryApplicationConnectionObjects.Add(connObj.Guid, connObj);
                }
                connObj.SpaceClaimHelper = spaceClaimHelper;
                return 0;
            }
            else
            {
                // Undoing the registration lets a later Start register again instead of returning
                // 1 early.
                Addin.StaticHelper._SpaceClaimCallbackHelpers.Remove(realGuid);
                return 2;
            }
            
        }

        /// <summary>
        /// Moves this editor's runtime state to the duplicated data object. Nothing happens unless
        /// both registries hold non-null entries for the old Guid. Both entries are removed before
        /// being added under the new Guid, so Add does not throw when the two Guids are equal. The
        /// callback helper is pointed at the new reference and the editor rebinds itself.
        /// </summary>
        public override void Duplicate(IFullContext context, DataReference mdDataObjectRef, 
                    DataReference duplicatedMaterialDesignerDataObjectRef, string duplicatedCellFile)
        {
            GeometryApplicationConnectionObject connObj = null;
            Guid oldGuid = new Guid(DataModelHelper.GetProperty<string>(context, mdDataObjectRef, "Guid"));
            Guid newGuid = new Guid(DataModelHelper.GetProperty<string>(context, duplicatedMaterialDesignerDataObjectRef, "Guid"));
            MaterialDesignerCallbackHelper callbackHelper = null;
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(oldGuid, out connObj)
                && Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(oldGuid, out callbackHelper))
            {
                if (connObj != null && callbackHelper != null)
                {
                    Addin.StaticHelper._GeometryApplicationConnectionObjects.Remove(oldGuid);
                    Addin.StaticHelper._SpaceClaimCallbackHelpers.Remove(oldGuid);

                    connObj.Guid = newGuid;
                    callbackHelper.setMaterialDesignerDataReference(duplicatedMaterialDesignerDataObjectRef);
                    Addin.StaticHelper._GeometryApplicationConnectionObjects.Add(newGuid, connObj);
                    Addin.StaticHelper._SpaceClaimCallbackHelpers.Add(newGuid, callbackHelper);
                    ResetMaterialDesignerDataObject(context, duplicatedMaterialDesignerDataObjectRef);

                    // The application is told about the new model location only when the
                    // duplicated cell file exists and the new data object reports IsRunning.
                    if (File.Exists(duplicatedCellFile))
                    {
                        bool isRunning = DataModelHelper.GetProperty<bool>(context, duplicatedMaterialDesignerDataObjectRef, "IsRunning");
                        if (isRunning)
                        {
                             
                            // The folder keeps a trailing separator and the name drops its
                            // extension; for example, work\geom\model.scdoc gives "work\geom\" and
                            // "model".
                            String path = Path.GetDirectoryName(duplicatedCellFile) + Path.DirectorySeparatorChar;
                            String fileName = Path.GetFileNameWithoutExtension(duplicatedCellFile);
                            connObj.SpaceClaimHelper.SetModelPathAndFile(path, fileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remoting failures while asking the application to exit, or while reading its process id,
        /// are only traced, so the cleanup below still runs. The connection object stays registered
        /// with its helper cleared, which lets a later Start reuse it.
        /// </summary>
        public override void Exit()
        {
            try
            {
                SpaceClaimHelper.ExitSpaceClaim();
            }
            catch (System.Runtime.Remoting.RemotingException e)
            {
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.StackTrace);
            }

            Guid realGuid = new Guid(Guid);
            GeometryApplicationConnectionObject connObj = null;
            if (SpaceClaimHelper != null)
            {
                try
                {
                    // The process id is fetched and handed to Addin.SleepTillProcessIsDead before
                    // any registry entry is cleared.
                    int processId = SpaceClaimHelper.GetProcessId();

                    Addin.SleepTillProcessIsDead(processId);
                }
                catch (System.Runtime.Remoting.RemotingException e)
                {
                    Trace.WriteLine(e.Message);
                    Trace.WriteLine(e.StackTrace);
                }
            }
            // The callback registration is removed only when a connection object exists for this
            // Guid.
            if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(realGuid, out connObj))
            {
                connObj.SpaceClaimHelper = null;
                MaterialDesignerCallbackHelper callbackHelper = null;
                if (Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(realGuid, out callbackHelper))
                {
                    Addin.StaticHelper._SpaceClaimCallbackHelpers.Remove(realGuid);
                    callbackHelper = null;
                }
            }
        }

        /// <summary>
        /// Exit already includes the wait on the process id, so nothing more is needed.
        /// </summary>
        public override void ExitAndWait()
        {
            Exit();
        }
        /// <summary>
        /// Keeps the base default of -1.
        /// </summary>
        public override int CreateCustomToolbar(int tbID)
        {
            return base.CreateCustomToolbar(tbID);
        }

        /// <summary>
        /// WB units are applied after creating the new file, and only when
        /// GeometryUseWBUnitsInSpaceClaim is true. The unit names go through SetLengthUnit, which
        /// applies nothing if either name fails to convert.
        /// </summary>
        public override void FileNew()
        {
            SpaceClaimHelper.FileNew();
            var useWbUnits = GetPreferenceValueQuery.InvokeAndWait(CurrentContext.AsWriteContext, "GeometryUseWBUnitsInSpaceClaim");
            if((bool)useWbUnits)
                SetLengthUnit(Addin.GetLengthUnit(CurrentContext.AsWriteContext), Addin.GetAngleUnit(CurrentContext.AsWriteContext));
        }

        public override int Open(string filePath)
        {
            return SpaceClaimHelper.OpenSCDOC(filePath);
        }
        public override int Save(string filePath)
        {
            return SpaceClaimHelper.DoSave(filePath);
        }

        /// <summary>
        /// Keeps the base default of -1.
        /// </summary>
        public override int Import(string filePath, int fileType)
        {
            return base.Import(filePath, fileType);
        }
        public override int Export(string strFileName)
        {
            return SpaceClaimHelper.Export(strFileName);
        }
        public override int Generate()
        {
            return SpaceClaimHelper.Generate();
        }
        public override int RunScript(string filePath, bool useAsMacro)
        {
            return SpaceClaimHelper.RunScript(filePath, useAsMacro);
        }
        public override void RefreshImportFeature(string filePath, string projectFolder)
        {
            SpaceClaimHelper.RefreshImportFeature(filePath, projectFolder);
        }

        /// <summary>
        /// This override and the next two add nothing to the base, whose versions do nothing.
        /// </summary>
        public override void RefreshAttachFeature(string filePath, string projectFolder, bool useEditorParams)
        {
            base.RefreshAttachFeature(filePath, projectFolder, useEditorParams);
        }

        public override void ReplaceImportFeatureSource(string originalPath, string newPath, string projectFolder)
        {
            SpaceClaimHelper.ReplaceImportFeatureSource(originalPath, newPath, projectFolder);
        }

        public override void ReplaceAttachFeatureSource(string originalPath, string newPath, string projectFolder)
        {
            base.ReplaceAttachFeatureSource(originalPath, newPath, projectFolder);
        }

        public override void RepairImportAttachFeatureSource(string originalPath, string newPath, bool isRepaired)
        {
            base.RepairImportAttachFeatureSource(originalPath, newPath, isRepaired);
        }

        /// <summary>
        /// Only assignment success comes from the helper; this editor always reports
        /// isParameterValuesChanged as false.
        /// </summary>
        public override void UpdateParameters(Dictionary<string, double> paramsInWB2, int[] unitArray,
                                                        out bool isParamAssignmentSucceeded, out bool isParameterValuesChanged)
        {
            SpaceClaimHelper.UpdateParameters(paramsInWB2, out isParamAssignmentSucceeded);
            isParameterValuesChanged = false;
        }


        /// <summary>
        /// Uses the caller's Guid rather than this editor's. The registry indexer throws
        /// KeyNotFoundException when no callback helper is registered for that Guid.
        /// </summary>
        public override void RemoveParametersCreatedDuringTheSession(Guid dataRefGuid)
        {
            MaterialDesignerCallbackHelper callbackHelper = Addin.StaticHelper._SpaceClaimCallbackHelpers[dataRefGuid];
            callbackHelper.RemoveParametersCreatedDuringTheSession();
        }


        public override void UpdateAllWB2ToEditorPreferences(IFullContext context, Dictionary<string, object> WB1PreferencesMap)
        {
            SpaceClaimHelper.UpdateAllWB2ToSCPreferences(WB1PreferencesMap);
        }

        /// <summary>
        /// Looks up the connection object by this editor's Guid on every read. It returns null when
        /// no object is registered or after Exit has cleared the helper, so the forwarding methods
        /// need a successful Start behind them.
        /// </summary>
        public IMaterialDesignerHelper SpaceClaimHelper
        {
            get
            {
                GeometryApplicationConnectionObject connObj = null;
                Guid guid = new Guid(Guid);
                if (Addin.StaticHelper._GeometryApplicationConnectionObjects.TryGetValue(guid, out connObj))
                {
                    return connObj.SpaceClaimHelper;
                }
                else
                {
                    return null;
                }
            }
        }
        public override void SetProjectSaveStatus(int status)
        {
            SpaceClaimHelper.SetProjectSavedStatus(status);
        }

        public override string GetPlugInInstance()
        {
            return SpaceClaimHelper.GetPlugInInstance();
        }

        public override void SetProjectName(string name)
        {
            SpaceClaimHelper.SetProjectName(name);
        }
        public override void SetSystemName(string name)
        {
            SpaceClaimHelper.SetSystemName(name);
        }
        public override void SetSystemId(string id)
        {
            SpaceClaimHelper.SetSystemId(id);
        }
        public override void SetUniqueSystemName(string name)
        {
            SpaceClaimHelper.SetUniqueSystemName(name);
        }
        public override void SetFrameworkPID(int pid)
        {
            SpaceClaimHelper.SetFrameworkPID(pid);
        }

        /// <summary>
        /// Reached from SetLengthUnit once both unit codes are non-negative.
        /// </summary>
        protected override void SetUnitSystem(int lengthUnit, int angleUnit)
        {
            SpaceClaimHelper.SetUnit(lengthUnit, angleUnit);
        }
        public override void SetNeedSaving(int flag)
        {
            SpaceClaimHelper.SetNeedSaving(flag);
        }
        public override int GetNeedSaving()
        {
            return SpaceClaimHelper.GetNeedSaving();
        }
        public override string GetModelFile()
        {
            return SpaceClaimHelper.GetModelFile();
        }
        public override void SetGeometryCellRefreshing(bool refreshing)
        {
            SpaceClaimHelper.SetGeometryCellRefreshing(refreshing);
        }

        public override void AllowCallbacks(bool enable)
        {
            SpaceClaimHelper.AllowCallBacks(enable);
        }
        /// <summary>
        /// Implements the base class's only abstract member by forwarding to the helper.
        /// </summary>
        public override void RefreshMaterials()
        {
            SpaceClaimHelper.RefreshMaterials();
        }
    }
}
