/*
 * Exercises LocalDownloadHelper with a real FileDownloader and a JSON config in temporary folders.
 * The cases are parsing a list into a stored job, recovering a failed job through a second
 * downloader after a simulated restart, and canceling a transfer held open by a local HTTP source.
 */
#region
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torritix.Client.Framework.Downloader.Helpers;
using Torritix.Client.Framework.Downloader.Interfaces;
using Xunit;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    public class LocalDownloadHelperTests
    {
        private readonly string source = TestFolder.Create();
        private readonly string destination = TestFolder.Create();
        private readonly JsonFileReadWriteHelper config = new JsonFileReadWriteHelper { ConfigPath = Path.Combine(TestFolder.Create(), "jobs.json") };
        private readonly FileDownloader downloader = new FileDownloader();
        private readonly DownloadOutcomes outcomes;
        private readonly LocalDownloadHelper helper;

        public LocalDownloadHelperTests()
        {
            this.outcomes = new DownloadOutcomes(this.downloader);
            this.helper = new LocalDownloadHelper(this.downloader, this.config, true);
        }

        [Fact]
        public void DownloadActionTurnsEachNamedLineIntoAFileOfAStoredJob()
        {
            File.WriteAllText(Path.Combine(this.source, "setup-x64.msi"), "one");
            File.WriteAllText(Path.Combine(this.source, "b.txt"), "two");

            // The list mixes CRLF and LF line breaks, a blank line, a name containing a hyphen,
            // and separators with and without spaces. The asserts require exactly two files, with
            // the names kept whole and the source and destination folders prefixed.
            this.helper.ProcessDownloadAction("job", "setup-x64.msi - " + TestFolder.Md5Hex("one") + "\r\n\nb.txt-" + TestFolder.Md5Hex("two") + "\n", this.source, this.destination, "", "");

            this.outcomes.Next(true);
            Assert.Equal("two", File.ReadAllText(Path.Combine(this.destination, "b.txt")));
            // The stored job is read back to check what the list was turned into.
            var files = this.helper.GetPastIncompleteJobs().Single().Files;
            Assert.Equal(new[] { "setup-x64.msi", "b.txt" }.Select(name => Path.Combine(this.source, name)), files.Select(f => f.SourceUrl));
            Assert.Equal(new[] { "setup-x64.msi", "b.txt" }.Select(name => Path.Combine(this.destination, name)), files.Select(f => f.DestinationFileName));
            Assert.Equal(new[] { TestFolder.Md5Hex("one"), TestFolder.Md5Hex("two") }, files.Select(f => f.Hash));
            Assert.All(files, f => Assert.Equal(VerificationCodeType.Md5, f.HashType));
        }

        [Fact]
        public void RecoverCompletesAPastJobFromTheConfigAfterARestart()
        {
            File.WriteAllText(Path.Combine(this.source, "a.txt"), "wrong");
            this.helper.ProcessDownloadAction("job", "a.txt - " + TestFolder.Md5Hex("right"), this.source, this.destination, "", "");
            // The copied file fails its hash, which leaves the job in InError and still in the
            // config.
            this.outcomes.Next(false);

            // A new downloader has no in-memory statuses, so the stored job reads as Unknown
            // there, as it would after a restart. The second config helper reads the job only from
            // the file.
            var restarted = new FileDownloader();
            var restartedOutcomes = new DownloadOutcomes(restarted);
            File.WriteAllText(Path.Combine(this.source, "a.txt"), "right");
            var jobId = this.helper.GetPastIncompleteJobs().Single().JobId;
            new LocalDownloadHelper(restarted, new JsonFileReadWriteHelper { ConfigPath = this.config.ConfigPath }, true).ProcessJobAction(JobAction.Recover, jobId);

            Assert.Equal(jobId, restartedOutcomes.Next(true).JobId);
        }

        [Fact]
        public async Task CancelActionStopsATransferringJobAndAnUnknownIdThrowsNothing()
        {
            string prefix;
            using (var listener = TestFolder.StartBlockingSource(out prefix))
            {
                // The request task is taken before the download starts so the request cannot be
                // missed. The listener never answers on its own.
                var request = listener.GetContextAsync();
                this.helper.ProcessDownloadAction("job", "slow.txt - 00", prefix, this.destination, "", "");
                // This waits up to 30 seconds for the request, and Assert.Same fails the test if
                // the delay wins.
                Assert.Same(request, await Task.WhenAny(request, Task.Delay(TimeSpan.FromSeconds(30))));
                var job = this.helper.GetPastIncompleteJobs().Single();

                // The worker is blocked in DownloadFile, so this moves the job from InProgress to
                // Canceled.
                this.helper.ProcessJobAction(JobAction.Cancel, job.JobId);
                (await request).Response.Close();

                // Once the response closes, the worker cannot move the job out of Canceled, so the
                // status holds whether or not the worker has finished.
                Assert.Equal(JobStatus.Canceled, this.downloader.GetJobStatus(job));
            }

            // The test passes only if an unknown id throws nothing.
            this.helper.ProcessJobAction(JobAction.GetStatus, "no-such-job");
        }
    }
}
