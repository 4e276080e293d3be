/*
 * Exercises TextWriter in a random temp root with a fixed subdirectory and the prefix "net-i".
 * CreateWriter sets only MaxFileSize per test, and NumberedFile rebuilds the expected file name.
 * Small caps force a rollover on every line, and large ones keep all output in one file. Every
 * test disposes the writer before reading its files back.
 */
using System.IO;
using Xunit;

namespace Soltemex.Framework.Loggers.Tests
{
    /// <summary>
    /// Timestamped lines in numbered files, a new file at MaxFileSize, a restart continuing the newest.
    /// </summary>
    public class TextWriterTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes under its own random
        /// folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        TextWriter CreateWriter(int maxFileSize)
        {
            TextLogSetting setting = new TextLogSetting(() => new LogPathInfo()
            {
                RootPath = root,
                SubDirectory = "2026-12",
                PrefixFileName = "net-i",
            });
            setting.MaxFileSize = maxFileSize;
            return new TextWriter(setting);
        }

        string NumberedFile(int number)
        {
            // The number is zero-padded to five digits, so 1 becomes net-i-00001.log and 14
            // becomes net-i-00014.log.
            return Path.Combine(root, "2026-12", "net-i-" + number.ToString().PadLeft(5, '0') + ".log");
        }

        [Fact]
        public void WritesTimestampedLinesToTheFirstNumberedFile()
        {
            // A 4 MiB cap is far above two short lines, so no rollover can happen in this test.
            TextWriter writer = CreateWriter(4 * 1024 * 1024);
            writer.Write("first");
            writer.Write("{0}-{1}", "a", 2);
            writer.Dispose();

            string[] lines = File.ReadAllLines(NumberedFile(1));
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d \d{7}    first$", lines[0]);
            Assert.EndsWith(" a-2", lines[1]);
        }

        [Fact]
        public void TheWriteThatWouldReachMaxFileSizeGoesToTheNextFile()
        {
            // A line is a 27-character timestamp, four spaces, the message and a line ending:
            // "first" takes at least 37 bytes and "second" at least 38. Together they pass 70, so
            // the second line must open file 2.
            TextWriter writer = CreateWriter(70);
            writer.Write("first");
            writer.Write("second");
            writer.Dispose();

            Assert.EndsWith("    first", Assert.Single(File.ReadAllLines(NumberedFile(1))));
            Assert.EndsWith("    second", Assert.Single(File.ReadAllLines(NumberedFile(2))));
        }

        [Fact]
        public void ThreadsWritingWhileOneStartsANewFileLoseNoLine()
        {
            // Each "line" entry takes at least 36 bytes, so two would pass 70 and every file holds
            // one line; the 2000 writes therefore race through rollovers all the time.
            TextWriter writer = CreateWriter(70);
            // An exception on a plain Thread does not reach the test method, so each thread stores
            // it here for the assertion after the joins.
            System.Exception error = null;
            System.Threading.Thread[] threads = new System.Threading.Thread[4];
            for (int t = 0; t < threads.Length; t++)
            {
                threads[t] = new System.Threading.Thread(() =>
                {
                    try
                    {
                        for (int i = 0; i < 500; i++)
                        {
                            writer.Write("line");
                        }
                    }
                    catch (System.Exception e)
                    {
                        error = e;
                    }
                });
                threads[t].Start();
            }
            foreach (System.Threading.Thread thread in threads)
            {
                thread.Join();
            }
            writer.Dispose();

            Assert.Null(error);

            int lines = 0;
            foreach (string file in Directory.GetFiles(Path.Combine(root, "2026-12")))
            {
                lines += File.ReadAllLines(file).Length;
            }
            // Four threads times 500 writes gives 2000 lines, summed over every numbered file.
            Assert.Equal(2000, lines);
        }

        [Fact]
        public void ANewWriterContinuesTheNewestFile()
        {
            Directory.CreateDirectory(Path.Combine(root, "2026-12"));
            // Fourteen files with one line each stand in for earlier output, so the newest number
            // has two digits.
            for (int number = 1; number <= 14; number++)
            {
                File.WriteAllText(NumberedFile(number), "old\n");
            }
            // Under the 4 MiB cap, the new writer must append to file 14 after its "old" line and
            // must not create file 15.
            TextWriter writer = CreateWriter(4 * 1024 * 1024);
            writer.Write("continued");
            writer.Dispose();

            string[] lines = File.ReadAllLines(NumberedFile(14));
            Assert.Equal("old", lines[0]);
            Assert.EndsWith("    continued", lines[1]);
            Assert.False(File.Exists(NumberedFile(15)));
        }
    }
}
