/*
 * Extends IHelper with one extra command that takes no arguments and returns nothing.
 */
namespace Melmedex.MaterialDesigner.Connector
{
    public interface IMDHelper : IHelper
    {
        void RefreshMaterials();
    }
}
