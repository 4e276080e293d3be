using System;
using System.Collections.Generic;
using System.IO;

namespace Soltemex.Framework.Loggers
{
    public class Log : IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every Log instance, not only the default one; the static
        /// constructor sets it to true.
        /// </summary>
        static bool isDebug;
        static Log log;

        /// <summary>
        /// Each list also serves as the lock object for its level's writes.
        /// </summary>
        List<LogWriter> debugWriters;
        List<LogWriter> errorWriters;
        List<LogWriter> infoWriters;

        public Log()
        {
            debugWriters = new List<LogWriter>();
            errorWriters = new List<LogWriter>();
            infoWriters = new List<LogWriter>();
        }

        static Log()
        {
            isDebug = true;
            // The three lambdas below capture this path, so every file goes under
            // BaseDirectory/Log/ in a subfolder named for the year and month.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory , "Log");
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                di.Create();
            }
            log = new Log();
            // The arguments follow AppendLogWriter's order of info, debug, error, matching the
            // sys-i, sys-d and sys-e prefixes. Each lambda reads DateTime.Now when it is called,
            // not once here, so a writer that picks a new file later gets the month folder and day
            // prefix that are current at that time.
            log.AppendLogWriter(
                new TextWriter(new TextLogSetting(() =>
                {
                    return new LogPathInfo()
                    {
                        RootPath = path,
                        SubDirectory = DateTime.Now.ToString("yyyy-MM"),
                        PrefixFileName = "sys-i-" + DateTime.Now.ToString("yyyy-MM-dd"),
                    };
                })), new TextWriter(new TextLogSetting(() =>
                {
                    return new LogPathInfo()
                    {
                        RootPath = path,
                        SubDirectory = DateTime.Now.ToString("yyyy-MM"),
                        PrefixFileName = "sys-d-" + DateTime.Now.ToString("yyyy-MM-dd"),
                    };
                })), new TextWriter(new TextLogSetting(() =>
                {
                    return new LogPathInfo()
                    {
                        RootPath = path,
                        SubDirectory = DateTime.Now.ToString("yyyy-MM"),
                        PrefixFileName = "sys-e-" + DateTime.Now.ToString("yyyy-MM-dd"),
                    };
                })));
        }

        /// <summary>
        /// A null argument is skipped, so a caller can add a writer for only one or two levels.
        /// Writers accumulate: each call adds to the existing lists and does not replace them.
        /// </summary>
        public void AppendLogWriter(LogWriter logInfo, LogWriter logDebug, LogWriter logError)
        {
            if (logInfo != null) infoWriters.Add(logInfo);
            if (logDebug != null) debugWriters.Add(logDebug);
            if (logError != null) errorWriters.Add(logError);
        }
        /// <summary>
        /// All static entry points use the default instance built by the static constructor, never
        /// a Log created with new.
        /// </summary>
        public static void Debug(string message)
        {
            log.D(message);
        }
        public static void Debug(string message, params object[] args)
        {
            log.D(message, args);
        }
        public static void Error(Exception exception)
        {
            log.E(exception);
        }
        public static void Error(string message)
        {
            log.E(message);
        }
        public static void Error(string message, params object[] args)
        {
            log.E(message, args);
        }
        public static void Info(string message)
        {
            log.I(message);
        }
        public static void Info(string message, params object[] args)
        {
            log.I(message, args);
        }
        public void D(string message)
        {
            if (!isDebug) return;
            lock (debugWriters)
            {
                foreach (LogWriter wt in debugWriters)
                {
                    wt.Write(message);
                }
            }
        }
        public void D(string message, params object[] args)
        {
            if (!isDebug) return;
            lock (debugWriters)
            {
                foreach (LogWriter wt in debugWriters)
                {
                    wt.Write(message, args);
                }
            }
        }
        /// <summary>
        /// Writes the message and the stack trace as two separate entries for each writer; a
        /// TextWriter gives each one its own timestamp. Inner exceptions are not written.
        /// </summary>
        public void E(Exception exception)
        {
            lock (errorWriters)
            {
                foreach (LogWriter wt in errorWriters)
                {
                    wt.Write(exception.Message);
                    wt.Write(exception.StackTrace);
                }
            }
        }
        public void E(string message)
        {
            lock (errorWriters)
            {
                foreach (LogWriter wt in errorWriters)
                {
                    wt.Write(message);
                }
            }
        }
        public void E(string message, params object[] args)
        {
            lock (errorWriters)
            {
                foreach (LogWriter wt in errorWriters)
                {
                    wt.Write(message, args);
                }
            }
        }
        public void I(string message)
        {
            lock (infoWriters)
            {
                foreach (LogWriter wt in infoWriters)
                {
                    wt.Write(message);
                }
            }
        }
        public void I(string message, params object[] args)
        {
            lock (infoWriters)
            {
                foreach (LogWriter wt in infoWriters)
                {
                    wt.Write(message, args);
                }
            }
        }
        /// <summary>
        /// The lists still hold the disposed writers afterwards. Disposing DefaultLog affects the
        /// static methods, which keep forwarding to it.
        /// </summary>
        public void Dispose()
        {
            foreach(LogWriter wt in infoWriters)
            {
                wt.Dispose();
            }
            foreach (LogWriter wt in debugWriters)
            {
                wt.Dispose();
            }
            foreach (LogWriter wt in errorWriters)
            {
                wt.Dispose();
            }
        }

        /// <summary>
        /// This is the instance the static methods use, so writers appended to it also receive
        /// static Debug, Info and Error calls.
        /// </summary>
        public static Log DefaultLog
        {
            get
            {
                return log;
            }
        }
        /// <summary>
        /// Debug entries (D, and so the static Debug) are written only while this is true.
        /// </summary>
        public static bool IsDebug
        {
            get
            {
                return isDebug;
            }
            set
            {
                isDebug = value;
            }
        }
    }
}
