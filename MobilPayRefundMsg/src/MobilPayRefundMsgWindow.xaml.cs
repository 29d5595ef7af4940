/*
 * A modal confirmation window for mobile-payment refunds that plugs into a host through the
 * IPlugger contract and carries MEF export metadata naming it. The host hands itself over through
 * Register and takes the window as its own content from GetContentControl. Confirming closes the
 * window with a true dialog result, and unloading empties its grid.
 */
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace MobilPayRefundMsg
{
    /// <summary>
    /// MobilPayRefundMsgWindow.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "MobilPayRefundMsgWindowContorl")]
    [ExportMetadata("PluginType", "MobilPayRefund")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class MobilPayRefundMsgWindow : Window, IPlugger
    {
        /// <summary>
        /// Holds the host from Register; it stays null before that and after Unregister.
        /// </summary>
        public IPluginHost _host = null;

        #region IPlugger成员

        public ContentControl GetContentControl()
        {
            return this;
        }

        public void Register(IPluginHost host)
        {
            _host = host;
        }

        public void Unregister()
        {
            // Before Register, or on a second call, this returns and leaves DataContext untouched.
            if (this._host == null)
            {
                return;
            }
            this.DataContext = null;
            this._host = null;
        }

        #endregion

        #region IPlugger 成员

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }
        public void Execute(string cmd)
        {
        }

        public void Register(params object[] obj)
        {
        }
        #endregion
        public string PluggerName { get; set; } = "MobilPayRefundMsgWindowContorl";
        public string PluginType { get; set; } = "MobilPayRefund";
        public MobilPayRefundMsgWindow()
        {
            InitializeComponent();
        }

        private void MobilPayRefundMsgWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.GrdOne.Children.Clear();
            }
            catch (System.Exception ex)
            {
            }
        }

        private void BtnPaySuccessTrue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Marking the click handled stops it bubbling to parent elements.
                    e.Handled = true;
                }                
                // WPF only accepts DialogResult on a window opened with ShowDialog; otherwise the
                // setter throws, the catch swallows it, and Close is skipped.
                this.DialogResult = true;
                this.Close();
            }
            catch (System.Exception ex)
            {
            }
        }

    }
}
