using System;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    /// <summary>
    /// The exception that is thrown when a filename is null, empty or contains illegal characters.
    /// </summary>
    public class InvalidFileNameException : Exception
    {
        /// <summary>
        /// Carries only a message; no inner exception is kept.
        /// </summary>
        public InvalidFileNameException(string message) : base(message)
        {
        }
    }
}
