using System;
using System.Runtime.Serialization;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    [Serializable]
    [DataContract]
    public class FileDownload
    {
        /// <summary>
        /// The DataMember names fix the serialized keys, so renaming a property keeps persisted job
        /// configs readable.
        /// </summary>
        [DataMember(Name = "sourceUrl")]
        public string SourceUrl { get; set; }

        [DataMember(Name = "destinationFileName")]
        public string DestinationFileName { get; set; }

        [DataMember(Name = "hash")]
        public string Hash { get; set; }

        /// <summary>
        /// Serialized as the value's number, so reordering VerificationCodeType values changes how
        /// stored files are read.
        /// </summary>
        [DataMember(Name = "hashType")]
        public VerificationCodeType HashType { get; set; }
    }

    [Serializable]
    [DataContract]
    public enum VerificationCodeType
    {
        Sha2,
        Md5,
    }
}
