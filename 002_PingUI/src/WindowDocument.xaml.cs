namespace PingUI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// WindowDocument.xaml 的交互逻辑
    /// </summary>
    public partial class WindowDocument : Window
    {
        /// <summary>
        /// Empty placeholder window; the markup holds no content yet.
        /// </summary>
        public WindowDocument()
        {
            InitializeComponent();
        }
    }
}
