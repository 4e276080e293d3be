/*
 * Tests PingCommand and PingInfo against the loopback address only. Ping output goes to a text log
 * under a random temp root, built the same way each time by CreateLog. StatusChanged may be raised
 * off the test thread, so events are pushed into a BlockingCollection and taken with a timeout.
 * The tests also check that PingInfo raises events only on real status changes and derives Address
 * from Ip.
 */
namespace PingUI.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using Xunit;

    /// <summary>
    /// The card's 启动/停止 job, with the log built as ControlPing.CreateLog builds it. Pings only 127.0.0.1.
    /// </summary>
    public class PingCommandTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own random root
        /// and never sees another test's files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string month = DateTime.Now.ToString("yyyy-MM");

        private Soltemex.Framework.Loggers.Log CreateLog(PingInfo pingInfo)
        {
            var log = new Soltemex.Framework.Loggers.Log();
            log.AppendLogWriter(new Soltemex.Framework.Loggers.TextWriter(new Soltemex.Framework.Loggers.TextLogSetting(() =>
            {
                var pathInfo = new Soltemex.Framework.Loggers.LogPathInfo();
                pathInfo.RootPath = this.root;
                pathInfo.SubDirectory = this.month;
                pathInfo.PrefixFileName = "net-i-[" + pingInfo.Ip + "]";
                return pathInfo;
            })), null, null);
            return log;
        }

        [Fact]
        public void StartReportsConnectedAndLogsTheReplyThenStopResetsToNone()
        {
            var pingInfo = new PingInfo { Name = "本机", Ip = "127.0.0.1" };
            var events = new BlockingCollection<PingEventArgs>();
            pingInfo.StatusChanged += (sender, e) => events.Add(e);
            var log = this.CreateLog(pingInfo);
            var pingCommand = new PingCommand(pingInfo, log);

            Assert.True(pingCommand.Start());
            // Waits up to 5 seconds for the first status event; the first reply is expected to be
            // a Success that marks the status Connected.
            Assert.True(events.TryTake(out var connected, 5000));
            Assert.Equal(NetStatus.Connected, connected.NetStatus);
            Assert.Equal(IPStatus.Success, connected.Reply.Status);

            pingCommand.Stop();
            // Stop sets the status back to None before it returns, while the matching event is
            // taken from the queue with a one-second wait.
            Assert.Equal(NetStatus.None, pingInfo.Status);
            Assert.True(events.TryTake(out var none, 1000));
            Assert.Equal(NetStatus.None, none.NetStatus);
            // Only after Dispose does the test read the file and treat its first line as complete.
            log.Dispose();
            string line = File.ReadAllLines(Path.Combine(this.root, this.month, "net-i-[127.0.0.1]-00001.log"))[0];
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d \d{7}    来自127\.0\.0\.1的回复:字节=32 TTL = 64$", line);
        }

        [Fact]
        public void StartWhileTheStatusIsNotNoneReturnsFalseAndSendsNothing()
        {
            var pingInfo = new PingInfo { Name = "本机", Ip = "127.0.0.1" };
            // The status is set before the handler is attached, so this Disconnected change is not
            // counted as an event.
            pingInfo.SetStatus(NetStatus.Disconnected, null);
            var events = new BlockingCollection<PingEventArgs>();
            pingInfo.StatusChanged += (sender, e) => events.Add(e);

            Assert.False(new PingCommand(pingInfo, this.CreateLog(pingInfo)).Start());
            // Waits 1.5 seconds to show that a refused Start raises no event at all.
            Assert.False(events.TryTake(out _, 1500));
            Assert.Equal(NetStatus.Disconnected, pingInfo.Status);
        }

        [Fact]
        public void SetStatusRaisesStatusChangedOnlyOnAChange()
        {
            var pingInfo = new PingInfo();
            int raised = 0;
            pingInfo.StatusChanged += (sender, e) => raised++;
            pingInfo.SetStatus(NetStatus.Connected, null);
            // Setting the same status again raises nothing, and moving back to None counts as a
            // second change.
            pingInfo.SetStatus(NetStatus.Connected, null);
            Assert.Equal(1, raised);
            pingInfo.SetStatus(NetStatus.None, null);
            Assert.Equal(2, raised);
        }

        [Fact]
        public void SettingIpFillsAddress()
        {
            Assert.Equal(IPAddress.Loopback, new PingInfo { Ip = "127.0.0.1" }.Address);
        }
    }
}
