using System;
using System.Collections.Generic;
using System.Net;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public interface IDownloader
    {
        event EventHandler<DownloadEventArgs> DownloadComplete;
        event EventHandler<DownloadEventArgs> DownloadError;
        /// <summary>
        /// Lets an implementation route log entries to its host rather than calling Log directly.
        /// </summary>
        event EventHandler<LogRequestArgs> LogEntryRequest;

        JobContext Download(string jobName, List<FileDownload> files, NetworkCredential NetworkCredential);
        /// <summary>
        /// Single-file overload of the list form; both return the context used for later status,
        /// cancel and retry calls.
        /// </summary>
        JobContext Download(string jobName, FileDownload file, NetworkCredential NetworkCredential);
        JobStatus GetJobStatus(JobContext context);
        /// <summary>
        /// Stops the current job.
        /// </summary>
        /// <returns>True if success.</returns>
        bool CancelJob(JobContext context);


        /// <summary>
        /// Retries a particularly failed job.
        /// </summary>
        /// <returns>True if successful retry. False for a job that isn't yet in an error or canceled state.</returns>
        bool RetryJob(JobContext context);

        /// <summary>
        /// Checks each file against its Hash and HashType; the result covers the whole list at
        /// once.
        /// </summary>
        bool ValidateChecksumForDownloadedFiles(List<FileDownload> files);
    }
}
