/*
 * Sink contract that Log passes each formatted entry to, with one method per severity.
 */
namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public interface ILogger
    {
        void Error(string moduleId, string entry);
        void Warning(string moduleId, string entry);
        void Info(string moduleId, string entry);
        void Debug(string moduleId, string entry);
    }
}
