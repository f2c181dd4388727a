/*
 * Carries a job's outcome to IDownloader's DownloadComplete and DownloadError handlers: job id,
 * transfer and checksum success, and error details.
 */
using System;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public class DownloadEventArgs : EventArgs
    {
        public string JobId { get; set; }
        public bool IsTransferComplete { get; set; }
        public bool IsChecksumValidationSuccessful { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorReason { get; set; }
    }
}
