/*
 * Flags a geometry connection as exiting for the length of a using block; on dispose it resets
 * that connection's status data and blanks the data object's TemporaryPlugInName property under a
 * container write lock.
 */
using System;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    internal class ExitCommandDisposer : IDisposable
    {
        private GeometryApplicationConnectionObject _connectionObject;
        private DataReference _mdDataObjRef;
        private IFullContext _context;
        public ExitCommandDisposer(IFullContext context, GeometryApplicationConnectionObject connectionObject, DataReference mdDataObjectRef)
        {
            _context = context;
            _mdDataObjRef = mdDataObjectRef;
            _connectionObject = connectionObject;
            // A null connection skips the flag, and skips the reset on dispose.
            if (_connectionObject != null)
            {
                _connectionObject.IsExitCommandBeingExecuted = true;
            }
        }

        public void Dispose()
        {
            if (_connectionObject != null)
            {
                _connectionObject.ResetGeometryEditorStatusData();
            }
            // Runs even when there is no connection, and even if the guarded call throws.
            using (_context.ContainerWriteLock(_mdDataObjRef.Container))
            {
                _context.Project.SetProperty(_mdDataObjRef, "TemporaryPlugInName", "");
            }
        }
    }
}
