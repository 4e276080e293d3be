/*
 * Modal dialog for entering one host's name and IP. Enter in the name box moves focus to the IP
 * box, and Enter there or the button tries to confirm. On success PingInfo holds a new host and
 * DialogResult is true, which MainWindow checks before adding a card.
 */
namespace PingUI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// WindowPingInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WindowPingInfo : Window
    {
        #region Member
        /// <summary>
        /// Stays null until a confirm succeeds, so a cancelled dialog exposes no host.
        /// </summary>
        private PingInfo pingInfo;
        #endregion

        #region Construct
        public WindowPingInfo()
        {
            InitializeComponent();
            this.Loaded += WindowPingInfo_Loaded;
        }

        void WindowPingInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts on the name box, so typing can begin right away.
            textBoxName.Focus();
        }
        #endregion

        #region Event
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// Closes only when the IP text is four dot-separated groups of one to three digits that
        /// parse as an address; otherwise the dialog stays open and shows no message.
        /// </summary>
        private void Confirm()
        {
            var regex = new System.Text.RegularExpressions.Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Only the IP is checked. The name is taken as typed, even when it is empty.
            if (regex.IsMatch(this.textBoxIP.Text) && System.Net.IPAddress.TryParse(this.textBoxIP.Text, out _))
            {
                pingInfo = new PingInfo();
                pingInfo.Name = this.textBoxName.Text;
                pingInfo.Ip = this.textBoxIP.Text;
                // Setting DialogResult to true is what makes ShowDialog return true to the caller.
                this.DialogResult = true;
                Close();
            }
        }
        #endregion

        #region Properties
        public PingInfo PingInfo
        {
            get { return pingInfo; }
            set { pingInfo = value; }
        }

        private void textBoxName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.textBoxIP.Focus();
            }
        }

        private void textBoxIP_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Confirm();
            }
        }
        #endregion
    }
}
