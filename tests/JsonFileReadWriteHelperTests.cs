/*
 * Checks that JsonFileReadWriteHelper keeps a job list in a JSON file. The list starts empty when
 * the file is missing, and the first update creates the file. Every file field round-trips, a job
 * with the same id is replaced in place, and a job can be removed by id.
 */
#region
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torritix.Client.Framework.Downloader.Helpers;
using Torritix.Client.Framework.Downloader.Interfaces;
using Xunit;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    public class JsonFileReadWriteHelperTests
    {
        /// <summary>
        /// The two files use different hash types, so both enum values must survive the round trip.
        /// </summary>
        private static JobContext Job(string id, string name) => new JobContext
        {
            JobId = id,
            JobName = name,
            Files = new List<FileDownload>
            {
                new FileDownload { SourceUrl = "/src/a.zip", DestinationFileName = "/dst/a.zip", Hash = "ab12", HashType = VerificationCodeType.Md5 },
                new FileDownload { SourceUrl = "/src/b.zip", DestinationFileName = "/dst/b.zip", Hash = "cd34", HashType = VerificationCodeType.Sha2 }
            }
        };

        [Fact]
        public void JobListIsKeptInTheConfigFileFromAMissingFileOn()
        {
            var configPath = Path.Combine(TestFolder.Create(), "jobs.json");
            var helper = new JsonFileReadWriteHelper { ConfigPath = configPath };
            Assert.Empty(helper.GetJobList());

            helper.UpdateConfig(Job("1", "first"));
            helper.UpdateConfig(Job("2", "other"));
            Assert.True(File.Exists(configPath));
            var stored = helper.GetJobContextFromJobId("1");
            Assert.Equal("first", stored.JobName);
            Assert.Equal(new[] { "/src/a.zip", "/src/b.zip" }, stored.Files.ConvertAll(f => f.SourceUrl));
            Assert.Equal(new[] { "/dst/a.zip", "/dst/b.zip" }, stored.Files.ConvertAll(f => f.DestinationFileName));
            Assert.Equal(new[] { "ab12", "cd34" }, stored.Files.ConvertAll(f => f.Hash));
            Assert.Equal(new[] { VerificationCodeType.Md5, VerificationCodeType.Sha2 }, stored.Files.ConvertAll(f => f.HashType).ToArray());
            // An unknown id returns null rather than throwing.
            Assert.Null(helper.GetJobContextFromJobId("unknown"));

            helper.UpdateConfig(Job("1", "renamed"));
            // Updating id 1 again replaces its entry and keeps it ahead of job 2, instead of
            // adding a third job.
            Assert.Equal(new[] { "renamed", "other" }, helper.GetJobList().ConvertAll(j => j.JobName));

            helper.ClearJobFromConfig("1");
            Assert.Equal(new[] { "2" }, helper.GetJobList().ConvertAll(j => j.JobId));
        }
    }
}
