/*
 * Stores a Guid in the project data model and resolves it to the MaterialDesignerCallbackHelper
 * registered under the same Guid, exposed as an ISpaceClaimCallbackHelper.
 * SpaceClaimGeometryEditor.Start creates one of these objects, sets its Guid and passes its data
 * reference to the launched application.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.MaterialDesigner.Core.Commands;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Connector;
using System;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
    [DataEntity("SpaceClaimCallBackData", IsParameterizable=false, Usage = SpecUsage.Override)]
    public class SpaceClaimCallBackDataObject : DataObject
    {
        [Spec(Default = null, Access = SpecAccess.ReadWrite, Usage = SpecUsage.Override, Exposure = ExposureLevel.User)]
        public string Guid;
        public SpaceClaimCallBackDataObject(string dataType, DataObjectContainer container)
            : base(dataType, container)
        {
        }

        public ISpaceClaimCallbackHelper SpaceClaimCallBackHelper
        {
            get
            {
                MaterialDesignerCallbackHelper callbackHelper = null;
                // Parsing throws while Guid is null or malformed; Start assigns it right after
                // creating the object and before handing the object's reference to StartMD.
                Guid guid = new Guid(Guid);
                // Returns null when no helper is registered for the Guid, for example after a
                // failed Start has removed the entry.
                if (Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(guid, out callbackHelper) == true)
                {
                    return callbackHelper;
                }
                else
                {
                    return null;
                }
            }
        }       
    }
}
