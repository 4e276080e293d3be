/*
 * Watches one host by pinging it repeatedly on a thread-pool thread until stopped. The results go
 * into the shared PingInfo, and lines are written to the given log. Start refuses unless the
 * host's status is None. The loop then reports each change between connected and disconnected at
 * once, and adds a repeat log line after a stretch with no change. Stop clears the running flag
 * and waits for the loop to set the status back to None.
 */
namespace PingUI
{
    using System;
    using System.Net.NetworkInformation;

    /// <summary>
    /// 执行ping指令
    /// </summary>
    public class PingCommand
    {
        #region Member
        private Soltemex.Framework.Loggers.Log log;
        /// <summary>
        /// ping信息
        /// </summary>
        private PingInfo pingInfo;
        /// <summary>
        /// 运行中
        /// </summary>
        private bool isRunning;
        #endregion
        #region Construct
        public PingCommand(PingInfo pingInfo,Soltemex.Framework.Loggers.Log log)
        {
            this.pingInfo = pingInfo;
            this.log = log;
        }
        #endregion
        #region Methods
        public bool Start()
        {
            // A status of None means no loop is running for this host. The SetStatus(None) at the
            // end of the loop restores it.
            if (this.pingInfo.Status == NetStatus.None)
            {
                isRunning = true;
                System.Threading.ThreadPool.QueueUserWorkItem((o) =>
                    {
                        while (isRunning)
                        {
                            PingReply reply = null;
                            NetStatus status = NetStatus.None;
                            // One round is at most 200 pings. Each ping can take up to the 1000 ms
                            // timeout plus a 100 ms pause, so a steady host is logged again about
                            // every 20 seconds with quick replies, and up to about 220 seconds
                            // when every ping times out. Checking isRunning here lets Stop end the
                            // loop within one ping.
                            for (int i = 0; i < 200 && isRunning; i++)
                            {
                                // A new Ping is created for each attempt and disposed right after
                                // Send. PingOptions(64, true) sets TTL 64 and don't-fragment.
                                Ping pingSender = new Ping();
                                byte[] buffer = new byte[] { 65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,65,
                                    65,65,65,65,65,65,65,65,65,65,65,65};
                                PingOptions options = new PingOptions(64, true);
                                reply = pingSender.Send(pingInfo.Address, 1000, buffer, options);
                                pingSender.Dispose();
                                if (reply.Status == IPStatus.Success)
                                {
                                    status = NetStatus.Connected;
                                }
                                else
                                {
                                    status = NetStatus.Disconnected;
                                }
                                // The first reply always differs from the starting None, so it is
                                // reported at once. A change sets i back to 0, which restarts the
                                // count before the next repeat log.
                                if (status != pingInfo.Status)
                                {
                                    i = 0;
                                    this.PingInfo.IPStatus = reply.Status;
                                    pingInfo.SetStatus(status, reply);
                                    switch (status)
                                    {
                                        case NetStatus.None:
                                            break;
                                        case NetStatus.Connected:
                                            // Connected lines log the reply's buffer length and
                                            // TTL. Disconnected lines log the IPStatus instead.
                                            this.log.I(string.Format("来自{0}的回复:字节={1} TTL = {2}", pingInfo.Ip,
                                                reply.Buffer.Length, reply.Options.Ttl));
                                            break;
                                        case NetStatus.Disconnected:
                                            this.log.I(string.Format("来自{0}的恢复:状态={1}", pingInfo.Ip, reply.Status));
                                            break;
                                    }

                                }
                                System.Threading.Thread.Sleep(100);
                            }
                            // At the end of each round the latest result is logged again even
                            // without a change. reply is still null only when the round sent no
                            // ping because Stop had already been called.
                            if (reply != null)
                            {
                                switch (status)
                                {
                                    case NetStatus.None:
                                        break;
                                    case NetStatus.Connected:
                                        this.log.I(string.Format("来自{0}地回复:字节={1} TTL = {2}", pingInfo.Ip,
                                            reply.Buffer.Length, reply.Options.Ttl));
                                        break;
                                    case NetStatus.Disconnected:
                                        this.log.I(string.Format("来自{0}地恢复:状态={1}", pingInfo.Ip, reply.Status));
                                        break;
                                }
                            }
                        }
                        // Reached only after isRunning turns false. Going back to None is what
                        // Stop, ControlPing.Start and delete all wait for.
                        pingInfo.SetStatus(NetStatus.None,null);
                    }
                );
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Polls the status every 100 ms, up to 100 times, so it blocks for at most about ten
        /// seconds. It then returns even if the loop has not ended, and gives no sign of that.
        /// </summary>
        public void Stop()
        {
            this.isRunning = false;
            for (int i = 0; i < 100; i++)
            {
                if (this.pingInfo.Status == NetStatus.None)
                {
                    return;
                }
                System.Threading.Thread.Sleep(100);
            }
        }
        #endregion
        #region Properties
        public PingInfo PingInfo
        {
            get { return pingInfo; }
        }
        #endregion
    }
}
