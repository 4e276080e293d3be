/*
 * Writes timestamped lines to a numbered UTF-8 text file and echoes each line to the console. The
 * constructor asks the setting's delegate for the folder and prefix, finds the highest existing
 * file number and appends to that file. When the next entry would reach MaxFileSize, GetFileName
 * moves on to the next unused number and the old stream is replaced. Every entry is flushed
 * straight after it is written. The instance itself is the lock, taken once for the size check and
 * again for the write.
 */
using System;
using System.IO;
using System.Text;

namespace Soltemex.Framework.Loggers
{
    public class TextWriter : LogWriter
    {
        readonly TextLogSetting setting;
        StreamWriter writer;
        /// <summary>
        /// Number of the current file. FindFileName sets it to the highest existing number found,
        /// and GetFileName moves it to the number of the new file.
        /// </summary>
        int index;
        DateTime writeTime;
        bool flushed;
        string fileName;
        public TextWriter(TextLogSetting setting)
        {
            this.setting = setting;
            this.index = 1;
            fileName = FindFileName();
            // Append mode, so after a restart logging continues at the end of the latest file.
            writer = new StreamWriter(fileName, true, Encoding.UTF8);
            flushed = true;
        }
        /// <summary>
        /// Probes numbers 1, 11, 21 and so on until one is missing, then walks down from that gap
        /// to the highest existing file. With files 00001 to 00014, 00021 is the first missing, the
        /// walk down finds 00014 and index becomes 14. With no files, 00001 is returned and index
        /// stays 1. With files 1 to 3 and 11, the result is 11, because upward probing only looks
        /// at every tenth number.
        /// </summary>
        string FindFileName()
        {
            string fileName = string.Empty;
            LogPathInfo logInfo = setting.GetFileName();
            string path = Path.Combine(logInfo.RootPath, logInfo.SubDirectory);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            int start = 1;
            for (int index = start; index < Int32.MaxValue; index += 10)
            {
                fileName = Path.Combine(path, logInfo.PrefixFileName + "-" + index.ToString().PadLeft(5, '0') + ".log");
                if (!File.Exists(fileName))
                {
                    start = index;
                    break;
                }
            }

            for (int index = start; index >= 1; index--)
            {
                fileName = Path.Combine(path, logInfo.PrefixFileName + "-" + index.ToString().PadLeft(5, '0') + ".log");
                if (File.Exists(fileName))
                {
                    this.index = index;
                    break;
                }
            }
            return fileName;
        }
        /// <summary>
        /// The pre-increment steps past the current file. The loop then increments both its local
        /// copy and the field, so after the break this.index equals the returned number. With index
        /// 14 and 00015 present, 15 is checked and found, then 16 is missing, so 00016 is returned
        /// and index is 16.
        /// </summary>
        string GetFileName()
        {
            string fileName = string.Empty;
            LogPathInfo logInfo = setting.GetFileName();
            string path = Path.Combine(logInfo.RootPath, logInfo.SubDirectory);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            index++;
            for (int index = this.index; index < Int32.MaxValue; index++, this.index++)
            {
                fileName = Path.Combine(path, logInfo.PrefixFileName + "-" + index.ToString().PadLeft(5, '0') + ".log");
                if (!File.Exists(fileName))
                {
                    break;
                }
            }
            return fileName;
        }
        public override void Write(string message)
        {
            lock (this)
            {
                // Checked under the lock, as another thread may just have closed the stream to
                // start a new file.
                if (writer.BaseStream.Length + message.Length + 33 >= setting.MaxFileSize)
                {
                    // With the 4,194,304 default, a 100-character message on a 4,194,200-byte file
                    // gives 4,194,200 + 100 + 33 = 4,194,333, which reaches the limit, so a new
                    // file is started first.
                    string fileName = GetFileName();
                    if (this.fileName != fileName)
                    {
                        this.fileName = fileName;
                    }
                    // Closing first flushes the old file. The replacement is opened with append
                    // set to false, so it starts empty.
                    writer.Close();
                    writer = new StreamWriter(fileName, false, Encoding.UTF8);
                }
            }
            lock (this)
            {
                writeTime = DateTime.Now;
                // The same timestamp value is written to both the file and the console; fffffff
                // gives ten-millionths of a second.
                writer.Write(writeTime.ToString("yyyy/MM/dd HH:mm:ss fffffff"));
                writer.Write("    ");
                writer.WriteLine(message);
                Console.Write(writeTime.ToString("yyyy/MM/dd HH:mm:ss fffffff"));
                Console.Write("    ");
                Console.WriteLine(message);
                // Flushing every entry leaves the file complete after each call, at the cost of
                // one disk write per line.
                writer.Flush();
            }
        }
        public override void Write(string message, params object[] values)
        {
            lock (this)
            {
                // Uses the length of the format string before any arguments are inserted, because
                // formatting happens only inside the second lock.
                if (writer.BaseStream.Length + message.Length + 33 >= setting.MaxFileSize)
                {
                    string fileName = GetFileName();
                    if (this.fileName != fileName)
                    {
                        this.fileName = fileName;
                    }
                    writer.Close();
                    writer = new StreamWriter(fileName, false, Encoding.UTF8);
                }
            }
            lock (this)
            {
                writeTime = DateTime.Now;
                writer.Write(writeTime.ToString("yyyy/MM/dd HH:mm:ss fffffff"));
                writer.Write("    ");
                // If the placeholders do not match the values, string.Format throws
                // FormatException after the timestamp and spaces have already gone to the stream.
                message = string.Format(message, values);
                writer.WriteLine(message);
                Console.Write(writeTime.ToString("yyyy/MM/dd HH:mm:ss fffffff"));
                Console.Write("    ");
                Console.WriteLine(message);
                writer.Flush();
            }
        }
        /// <summary>
        /// Sets writer to null, so any Write after Dispose throws NullReferenceException.
        /// </summary>
        public override void Dispose()
        {
            writer.Close();
            writer = null;
        }
        public void Flush()
        {
            lock (this)
            {
                if (!flushed)
                {
                    flushed = true;
                    writer.Flush();
                }
            }
        }
        public TextLogSetting Setting
        {
            get { return setting; }
        }
        /// <summary>
        /// Time of the most recent entry, the same value stamped on its line; it stays at the
        /// default DateTime until the first write.
        /// </summary>
        public DateTime WriteTime
        {
            get { return writeTime; }
        }
        public bool Flushed
        {
            get { return flushed; }
        }
    }
}
