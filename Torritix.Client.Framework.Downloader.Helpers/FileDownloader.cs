/*
 * Runs download jobs on background threads and tracks each one through a status machine kept in a
 * lock-guarded dictionary keyed by job id. Download marks a job Queuing and starts a worker. The
 * worker moves the job to InProgress, copies each file, moves it to Transferred, checks the hashes
 * and ends at Completed or InError. CancelJob and RetryJob add further moves. Every move goes
 * through ChangeStatus, which applies only from the expected statuses, so a job canceled mid-run
 * fails its next move and its worker stops without an event.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Torritix.Client.Framework.Downloader.Interfaces;
#endregion

namespace Torritix.Client.Framework.Downloader.Helpers
{
    /// <summary>
    /// Transfers each job's files with WebClient on a worker thread, validates their checksums and
    /// reports the outcome through DownloadComplete or DownloadError. Statuses are kept in memory,
    /// so a job read back from the config after a restart is Unknown here.
    /// </summary>
    public class FileDownloader : IDownloader
    {
        private const string ModuleId = "FileDownloader";
        /// <summary>
        /// A missing key reads as Unknown. Entries are never removed, so ended jobs stay listed for
        /// the life of the instance.
        /// </summary>
        private readonly Dictionary<string, JobStatus> jobStatuses = new Dictionary<string, JobStatus>();
        private readonly object statusLock = new object();

        public event EventHandler<DownloadEventArgs> DownloadComplete;
        public event EventHandler<DownloadEventArgs> DownloadError;
        public event EventHandler<LogRequestArgs> LogEntryRequest;

        /// <summary>
        /// Queues a new job and starts its transfer on a worker thread; returns at once.
        /// </summary>
        public JobContext Download(string jobName, List<FileDownload> files, NetworkCredential NetworkCredential)
        {
            var context = new JobContext { JobId = Guid.NewGuid().ToString(), JobName = jobName, Files = files, NetworkCredential = NetworkCredential };
            // A fresh Guid has no entry yet, so the move from Unknown succeeds. Setting Queuing
            // before the thread starts lets the Queuing check in Transfer pass.
            this.ChangeStatus(context, JobStatus.Queuing, JobStatus.Unknown);
            this.StartTransfer(context);
            return context;
        }

        public JobContext Download(string jobName, FileDownload file, NetworkCredential NetworkCredential)
        {
            return this.Download(jobName, new List<FileDownload> { file }, NetworkCredential);
        }

        public JobStatus GetJobStatus(JobContext context)
        {
            lock (this.statusLock)
            {
                JobStatus status;
                return this.jobStatuses.TryGetValue(context.JobId, out status) ? status : JobStatus.Unknown;
            }
        }

        public bool CancelJob(JobContext context)
        {
            // Completed, InError and Canceled jobs are refused. Canceling only changes the status,
            // so a file already inside DownloadFile still finishes before the worker sees the
            // change.
            return this.ChangeStatus(context, JobStatus.Canceled, JobStatus.Queuing, JobStatus.InProgress, JobStatus.Retrying);
        }

        public bool RetryJob(JobContext context)
        {
            // Unknown is accepted, so a context this instance holds no status for, such as one
            // read back from the config, can be started. A running or completed job returns false
            // and no thread starts.
            if (!this.ChangeStatus(context, JobStatus.Retrying, JobStatus.InError, JobStatus.Canceled, JobStatus.Unknown))
            {
                return false;
            }

            this.StartTransfer(context);
            return true;
        }

        /// <summary>
        /// MD5 for Md5 and SHA-256 for Sha2, compared with Hash as hex, ignoring case.
        /// </summary>
        public bool ValidateChecksumForDownloadedFiles(List<FileDownload> files)
        {
            // An empty list yields true. A missing file fails without being hashed.
            return files.All(file => File.Exists(file.DestinationFileName)
                && string.Equals(ComputeHash(file), file.Hash, StringComparison.OrdinalIgnoreCase));
        }

        private static string ComputeHash(FileDownload file)
        {
            using (var algorithm = file.HashType == VerificationCodeType.Md5 ? (HashAlgorithm)MD5.Create() : SHA256.Create())
            using (var stream = File.OpenRead(file.DestinationFileName))
            {
                // BitConverter gives dash-separated upper-case pairs such as "AB-12", which become
                // "AB12". The case-insensitive compare then lets lower-case stored hashes match.
                return BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        private void StartTransfer(JobContext context)
        {
            new Thread(() => this.Transfer(context)) { IsBackground = true }.Start();
        }

        private void Transfer(JobContext context)
        {
            // The worker runs only from Queuing or Retrying, so a job canceled before its thread
            // starts does nothing.
            if (!this.ChangeStatus(context, JobStatus.InProgress, JobStatus.Queuing, JobStatus.Retrying))
            {
                return;
            }

            this.RequestLog(LogRequestArgs.LogLevel.Info, "Job " + context.JobId + " started");
            var args = new DownloadEventArgs { JobId = context.JobId };
            try
            {
                using (var client = new WebClient { Credentials = context.NetworkCredential })
                {
                    foreach (var file in context.Files)
                    {
                        // A canceled job stops before its next file.
                        if (this.GetJobStatus(context) == JobStatus.Canceled)
                        {
                            return;
                        }

                        // This overwrites any existing destination file. An exception ends the
                        // loop and lands in the catch with IsTransferComplete still false.
                        client.DownloadFile(file.SourceUrl, file.DestinationFileName);
                    }
                }

                // This fails when the job was canceled during the last file, and the worker then
                // returns without an event.
                if (!this.ChangeStatus(context, JobStatus.Transferred, JobStatus.InProgress))
                {
                    return;
                }

                args.IsTransferComplete = true;
                args.IsChecksumValidationSuccessful = this.ValidateChecksumForDownloadedFiles(context.Files);
            }
            catch (Exception ex)
            {
                // Both transfer and hashing failures land here. IsChecksumValidationSuccessful
                // stays false, so the error branch follows.
                args.ErrorCode = ex.HResult;
                args.ErrorReason = ex.Message;
            }

            // Worked case: two files copied with the second hash wrong gives IsTransferComplete
            // true and checksum false. Transferred then moves to InError and DownloadError fires
            // with a null ErrorReason. Handlers run on this worker thread.
            if (args.IsChecksumValidationSuccessful && this.ChangeStatus(context, JobStatus.Completed, JobStatus.Transferred))
            {
                this.RequestLog(LogRequestArgs.LogLevel.Info, "Job " + context.JobId + " completed");
                this.DownloadComplete?.Invoke(this, args);
            }
            else if (this.ChangeStatus(context, JobStatus.InError, JobStatus.InProgress, JobStatus.Transferred))
            {
                // ErrorReason is null after a checksum mismatch, hence the fallback text.
                this.RequestLog(LogRequestArgs.LogLevel.Error, "Job " + context.JobId + " failed: " + (args.ErrorReason ?? "checksum validation failed"));
                this.DownloadError?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Sets the job's status when it is one of the given ones; true if it was set.
        /// </summary>
        private bool ChangeStatus(JobContext context, JobStatus newStatus, params JobStatus[] fromStatuses)
        {
            // The lock is reentrant, so the nested lock in GetJobStatus on this thread does not
            // block. Holding it makes the check and the write a single step.
            lock (this.statusLock)
            {
                if (!fromStatuses.Contains(this.GetJobStatus(context)))
                {
                    return false;
                }

                this.jobStatuses[context.JobId] = newStatus;
                return true;
            }
        }

        private void RequestLog(LogRequestArgs.LogLevel level, string entry)
        {
            this.LogEntryRequest?.Invoke(this, new LogRequestArgs(level, ModuleId, entry));
        }
    }
}
