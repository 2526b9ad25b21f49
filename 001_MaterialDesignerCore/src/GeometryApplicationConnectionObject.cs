/*
 * Holds the runtime state of one geometry application connection, stored per Guid in
 * Addin.StaticHelper. That state is the remoted helper, a server-to-client connection, the busy,
 * exit and termination flags, and a list of files queued for deletion.
 */
using Melmedex.MaterialDesigner.Connector;
using Melviren.IPC.Remoting.Server;
using Melmedex.MaterialDesigner.Wrapper;
using Melmedex.MaterialDesigner.Core.DataModel;
using System;
using System.IO;
using System.Collections.Generic;

namespace Melmedex.MaterialDesigner.Core
{
    public class GeometryApplicationConnectionObject
    {
        public Guid Guid;
        public IServerToClientConnection ServerToClientConnection;
        public IMaterialDesignerHelper SpaceClaimHelper;
        public bool IsGeometryAppBusy;
        public List<String> FilesForPostStopDeletion = new List<String>();
        public bool IsExitCommandBeingExecuted;
        public bool AllowProcessTermination = true;

        /// <summary>
        /// Resets the flags to their defaults and tries to delete each queued file, ignoring any
        /// failure. The list is emptied either way, so a file that could not be deleted is not
        /// tried again.
        /// </summary>
        public void ResetGeometryEditorStatusData()
        {
            IsExitCommandBeingExecuted = false;
            AllowProcessTermination = true;
            IsGeometryAppBusy = false;
            
            foreach (String file in FilesForPostStopDeletion)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }
            }
            FilesForPostStopDeletion.Clear();
        }
    }
}
