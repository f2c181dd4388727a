/*
 * Registers two recording loggers around one that throws, then sends one entry at each level
 * through the static Log. It checks that each recording logger gets every entry, formatted, at the
 * matching level and in call order.
 */
#region
using System;
using System.Collections.Generic;
using Torritix.Client.Framework.Downloader.Interfaces;
using Xunit;
#endregion

namespace Torritix.Client.Framework.Downloader.Tests
{
    public class LogTests
    {
        private class RecordingLogger : ILogger
        {
            /// <summary>
            /// Level, module id and text go into one string per call, so the assert compares all
            /// three.
            /// </summary>
            public readonly List<string> Entries = new List<string>();

            public void Error(string moduleId, string entry) => this.Entries.Add("Error " + moduleId + " " + entry);
            public void Warning(string moduleId, string entry) => this.Entries.Add("Warning " + moduleId + " " + entry);
            public void Info(string moduleId, string entry) => this.Entries.Add("Info " + moduleId + " " + entry);
            public void Debug(string moduleId, string entry) => this.Entries.Add("Debug " + moduleId + " " + entry);
        }

        private class ThrowingLogger : ILogger
        {
            public void Error(string moduleId, string entry) => throw new InvalidOperationException();
            public void Warning(string moduleId, string entry) => throw new InvalidOperationException();
            public void Info(string moduleId, string entry) => throw new InvalidOperationException();
            public void Debug(string moduleId, string entry) => throw new InvalidOperationException();
        }

        [Fact]
        public void EachRegisteredLoggerGetsEveryEntryAtItsLevelEvenAfterAThrowingLogger()
        {
            var first = new RecordingLogger();
            var second = new RecordingLogger();
            Log.AddLogger(first);
            // This logger sits between the two recorders. Log must still reach the second one and
            // must not let the exception reach the caller, or the test fails.
            Log.AddLogger(new ThrowingLogger());
            Log.AddLogger(second);

            // Format items are filled in before the loggers see them, so "e{0}" with 1 becomes
            // "e1".
            Log.Error("m", "e{0}", 1);
            Log.Warning("m", "w{0}", 2);
            Log.Info("m", "i{0}", 3);
            Log.Debug("m", "d{0}", 4);

            var expected = new[] { "Error m e1", "Warning m w2", "Info m i3", "Debug m d4" };
            Assert.Equal(expected, first.Entries);
            Assert.Equal(expected, second.Entries);
        }
    }
}
