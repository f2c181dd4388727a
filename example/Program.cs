/*
 * Command-line example that wires the log requests of a FileDownloader into the shared Log and
 * runs one job through LocalDownloadHelper. It waits on the outcome event raised by the worker,
 * then does all config work from the main thread.
 */
#region
using System;
using System.IO;
using System.Threading;
using Torritix.Client.Framework.Downloader.Helpers;
using Torritix.Client.Framework.Downloader.Interfaces;
#endregion

namespace Torritix.Client.Framework.Downloader.Example
{
    /// <summary>
    /// Downloads the files that a list file names ("name - hash" lines) as one job, shows its
    /// status in a message box, clears it from the config when it completed and prints the past
    /// incomplete jobs left there.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Level names are padded to one width so the module ids line up.
        /// </summary>
        private class ConsoleLogger : ILogger
        {
            public void Error(string moduleId, string entry) => Console.WriteLine("Error   [" + moduleId + "] " + entry);
            public void Warning(string moduleId, string entry) => Console.WriteLine("Warning [" + moduleId + "] " + entry);
            public void Info(string moduleId, string entry) => Console.WriteLine("Info    [" + moduleId + "] " + entry);
            public void Debug(string moduleId, string entry) => Console.WriteLine("Debug   [" + moduleId + "] " + entry);
        }

        public static int Main(string[] args)
        {
            // Exit code 2 marks a wrong argument count.
            if (args.Length != 5)
            {
                Console.WriteLine("usage: <configFile> <jobName> <listFile> <sourceDir> <destinationDir>");
                return 2;
            }

            Log.AddLogger(new ConsoleLogger());
            var downloader = new FileDownloader();
            // This runs on the downloader's worker thread. Each level goes to the matching Log
            // call, and any other level falls to Debug. The entry is passed as the format argument
            // so braces inside it stay plain text.
            downloader.LogEntryRequest += (sender, e) =>
            {
                switch (e.Level)
                {
                    case LogRequestArgs.LogLevel.Error:
                        Log.Error(e.ModuleId, "{0}", e.Entry);
                        break;
                    case LogRequestArgs.LogLevel.Warning:
                        Log.Warning(e.ModuleId, "{0}", e.Entry);
                        break;
                    case LogRequestArgs.LogLevel.Info:
                        Log.Info(e.ModuleId, "{0}", e.Entry);
                        break;
                    default:
                        Log.Debug(e.ModuleId, "{0}", e.Entry);
                        break;
                }
            };

            // The handlers only signal; the config is touched on this thread.
            var finished = new ManualResetEventSlim();
            string jobId = null;
            var completed = false;
            // Whichever event fires records the job id and releases the wait. Only the complete
            // event sets completed.
            downloader.DownloadComplete += (sender, e) => { jobId = e.JobId; completed = true; finished.Set(); };
            downloader.DownloadError += (sender, e) => { jobId = e.JobId; finished.Set(); };

            var helper = new LocalDownloadHelper(downloader, new JsonFileReadWriteHelper { ConfigPath = args[0] });
            helper.ProcessDownloadAction(args[1], File.ReadAllText(args[2]), args[3], args[4], string.Empty, string.Empty);
            // jobId and completed are read only after Wait returns, which follows the Set in the
            // handler.
            finished.Wait();
            helper.ProcessJobAction(JobAction.GetStatus, jobId);
            if (completed)
            {
                // Only a completed job is cleared; a failed one is left in the config.
                helper.ClearJobFromConfigFile(jobId);
            }

            var pastJobs = helper.GetPastIncompleteJobs();
            Console.WriteLine("Past incomplete jobs in the config: " + pastJobs.Count);
            foreach (var job in pastJobs)
            {
                Console.WriteLine("  " + job.JobId + " " + job.JobName);
            }

            return 0;
        }
    }
}
