/*
 * Modal window whose only behaviour is the markup loaded by InitializeComponent.
 */
namespace PingUI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// WindowAboutMe.xaml 的交互逻辑
    /// </summary>
    public partial class WindowAboutMe : Window
    {
        public WindowAboutMe()
        {
            InitializeComponent();
        }
    }
}
