/*
 * Stores a Guid in the project data model. Through that Guid the object reaches an
 * ISpaceClaimHelper kept in memory in Addin.StaticHelper's helper registry, so a persisted object
 * can get at state that exists only at run time.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.MaterialDesigner.Wrapper;
using Melmedex.MaterialDesigner.Connector;
using System;

namespace Melmedex.MaterialDesigner.Core.DataModel
{
    [DataEntity("MaterialDesignerHelperData", IsParameterizable=false, Exposure = ExposureLevel.User)]
    public class MaterialDesignerHelperDataObject : DataObject
    {
        [Spec(Default = null, Access = SpecAccess.ReadWrite, Usage = SpecUsage.Override, Exposure = ExposureLevel.User)]
        public string Guid;

        public MaterialDesignerHelperDataObject(string dataType, DataObjectContainer container)
            : base(dataType, container)
        {
        }

        public ISpaceClaimHelper SpaceClaimHelper
        {
            get
            {
                ISpaceClaimHelper spaceClaimHelper = null;
                // new Guid throws if Guid is still null, its spec default, or is not in a Guid
                // format, so read this property only after Guid holds a valid value.
                Guid guid = new Guid(Guid);
                // A Guid with no registered helper yields null rather than an exception.
                bool bFound = Addin.StaticHelper._SpaceClaimHelpers.TryGetValue(guid, out spaceClaimHelper);
                if (bFound == true)
                {
                    return spaceClaimHelper;
                }
                else
                {
                    return null;
                }
            }
        }       
    }
}
