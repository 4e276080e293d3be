/*
 * Keeps a list of hosts, shows one ControlPing card per host in panelHost, and loads and saves
 * that list. Hosts come from the add dialog, from a text import that skips bad lines, or from a
 * config file that replaces the whole list and aborts on the first bad line. pingInfos follows the
 * cards: AppendItemControl adds to both lists, and each card's Unloaded handler removes its host
 * and marks the list changed. Save writes to the remembered fileName and falls back to SaveAs when
 * there is none. Both clear the changed flag on success.
 */
namespace PingUI
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Member
        /// <summary>
        /// Matches four dot-separated groups of one to three digits. A group such as 999 still
        /// matches, so every caller also requires IPAddress.TryParse to succeed.
        /// </summary>
        private System.Text.RegularExpressions.Regex regex;
        private List<PingInfo> pingInfos;
        /// <summary>
        /// Set by adds, imports and card removals. Only a successful Save or SaveAs clears it, and
        /// opening a file checks it to offer a save first.
        /// </summary>
        private bool changed;
        /// <summary>
        /// Path of the last opened or saved config file. While it is null or empty, Save goes to
        /// SaveAs.
        /// </summary>
        private String fileName;
        #endregion

        public MainWindow()
        {
            InitializeComponent();
            regex = new System.Text.RegularExpressions.Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            pingInfos = new List<PingInfo>();
        }

        private void ButtonAppend_Click(object sender, RoutedEventArgs e)
        {
            WindowPingInfo windowPingInfo = new WindowPingInfo();
            // A cancelled or closed dialog returns false or null, so only an explicit true adds
            // the host.
            if (windowPingInfo.ShowDialog().GetValueOrDefault())
            {
                AppendItemControl(windowPingInfo.PingInfo);
                this.changed = true;
            }
        }

        /// <summary>
        /// PingInfo is assigned before the card joins the panel, so the labels are already filled
        /// when it appears. The host also goes into pingInfos, which is what Save writes.
        /// </summary>
        private void AppendItemControl(PingInfo pingInfo)
        {
            ControlPing controlPing = new ControlPing();
            controlPing.Margin = new Thickness(15, 2, 15, 2);
            controlPing.PingInfo = pingInfo;
            this.panelHost.Children.Add(controlPing);
            controlPing.Unloaded += ControlPing_Unloaded;
            pingInfos.Add(pingInfo);
        }

        /// <summary>
        /// Fires when a card leaves the visual tree, whether it was deleted or cleared. Removing by
        /// reference drops exactly that host's entry.
        /// </summary>
        void ControlPing_Unloaded(object sender, RoutedEventArgs e)
        {
            this.changed = true;
            var control = (ControlPing)sender;
            this.pingInfos.Remove(control.PingInfo);
        }

        /// <summary>
        /// Clearing the panel unloads every card, which runs each card's Unloaded handlers.
        /// </summary>
        private void ClearControl()
        {
            this.panelHost.Children.Clear();
        }

        private void ButtonStartAll_Click(object sender, RoutedEventArgs e)
        {
            // Every child is cast to ControlPing. Running cards are skipped, and so is a card
            // whose stop has not finished yet.
            foreach (ControlPing control in panelHost.Children)
            {
                if (!control.Started)
                {
                    control.Start();
                }
            }
        }

        private void ButtonStopAll_Click(object sender, RoutedEventArgs e)
        {
            // Each Stop only queues its work and returns, so all cards stop in parallel.
            foreach (ControlPing control in panelHost.Children)
            {
                if (control.Started)
                {
                    control.Stop();
                }
            }
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            new WindowAbout().ShowDialog();
        }

        private void MenuItemDownload_Click(object sender, RoutedEventArgs e)
        {
            // Writes a sample import file: one comment line, then two name,ip lines in the format
            // MenuItemImport_Click reads.
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "文本文件|*.txt";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = ".txt";
            if (saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                string path = saveFileDialog.FileName;
                try
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path, false, Encoding.UTF8))
                    {
                        writer.WriteLine(@"//双斜杠开始的行会忽略，下面是主机和ip格式，每行只能写一个IP，请注意逗号分隔符必须使用半角的");
                        writer.WriteLine(@"工位电脑1,192.168.0.10");
                        writer.WriteLine(@"工位电脑2,192.168.0.12");
                        writer.Flush();
                        writer.Close();
                    }
                }
                catch (Exception ext)
                {
                    // Failures are only logged through the static Log.Error; the user sees no
                    // message.
                    Soltemex.Framework.Loggers.Log.Error(ext);
                }
            }
        }

        private void MenuItemImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "文本文件|*.txt";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                // This local list hides the field. Valid hosts are gathered first and added as
                // cards only after the whole file has been read.
                List<PingInfo> pingInfos = new List<PingInfo>();
                string path = openFileDialog.FileName;
                try
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(path, Encoding.UTF8))
                    {
                        string line = null;
                        int lineNumber = 0;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Every line read counts, including comments, so the message gives
                            // the 1-based line number in the file.
                            lineNumber++;
                            // Lines that start with // or -- are skipped.
                            if (line.StartsWith("//") || line.StartsWith("--"))
                            {
                                continue;
                            }
                            var fields = line.Split(',');
                            if (fields.Length == 2)
                            {
                                if (this.regex.IsMatch(fields[1]) && System.Net.IPAddress.TryParse(fields[1], out _))
                                {
                                    PingInfo pingInfo = new PingInfo { Name = fields[0], Ip = fields[1] };
                                    pingInfos.Add(pingInfo);
                                }
                                else
                                {
                                    // A bad line only shows a message. Reading goes on, so the
                                    // rest of the file is still imported.
                                    System.Windows.MessageBox.Show(string.Format("IP规则不匹配，错误行:{0},错误内容:{1}", lineNumber, line));
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(string.Format("文件中存在错误，错误行:{0},错误内容:{1}", lineNumber, line));
                            }
                        }
                        // changed is set once per host added. A file with no valid lines leaves it
                        // unchanged.
                        foreach (var pingInfo in pingInfos)
                        {
                            this.AppendItemControl(pingInfo);
                            this.changed = true;
                        }
                    }
                }
                catch (Exception ext)
                {
                    Soltemex.Framework.Loggers.Log.Error(ext);
                }
            }
        }

        private void MenuItemDocument_Click(object sender, RoutedEventArgs e)
        {
            new WindowDocument().ShowDialog();
        }

        private void MenuItemQuit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process at once, without asking to save unsaved changes.
            Environment.Exit(0);
        }

        /// <summary>
        /// Refused while a host is still watched, as delete is: clearing a card closes the log that
        /// its worker still writes to.
        /// Yes saves first and stops if the save fails or is cancelled. No discards the changes,
        /// and Cancel leaves everything as it is.
        /// </summary>
        private void MenuItemOpenFile_Click(object sender, RoutedEventArgs e)
        {
            foreach (ControlPing control in panelHost.Children)
            {
                if (control.Started)
                {
                    MessageBox.Show("请先停止网络监测!", "提醒", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            if (this.changed)
            {
                var result = MessageBox.Show("主机列表已修改，是否先保存？", "提醒", MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
                if (result == MessageBoxResult.Yes)
                {
                    if (!Save())
                    {
                        return;
                    }
                }
            }
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Config files hold plain name,ip lines, the same format Save writes. Unlike import,
            // no comment lines are skipped here.
            openFileDialog.Filter = "配置文件|*.ydp";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                List<PingInfo> pingInfos = new List<PingInfo>();
                string path = openFileDialog.FileName;
                try
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(path, Encoding.UTF8))
                    {
                        string line = null;
                        int lineNumber = 0;
                        while ((line = reader.ReadLine()) != null)
                        {
                            lineNumber++;
                            var fields = line.Split(',');
                            if (fields.Length == 2)
                            {
                                if (this.regex.IsMatch(fields[1]) && System.Net.IPAddress.TryParse(fields[1], out _))
                                {
                                    PingInfo pingInfo = new PingInfo { Name = fields[0], Ip = fields[1] };
                                    pingInfos.Add(pingInfo);
                                }
                                else
                                {
                                    // Any bad line ends the open before the current cards are
                                    // touched, so the existing list is kept.
                                    System.Windows.MessageBox.Show(string.Format("IP规则不匹配，错误行:{0},错误内容:{1}", lineNumber, line));
                                    return;
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(string.Format("文件中存在错误，错误行:{0},错误内容:{1}", lineNumber, line));
                                return;
                            }
                        }
                        // The current cards are cleared only after the whole file has been read
                        // without error.
                        this.ClearControl();
                        foreach (var pingInfo in pingInfos)
                        {
                            this.AppendItemControl(pingInfo);
                        }
                        // The field is replaced by the list just read, and the path is kept for
                        // later saves.
                        this.pingInfos = pingInfos;
                        this.fileName = path;
                    }
                }
                catch (Exception ext)
                {
                    Soltemex.Framework.Loggers.Log.Error(ext);
                }
            }
        }

        private void MenuItemSave_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void MenuItemSaveAs_Click(object sender, RoutedEventArgs e)
        {
            this.SaveAs();
        }

        /// <summary>
        /// Returns true only when the file was written. It returns false on an exception or when
        /// the SaveAs dialog is cancelled, and MenuItemOpenFile_Click relies on that result. Each
        /// host is written as one Name,Ip line.
        /// </summary>
        private bool Save()
        {
            if (string.IsNullOrEmpty(this.fileName))
            {
                return this.SaveAs();
            }
            else
            {
                try
                {
                    // The false argument overwrites the file rather than appending to it.
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(this.fileName, false, Encoding.UTF8))
                    {
                        foreach (var pingInfo in this.pingInfos)
                        {
                            writer.Write(pingInfo.Name);
                            writer.Write(",");
                            writer.WriteLine(pingInfo.Ip);
                        }
                        writer.Flush();
                        writer.Close();
                        this.changed = false;
                        MessageBox.Show("保存成功", "提醒", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return true;
                    }
                }
                catch (Exception ext)
                {
                    Soltemex.Framework.Loggers.Log.Error(ext);
                }
            }
            return false;
        }

        /// <summary>
        /// Same output as Save, but to a path the user picks. On success that path becomes
        /// fileName, so later saves go there without asking.
        /// </summary>
        private bool SaveAs()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "配置文件|*.ydp";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = ".ydp";
            if (saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                string path = saveFileDialog.FileName;
                try
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path, false, Encoding.UTF8))
                    {
                        foreach (var pingInfo in this.pingInfos)
                        {
                            writer.Write(pingInfo.Name);
                            writer.Write(",");
                            writer.WriteLine(pingInfo.Ip);
                        }
                        writer.Flush();
                        writer.Close();
                        this.fileName = path;
                        this.changed = false;
                        MessageBox.Show("保存成功", "提醒", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return true;
                    }
                }
                catch (Exception ext)
                {
                    Soltemex.Framework.Loggers.Log.Error(ext);
                }
            }
            return false;
        }

        private void MenuItemAboutMe_Click(object sender, RoutedEventArgs e)
        {
            new WindowAboutMe().ShowDialog();
        }
    }
}
