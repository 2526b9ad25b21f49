using System;
using Melmedex.Addins.Infrastructure;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.MaterialDesigner.Core.DataModel;

namespace Melmedex.MaterialDesigner.Core.Commands
{
  /// <summary>
  /// Keeps "IsGeomCellUpdating" true while an update runs. Dispose clears it and closes the editor,
  /// unless it was running on entry, LeaveEditorOpenOnExit was called, or the DP manager is
  /// interactive.
  /// </summary>
  internal class UpdateMaterialDesignerCommandDisposer : IDisposable
  {
    DataReference _materialDesignerObjectRef;
    IFullContext _context;
    private bool _leaveEditorOpen = false; // default requirement for an Update is that MD will be closed after completion

    public void LeaveEditorOpenOnExit()
    {
      _leaveEditorOpen = true;
    }

    public UpdateMaterialDesignerCommandDisposer(IFullContext context, DataReference mdDataObjectRef)
    {
      _materialDesignerObjectRef = mdDataObjectRef;
      _context = context;
      Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty(_context, _materialDesignerObjectRef, "IsGeomCellUpdating", true);
      var isMDRunningOnDisposerEntry = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
      var mdDataObj = _context.Project.TryBind<MaterialDesignerDataObject>(_materialDesignerObjectRef);
      if (isMDRunningOnDisposerEntry)
      {
        // If MD is running already when we start the command (most likely through the Open action),
        // leave it open after refreshing values, which creates a new geometry, sends it to SC, and opens SC
        _leaveEditorOpen = true;
        try
        {
          // The busy check runs only when the editor is already running. An editor that is not
          // running is never checked here.
          Melmedex.MaterialDesigner.Core.Addin.throwExceptionIfGeometryAppBusy(_context, _materialDesignerObjectRef);
        }
        catch
        {
          // no Dispose follows a constructor that throws: the cell is not left marked as updating
          Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty(_context, _materialDesignerObjectRef, "IsGeomCellUpdating", false);
          throw;
        }
      }
    }

    public void Dispose()
    {
      Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.SetProperty(_context, _materialDesignerObjectRef, "IsGeomCellUpdating", false);
      var isMDRunningAfterActionPerformed = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<bool>(_context, _materialDesignerObjectRef, "IsRunning");
      var mdDataObj = _context.Project.TryBind<MaterialDesignerDataObject>(_materialDesignerObjectRef);
      if (isMDRunningAfterActionPerformed)
      {
        if (!_leaveEditorOpen && !Melmedex.MaterialDesigner.Core.Addin.GetDPUpdateMgr().IsInteractive) // in interactive mode, DP manager will leave MD open when done processing the sweep
        {
          Exit.InvokeAndWait(this._context, this._materialDesignerObjectRef.Container);
        }
        else
        {
          // When the editor stays open, only its refreshing flag is cleared, and the editor is not
          // exited.
          mdDataObj.GeometryEditor.SetGeometryCellRefreshing(false);
        }
      }
    }
  }
}
