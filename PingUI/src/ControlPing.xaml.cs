/*
 * A card for one watched host. It shows the host's name, IP and a status colour, and has start,
 * stop and delete buttons. PingInfo must be set before Start, because Start, the log path and the
 * status handler all read it. Start creates a per-host log on first use and a PingCommand that
 * pings in the background. Status changes come back through the StatusChanged handler, which
 * passes the colour update to the UI thread. Stop runs the blocking PingCommand.Stop on a pool
 * thread and then re-enables the buttons through the dispatcher.
 */
namespace PingUI
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// ControlPing.xaml 的交互逻辑
    /// </summary>
    public partial class ControlPing : UserControl
    {
        #region Member
        private PingInfo pingInfo;
        private PingCommand pingCommand;
        /// <summary>
        /// Created by CreateLog on the first Start and kept across stop and start cycles. It is
        /// disposed and cleared when the card unloads.
        /// </summary>
        private Soltemex.Framework.Loggers.Log log;
        /// <summary>
        /// Set true in Start on the UI thread. It goes back to false only after Stop's background
        /// work finishes, so it stays true while a stop is still in progress. MainWindow reads it
        /// to decide which cards Start All and Stop All act on.
        /// </summary>
        private bool started;
        /// <summary>
        /// Last status and reply from the handler; both are written on the thread that raised the
        /// event, before the dispatcher call.
        /// </summary>
        private NetStatus netStatus;
        private System.Net.NetworkInformation.PingReply pingReply;
        /// <summary>
        /// 默认的状态颜色
        /// </summary>
        private static readonly System.Windows.Media.SolidColorBrush defaultBrush = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
        /// <summary>
        /// 连接成功背景
        /// </summary>
        private static readonly System.Windows.Media.SolidColorBrush connectedBrush = new SolidColorBrush(System.Windows.Media.Colors.YellowGreen);
        /// <summary>
        /// 连接失败背景
        /// </summary>
        private static readonly System.Windows.Media.SolidColorBrush disconnectedBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
        #endregion

        public ControlPing()
        {
            InitializeComponent();
            this.Loaded += ControlPing_Loaded;
            this.Unloaded += ControlPing_Unloaded;
        }

        /// <summary>
        /// Releases the log when the card leaves the panel, after a delete or when MainWindow
        /// clears the list. Because the field is set back to null, a later Start would create a new
        /// log.
        /// </summary>
        void ControlPing_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.log != null)
            {
                this.log.Dispose();
                this.log = null;
            }
        }

        void ControlPing_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is being monitored yet, so only start and delete are usable.
            this.buttonStop.IsEnabled = false;
        }

        private void CreateLog()
        {
            // Logs go to a Log folder next to the executable, created if it is missing.
            var baseDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            var baseInfo = new System.IO.DirectoryInfo(baseDir);
            if (!baseInfo.Exists)
            {
                baseInfo.Create();
            }
            this.log = new Soltemex.Framework.Loggers.Log();
            log.AppendLogWriter(new Soltemex.Framework.Loggers.TextWriter(new Soltemex.Framework.Loggers.TextLogSetting(() =>
            {
                var pathInfo = new Soltemex.Framework.Loggers.LogPathInfo();
                pathInfo.RootPath = baseDir;
                pathInfo.SubDirectory = DateTime.Now.ToString("yyyy-MM");
                pathInfo.PrefixFileName = "net-i-[" + this.pingInfo.Ip + "]";
                return pathInfo;
            })), null, null);
        }

        public PingInfo PingInfo
        {
            get { return pingInfo; }
            set 
            { 
                // Setting a host subscribes the card to that host's status changes and fills both
                // labels. A null value throws when the handler is attached.
                pingInfo = value;
                pingInfo.StatusChanged += PingInfo_StatusChanged;
                this.labelIP.Content = this.pingInfo.Ip;
                this.labelName.Content = this.pingInfo.Name;
            }
        }

        public bool Started
        {
            get { return started; }
        }

        /// <summary>
        /// This may run off the UI thread, so the label is changed through Dispatcher.Invoke, which
        /// blocks the caller until the UI thread has applied the colour. Connected shows green,
        /// Disconnected shows red, and any other status, None included, shows grey.
        /// </summary>
        private void PingInfo_StatusChanged(object sender, PingEventArgs e)
        {
            netStatus = e.NetStatus;
            pingReply = e.Reply;
            this.Dispatcher.Invoke(new Action(() =>
            {
                switch (e.NetStatus)
                {
                    case NetStatus.Connected:
                        this.labelStatus.Background = connectedBrush;
                        break;
                    case NetStatus.Disconnected:
                        this.labelStatus.Background = disconnectedBrush;
                        break;
                    default:
                        this.labelStatus.Background = defaultBrush;
                        break;
                }
            }));
        }
        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            Start();
        }

        public void Start()
        {
            // The status goes back to None only when the previous worker loop has ended. Until
            // then a restart right after Stop is refused with a message.
            if (this.pingInfo.Status != NetStatus.None)
            {
                MessageBox.Show("ping指令未结束，请稍候再试");
                return;
            }
            this.buttonStart.IsEnabled = false;
            this.buttonDelete.IsEnabled = false;
            this.buttonStop.IsEnabled = true;
            this.started = true;
            if (this.log == null) CreateLog();
            // A new PingCommand is built for every start, and it writes to this card's log.
            this.pingCommand = new PingCommand(this.pingInfo,this.log);
            this.log.I(string.Format("{0}:启动监测", this.pingInfo.Ip));
            this.pingCommand.Start();
        }

        public void Stop()
        {
            // PingCommand.Stop can wait about ten seconds for the loop to end, so it runs on a
            // pool thread to keep the UI responsive. The buttons and the started flag are restored
            // through the dispatcher only after it returns.
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
                {
                    this.pingCommand.Stop();
                    this.log.I(string.Format("{0}:停止监测", this.pingInfo.Ip));
                    this.pingCommand = null;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.buttonStart.IsEnabled = true;
                        this.buttonDelete.IsEnabled = true;
                        this.buttonStop.IsEnabled = false;
                        this.started = false;
                    }));
                });
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            // Delete uses the same status check, so a card can be removed only after its monitor
            // has fully stopped. Removing it from the parent Panel raises Unloaded, which disposes
            // the log and lets MainWindow drop the host from its list.
            if (this.pingInfo.Status != NetStatus.None)
            {
                MessageBox.Show("请先停止网络监测!", "提醒", MessageBoxButton.OK, MessageBoxImage.Warning);              
                return;
            }
            ((Panel)this.Parent).Children.Remove(this);
        }
    }
}
