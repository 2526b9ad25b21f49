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
                MaterialDesignerCallbackHelper spaceClaimCallbacHelper = null;
                Guid guid = new Guid(Guid);
                bool bFound = Addin.StaticHelper._SpaceClaimCallbackHelpers.TryGetValue(guid, out spaceClaimCallbacHelper);
                if (bFound == true)
                {
                    return spaceClaimCallbacHelper;
                }
                else
                {
                    return null;
                }
            }
        }       
    }
}
