/*
 * Modal about dialog with a close button and clickable labels. Each label hands a URI to
 * Process.Start to open a web page, a mail client or a phone handler.
 */
namespace PingUI
{
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// WindowAbout.xaml 的交互逻辑
    /// </summary>
    public partial class WindowAbout : Window
    {
        public WindowAbout()
        {
            InitializeComponent();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LabelWeb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click starts the handler and returns without waiting for it.
            Process.Start("http://www.vendor.example");
        }

        private void LabelMail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("mailto:contact@vendor.example");
        }

        private void LabelPhone_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("tel:000-00000000");
        }

        private void LabelMobile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("tel:00000000000");
        }
    }
}
