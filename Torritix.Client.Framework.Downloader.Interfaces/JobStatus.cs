/*
 * States GetJobStatus can report for a job, from queuing through completion, error, cancellation
 * or unknown.
 */
using System;
using System.Runtime.Serialization;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    [Serializable]
    [DataContract]
    public enum JobStatus
    {
        Queuing,
        Transferred,
        Completed,
        InProgress,
        Retrying,
        InError,
        Canceled,
        Unknown
    }
}
