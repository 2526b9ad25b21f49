/*
 * Extends ICallback with a file backup request and with create, change and remove notifications
 * for output parameters, alongside the plain parameter callbacks.
 */
namespace Melmedex.MaterialDesigner.Connector
{
    public interface IMDCallback : ICallback
    {
        void BackupFile(string filename);

        void onOutputParameterCreated(string parameterName, double parameterValue);

        void onOutputParameterChanged(string parameterName, double parameterValue);

        void onOutputParameterRemoved(string parameterName);
    }
}
