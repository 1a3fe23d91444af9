/*
 * Deployment operations that publish or download a project or launch a client, given an editor,
 * start alarm and operator servers, and hold an OAuth client.
 */
namespace FENRATRA.Talnedor
{
    public interface IDeploymentService
    {
        IOAuthClient OAuthClient { get; set; }

        void PublishProject(ISym3OperatorEditor editor);
        void DownloadProject(ISym3OperatorEditor editor);
        void LaunchClient(ISym3OperatorEditor editor);
        void StartAlarmServer();
        void StartOperatorServer();
        void LaunchClientWithOptions();
    }
}
