/*
 * Drives FileDownloader against real files in temporary folders. The cases are a checksum failure
 * followed by a retry that completes, a missing source that fails during transfer, and a SHA-256
 * job whose final status refuses both cancel and retry. xUnit builds a new instance for each test,
 * so each test gets its own folders, downloader and outcome listener.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Torritix.Client.Framework.Downloader.Helpers;
using Torritix.Client.Framework.Downloader.Interfaces;
using Xunit;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    public class FileDownloaderTests
    {
        private readonly string source = TestFolder.Create();
        private readonly string destination = TestFolder.Create();
        private readonly FileDownloader downloader = new FileDownloader();
        private readonly DownloadOutcomes outcomes;

        public FileDownloaderTests()
        {
            this.outcomes = new DownloadOutcomes(this.downloader);
        }

        private FileDownload NewFile(string name, string hash, VerificationCodeType hashType = VerificationCodeType.Md5)
        {
            // Source and destination share the file name, so each test writes into source and
            // reads from destination.
            return new FileDownload { SourceUrl = Path.Combine(this.source, name), DestinationFileName = Path.Combine(this.destination, name), Hash = hash, HashType = hashType };
        }

        [Fact]
        public void WrongHashEndsInErrorAndRetryAfterMendingTheSourceCompletes()
        {
            File.WriteAllText(Path.Combine(this.source, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(this.source, "b.txt"), "wrong");
            // The hash of a.txt is lower-cased to exercise the case-insensitive compare. b.txt
            // holds "wrong" while its hash is of "beta", so both files copy but validation fails.
            var files = new List<FileDownload> { this.NewFile("a.txt", TestFolder.Md5Hex("alpha").ToLowerInvariant()), this.NewFile("b.txt", TestFolder.Md5Hex("beta")) };

            var context = this.downloader.Download("job", files, null);
            var error = this.outcomes.Next(false);
            Assert.Equal(context.JobId, error.JobId);
            Assert.True(error.IsTransferComplete);
            Assert.False(error.IsChecksumValidationSuccessful);
            Assert.Equal(JobStatus.InError, this.downloader.GetJobStatus(context));

            File.WriteAllText(Path.Combine(this.source, "b.txt"), "beta");
            // InError allows a retry. The worker copies both files again, overwriting b.txt with
            // the mended "beta".
            Assert.True(this.downloader.RetryJob(context));
            Assert.Equal(context.JobId, this.outcomes.Next(true).JobId);
            Assert.Equal(JobStatus.Completed, this.downloader.GetJobStatus(context));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(this.destination, "b.txt")));
        }

        [Fact]
        public void MissingSourceEndsInErrorBeforeTheTransferCompletes()
        {
            // The hash "00" is never checked. DownloadFile throws first, so the job moves from
            // InProgress to InError with the exception message as ErrorReason.
            var context = this.downloader.Download("job", this.NewFile("missing.txt", "00"), null);

            var error = this.outcomes.Next(false);
            Assert.False(error.IsTransferComplete);
            Assert.False(string.IsNullOrEmpty(error.ErrorReason));
            Assert.Equal(JobStatus.InError, this.downloader.GetJobStatus(context));
        }

        [Fact]
        public void SingleFileSha2JobCompletesAndThenRefusesCancelAndRetry()
        {
            File.WriteAllText(Path.Combine(this.source, "c.txt"), "gamma");
            string hash;
            using (var sha = SHA256.Create())
            {
                // This produces upper-case hex of the UTF-8 bytes, the same format ComputeHash
                // produces.
                hash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes("gamma"))).Replace("-", string.Empty);
            }

            var context = this.downloader.Download("job", this.NewFile("c.txt", hash, VerificationCodeType.Sha2), null);
            this.outcomes.Next(true);
            Assert.Equal(JobStatus.Completed, this.downloader.GetJobStatus(context));
            // Completed is in neither method's list of allowed starting statuses.
            Assert.False(this.downloader.CancelJob(context));
            Assert.False(this.downloader.RetryJob(context));
            // An id that was never seen reads as Unknown.
            Assert.Equal(JobStatus.Unknown, this.downloader.GetJobStatus(new JobContext { JobId = "never-started" }));
        }
    }
}
