/*
 * Persisted description of a download job. Id, name and files serialize under camelCase
 * data-contract names, while the credential is left out of data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    [Serializable]
    [DataContract]
    public class JobContext
    {
        /// <summary>
        /// Key that IFileReadWriteHelper looks entries up by and clears them by.
        /// </summary>
        [DataMember(Name = "jobId")]
        public string JobId { get; set; }
        [DataMember(Name = "jobName")]
        public string JobName { get; set; }

        [DataMember(Name = "files")]
        public List<FileDownload> Files { get; set; }

        /// <summary>
        /// Network Credential to use to make the download request
        /// </summary>
        [IgnoreDataMember]
        public NetworkCredential NetworkCredential { get; set; }
    }
}
