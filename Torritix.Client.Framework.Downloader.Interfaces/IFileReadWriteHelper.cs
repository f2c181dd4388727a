using System.Collections.Generic;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public interface IFileReadWriteHelper
    {
        /// <summary>
        /// Write-only; must be set before the other members read or write the config.
        /// </summary>
        string ConfigPath { set; }

        List<JobContext> GetJobList();

        /// <summary>
        /// The argument is the job id to find.
        /// </summary>
        JobContext GetJobContextFromJobId(string jobId);

        /// <summary>
        /// Used to Update an existing JobContext in the Job Config. If the specified entry
        /// doesn't exist, it will be created.
        /// </summary>
        void UpdateConfig(JobContext jc);

        /// <summary>
        /// Clears a job and removes it from the config.
        /// </summary>
        void ClearJobFromConfig(string jobId);
    }
}
