/*
 * Queues a downloader's completion and error events in arrival order, and lets a test take them
 * one at a time, failing if none comes within 30 seconds or the kind differs.
 */
#region
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Torritix.Client.Framework.Downloader.Interfaces;
using Xunit;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    /// <summary>
    /// Collects a downloader's DownloadComplete (true) and DownloadError (false) events, so a test
    /// can wait for the next one within a bound.
    /// </summary>
    internal class DownloadOutcomes
    {
        /// <summary>
        /// The blocking queue lets event handlers on other threads add items while the test thread
        /// waits.
        /// </summary>
        private readonly BlockingCollection<KeyValuePair<bool, DownloadEventArgs>> outcomes = new BlockingCollection<KeyValuePair<bool, DownloadEventArgs>>();

        /// <summary>
        /// Events raised before construction are not recorded.
        /// </summary>
        public DownloadOutcomes(IDownloader downloader)
        {
            downloader.DownloadComplete += (sender, e) => this.outcomes.Add(new KeyValuePair<bool, DownloadEventArgs>(true, e));
            downloader.DownloadError += (sender, e) => this.outcomes.Add(new KeyValuePair<bool, DownloadEventArgs>(false, e));
        }

        public DownloadEventArgs Next(bool expectComplete)
        {
            KeyValuePair<bool, DownloadEventArgs> outcome;
            // Each call removes one outcome, so repeated calls read successive events.
            Assert.True(this.outcomes.TryTake(out outcome, TimeSpan.FromSeconds(30)), "no download outcome in time");
            Assert.Equal(expectComplete, outcome.Key);
            return outcome.Value;
        }
    }
}
