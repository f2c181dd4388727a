/*
 * Static fan-out logger. Callers register ILogger sinks with AddLogger, and each Error, Warning,
 * Info or Debug call formats the entry with the current culture, once per sink, and hands it on.
 * Registration and dispatch share one lock, so a slow sink holds up every other thread that logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Torritix.Client.Framework.Downloader.Interfaces
{
    public static class Log
    {
        /// <summary>
        /// Sinks can only be added, not removed. Adding the same logger twice makes it receive
        /// every entry twice.
        /// </summary>
        private static List<ILogger> _loggers = new List<ILogger>();
        /// <summary>
        /// Needed because List&lt;T&gt; is not thread-safe, and enumerating it while AddLogger
        /// appends would throw.
        /// </summary>
        private static readonly object _loggerLock = new object();

        public static void AddLogger(ILogger logger)
        {
            lock (_loggerLock)
            {
                _loggers.Add(logger);
            }
        }

        public static void Error(string moduleId, string entry, params object[] args)
        {
            lock (_loggerLock)
            {
                // With no sinks registered, the loop body never runs and the entry is never
                // formatted, so the call does nothing.
                foreach (var logger in _loggers)
                {
                    try
                    {
                        // Formatting sits inside the try, so a bad template drops the entry for
                        // that sink instead of throwing. For example, "{1}" with one argument, or
                        // literal braces such as "{x}" with no arguments, raises FormatException,
                        // which is caught.
                        logger.Error(moduleId, string.Format(CultureInfo.CurrentCulture, entry, args));
                    }
                    catch (Exception)
                    {
                        // Logger code should NEVER crash the app
                    }
                }
            }
        }

        public static void Warning(string moduleId, string entry, params object[] args)
        {
            lock (_loggerLock)
            {
                foreach (var logger in _loggers)
                {
                    try
                    {
                        // Same pattern as Error: a sink that throws is skipped, and the remaining
                        // sinks still receive the entry.
                        logger.Warning(moduleId, string.Format(CultureInfo.CurrentCulture, entry, args));
                    }
                    catch (Exception)
                    {
                        // Logger code should NEVER crash the app
                    }
                }
            }
        }

        public static void Info(string moduleId, string entry, params object[] args)
        {
            lock (_loggerLock)
            {
                foreach (var logger in _loggers)
                {
                    try
                    {
                        logger.Info(moduleId, string.Format(CultureInfo.CurrentCulture, entry, args));
                    }
                    catch (Exception)
                    {
                        // Logger code should NEVER crash the app
                    }
                }
            }
        }

        public static void Debug(string moduleId, string entry, params object[] args)
        {
            lock (_loggerLock)
            {
                foreach (var logger in _loggers)
                {
                    try
                    {
                        logger.Debug(moduleId, string.Format(CultureInfo.CurrentCulture, entry, args));
                    }
                    catch (Exception)
                    {
                        // Logger code should NEVER crash the app
                    }
                }
            }
        }
    }
}
