using System;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    /// <summary>
    /// The exception that is thrown when a requested job cannot be found in config.
    /// </summary>
    public class JobNotFoundException : Exception
    {
        /// <summary>
        /// Carries only a message; callers identify the missing job by text.
        /// </summary>
        public JobNotFoundException(string message) : base(message)
        {
        }
    }
}
