/*
 * Immutable payload for IDownloader's LogEntryRequest event, holding a level, module id and entry
 * that are set only through the constructor.
 */
using System;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public class LogRequestArgs : EventArgs
    {
        /// <summary>
        /// Mirrors the four ILogger methods, so a handler can route an entry by level.
        /// </summary>
        public enum LogLevel
        {
            Error,
            Warning,
            Info,
            Debug
        }

        public LogLevel Level { get; }
        public string ModuleId { get; }
        public string Entry { get; }

        public LogRequestArgs(LogLevel level, string moduleId, string entry)
        {
            Level = level;
            ModuleId = moduleId;
            Entry = entry;
        }
    }
}
