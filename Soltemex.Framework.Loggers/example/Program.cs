/*
 * Parses a cap from the first argument, logs every later argument at info and debug level through
 * the static Log, and feeds each one to a capped CountableMessageManager whose add and remove
 * events are echoed to the console. It then prints the kept messages oldest first and the folder
 * the static Log writes to.
 */
using System;
using System.IO;

namespace Soltemex.Framework.Loggers.Example
{
    /// <summary>
    /// dotnet run --project Soltemex.Framework.Loggers/example -- &lt;max&gt; &lt;message&gt;...
    /// Logs each message through the static Log and keeps the newest max of them as tip messages.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            int max;
            try
            {
                // A missing argument throws IndexOutOfRangeException and a non-number throws
                // FormatException; both are logged and end the run with exit code 1.
                max = int.Parse(args[0]);
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                return 1;
            }
            CountableMessageManager manager = new CountableMessageManager(max);
            manager.AddMessage += (sender, e) => Console.WriteLine("added:   " + e.message);
            manager.RemoveMessage += (sender, e) => Console.WriteLine("removed: " + e.message);
            for (int i = 1; i < args.Length; i++)
            {
                Log.Info(args[i]);
                Log.Debug("message {0}: {1}", i, args[i]);
                manager.SetInfo(args[i]);
            }
            Console.WriteLine("kept:");
            // The bound is the smaller of the cap and the number of messages given, so the indexer
            // is only read at filled slots: for example, max 2 with three messages prints indices
            // 0 and 1.
            for (int i = 0; i < Math.Min(max, args.Length - 1); i++)
            {
                Console.WriteLine(manager[i]);
            }
            Console.WriteLine("log folder: " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"));
            return 0;
        }
    }
}
