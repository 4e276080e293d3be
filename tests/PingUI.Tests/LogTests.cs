/*
 * Tests the logger in two ways. An instance Log with in-memory ListWriters checks which writer
 * each level method reaches. The static Log is checked by reading back its dated files under the
 * base directory. Each static test tags its lines with a fresh GUID, so a match cannot come from
 * lines left by other runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Soltemex.Framework.Loggers.Tests
{
    /// <summary>
    /// Own and static Log in one class, so that IsDebug set to false is seen by no other test.
    /// </summary>
    public class LogTests
    {
        /// <summary>
        /// Records exactly what Log hands over, formatting args itself, so assertions compare final
        /// strings; Dispose is empty because nothing is held open.
        /// </summary>
        class ListWriter : LogWriter
        {
            public readonly List<string> Lines = new List<string>();
            public override void Dispose()
            {
            }
            public override void Write(string message)
            {
                Lines.Add(message);
            }
            public override void Write(string message, params object[] args)
            {
                Lines.Add(string.Format(message, args));
            }
        }

        static string ReadStaticLog(string prefix)
        {
            // The static files sit in Log/<yyyy-MM> under the base directory, and each name is the
            // prefix, today's yyyy-MM-dd, a dash and five characters matched by "?????", as in
            // sys-i-<today>-00001.log.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyy-MM"));
            StringBuilder text = new StringBuilder();
            foreach (string fileName in Directory.GetFiles(path, prefix + DateTime.Now.ToString("yyyy-MM-dd") + "-?????.log"))
            {
                // FileShare.ReadWrite lets the read open a file that the static Log's writer may
                // still have open for writing.
                using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    text.Append(reader.ReadToEnd());
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Throwing and catching the exception gives it a non-null StackTrace, which the routing
        /// test expects as a separate line.
        /// </summary>
        static Exception Thrown(string message)
        {
            try
            {
                throw new InvalidOperationException(message);
            }
            catch (Exception exception)
            {
                return exception;
            }
        }

        [Fact]
        public void AppendLogWriterRoutesEachLevelToItsWritersAndSkipsNulls()
        {
            ListWriter info = new ListWriter();
            ListWriter debug = new ListWriter();
            ListWriter error = new ListWriter();
            Log log = new Log();
            // Two registrations, each with some null slots: a level collects from every
            // registration that has a writer for it, and the null slots add nothing.
            log.AppendLogWriter(info, null, null);
            log.AppendLogWriter(null, debug, error);

            log.I("i");
            log.I("i{0}", 1);
            log.D("d");
            log.D("d{0}", 2);
            log.E("e");
            log.E("e{0}", 3);
            Exception exception = Thrown("failed");
            log.E(exception);

            Assert.Equal(new[] { "i", "i1" }, info.Lines);
            Assert.Equal(new[] { "d", "d2" }, debug.Lines);
            // E(exception) yields two lines, the message and then the stack trace, after the two
            // plain error lines.
            Assert.Equal(new[] { "e", "e3", "failed", exception.StackTrace }, error.Lines);
        }

        [Fact]
        public void StaticLogWritesTheSysFilesUnderTheBaseDirectory()
        {
            string id = Guid.NewGuid().ToString("N");
            Log.Info("info " + id);
            Log.Debug("debug {0}", id);
            Log.Error(Thrown("error " + id));

            // Four spaces separate the timestamp from the message, so the search includes them to
            // match the message start rather than any substring.
            Assert.Contains("    info " + id, ReadStaticLog("sys-i-"));
            Assert.Contains("    debug " + id, ReadStaticLog("sys-d-"));
            Assert.Contains("    error " + id, ReadStaticLog("sys-e-"));
        }

        [Fact]
        public void WithIsDebugFalseNoDebugLineIsWritten()
        {
            string id = Guid.NewGuid().ToString("N");
            // IsDebug is static, so the finally restores it even if a Debug call throws, leaving
            // later static tests with debug output on.
            Log.IsDebug = false;
            try
            {
                Log.Debug("hidden " + id);
                Log.Debug("hidden {0}", id);
            }
            finally
            {
                Log.IsDebug = true;
            }

            // Both the plain and the formatted Debug overloads are covered, so neither may have
            // written the id.
            Assert.DoesNotContain(id, ReadStaticLog("sys-d-"));
        }
    }
}
