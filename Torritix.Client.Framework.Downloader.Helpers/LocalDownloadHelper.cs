/*
 * Connects UI input to an IDownloader and to the saved job list. ProcessDownloadAction turns a
 * block of "name-hash" lines into FileDownload entries, starts a download and saves the returned
 * job context through the file helper. ProcessJobAction later looks up a saved job by id, then
 * runs recover, cancel or status on it and reports the outcome in a message box. When message
 * boxes are turned off at construction, those reports are not shown.
 */
#region
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Torritix.Client.Framework.Downloader.Interfaces;
#endregion

namespace Torritix.Client.Framework.Downloader.Helpers
{
#pragma warning disable 1591
    public class LocalDownloadHelper
    {
        #region Public Methods and Operators
        private const string JobRecoverySuccessMessage = "The recovery process for Job with the given context has been initiated successfully.";
        private const string JobRecoveryFailureMessage = "An error occured when trying to recover the given job";
        private const string JobCancelFailureMessage = "An error occured when trying to cancel the given job";
        private const string JobCancelSuccessMessage = "Job Canceled successfully";
        /// <summary>
        /// Used as the caption of every message box.
        /// </summary>
        private const string DownloaderProductVersion = "FileDownloader v1.0";
        private const string JobStatusPrefixMessage = "The status of the job is: ";
        private readonly string[] definedDelimiters;
        private IFileReadWriteHelper fileReadWriteHelper;
        private readonly IDownloader fileDownloader;
        /// <summary>
        /// When true, ShowMessageBox does nothing, so ProcessJobAction shows neither results nor
        /// errors.
        /// </summary>
        private readonly bool suppressMessageBox;


        public LocalDownloadHelper(IDownloader fileDownloader, IFileReadWriteHelper fileReadWriteHelper, bool suppressMessages = false)
        {
            // "\r\n" is listed first so a CRLF pair counts as one break. Blank lines are then
            // dropped by RemoveEmptyEntries in GetFileList.
            definedDelimiters = new[] { "\r\n", "\r", "\n" };
            this.fileDownloader = fileDownloader;
            this.fileReadWriteHelper = fileReadWriteHelper;
            this.suppressMessageBox = suppressMessages;
        }

        public List<JobContext> GetPastIncompleteJobs()
        {
            return this.fileReadWriteHelper.GetJobList();
        }

        public void ClearJobFromConfigFile(string jobId)
        {
            this.fileReadWriteHelper.ClearJobFromConfig(jobId);
        }

        public void ShowMessageBox(bool isErrorEncountered, string message)
        {
            if (!this.suppressMessageBox)
            {
                MessageBox.Show(message, DownloaderProductVersion, MessageBoxButtons.OK, isErrorEncountered ? MessageBoxIcon.Error : MessageBoxIcon.Information);
            }
        }

        public void ProcessDownloadAction(string jobName, string unprocessedFileNames, string sourceDir, string destinationDir, string username, string password)
        {
            var credentials = new NetworkCredential(username, password);
            var jobContext = this.fileDownloader.Download(jobName, this.GetFileList(unprocessedFileNames, sourceDir, destinationDir), credentials);
            // A null job context from Download leaves the config untouched, so no entry is saved
            // for that job.
            if (jobContext != null)
                UpdateConfig(jobContext);
        }

        public void ProcessJobAction(JobAction jobAction, string jobId)
        {
            try
            {
                // A lookup that finds no job throws JobNotFoundException. Any exception is written
                // to debug output and its message shown in the error box.
                var jc = this.fileReadWriteHelper.GetJobContextFromJobId(jobId);
                if (jc == null)
                {
                    throw new JobNotFoundException("No job with the id " + jobId + " was found in config.");
                }

                // GetDisplayMessage carries out the action itself, so an exception thrown by
                // RetryJob, CancelJob or GetJobStatus also ends up in the catch below.
                this.ShowMessageBox(false, GetDisplayMessage(jobAction, jc));
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                this.ShowMessageBox(true, ex.Message);
            }
        }

        public void UpdateConfig(JobContext jc)
        {
            this.fileReadWriteHelper.UpdateConfig(jc);
        }

        private string GetDisplayMessage(JobAction jobAction, JobContext jc)
        {
            switch (jobAction)
            {
                case JobAction.Recover:
                    // The message depends only on the downloader's bool result. Nothing here
                    // removes the job from the config in either case.
                    return this.fileDownloader.RetryJob(jc) ? JobRecoverySuccessMessage : JobRecoveryFailureMessage;
                case JobAction.Cancel:
                    return this.fileDownloader.CancelJob(jc) ? JobCancelSuccessMessage : JobCancelFailureMessage;
                case JobAction.GetStatus:
                    return JobStatusPrefixMessage + this.fileDownloader.GetJobStatus(jc).ToString();
                default:
                    // An unlisted action yields an empty message, which ShowMessageBox still shows
                    // as an information box.
                    return string.Empty;
            }
        }

        private List<FileDownload> GetFileList(string unprocessedFileList, string source, string destination)
        {
            // For example, "a.zip-1f\r\n\r\nb.zip-2e" gives two entries, because the empty entry
            // between the breaks is removed.
            var fileList = unprocessedFileList.Split(this.definedDelimiters, StringSplitOptions.RemoveEmptyEntries);
            return this.BuildFileList(fileList, source, destination);
        }

        private List<FileDownload> BuildFileList(string[] fileNames, string source, string destination)
        {
            var fileList = new List<FileDownload>();
            foreach (var fileName in fileNames)
            {
                // Each line must read "name-hash", for example "a-1.zip - 3f2c" gives name
                // "a-1.zip" and hash "3f2c": a hash holds no '-', so the line is cut at the last one.
                // A line without '-' throws ArgumentOutOfRange.
                var separator = fileName.LastIndexOf('-');
                var item = new[] { fileName.Substring(0, separator), fileName.Substring(separator + 1) };

                var file = new FileDownload
                                 {
                                     SourceUrl = Path.Combine(source, item[0].Trim()),
                                     DestinationFileName = Path.Combine(destination, item[0].Trim()),
                                     Hash = item[1].Trim(),
                                     HashType = VerificationCodeType.Md5
                                 };

                fileList.Add(file);
            }
            return fileList;
        }
        #endregion
    }
#pragma warning restore 1591
}
