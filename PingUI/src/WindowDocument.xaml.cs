/*
 * A dialog window that shows its XAML-defined content; the constructor here only builds that
 * content via InitializeComponent.
 */
namespace PingUI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// WindowDocument.xaml 的交互逻辑
    /// </summary>
    public partial class WindowDocument : Window
    {
        public WindowDocument()
        {
            InitializeComponent();
        }
    }
}
