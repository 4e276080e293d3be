/*
 * Contract for log destinations; Log calls both Write forms and Dispose on each writer.
 */
using System;

namespace Soltemex.Framework.Loggers
{
    public abstract class LogWriter : IDisposable
    {
        public abstract void Dispose();
        public abstract void Write(string message);
        public abstract void Write(string message, params object[] args);
    }
}
