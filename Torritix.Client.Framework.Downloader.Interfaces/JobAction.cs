/*
 * Names the operations that can be requested on a download job.
 */
namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public enum JobAction
    {
        Download,
        GetStatus,
        Recover,
        Cancel
    }
}
