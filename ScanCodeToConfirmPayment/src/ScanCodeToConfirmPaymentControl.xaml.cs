/*
 * Provides a plugin panel that opens ScanCodeToConfirmPaymentWindow with a list of businessloc
 * entries supplied through the second Register overload. On a click it closes the host window and
 * shows the dialog, owned by the owner of the window containing this control. If the dialog
 * returns true, the dialog's Tag text is passed to that owner's public TableNoSearchMouseDown
 * method via reflection. Errors anywhere in this path are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.WpfControls;
using System.Reflection;

namespace ScanCodeToConfirmPayment
{
    /// <summary>
    /// ScanCodeToConfirmPaymentControl.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("PluginName", "ScanCodeToConfirmPaymentControl")]
    [ExportMetadata("PluginType", "MenuUserOper")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class ScanCodeToConfirmPaymentControl : System.Windows.Controls.UserControl, IPlugger
    {
        /// <summary>
        /// 主窗体即是PluginHost
        /// </summary>
        public IPluginHost _host;

        /// <summary>
        /// 此方法可以直接暴露给主窗体调用
        /// </summary>
        /// <returns></returns>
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
            if (_host == null)
                return;
            this.DataContext = null;
            _host = null;
        }
        public string PluggerName { get; set; } = "ScanCodeToConfirmPaymentControl";
        public string PluginType { get; set; } = "MenuUserOper";
        public string Command { get; set; }
        public List<PluginCommand> Commands
        {
            get;
            private set;
        }

        public void Execute(string cmd)
        {

        }
        public void Register(params Object[] obj)
        {
            // A null argument is replaced by an empty list, so the dialog never receives null from
            // here; obj must still have at least one element holding a List<businessloc> or null.
            businesslocList = (List<businessloc>)obj[0];
            if (businesslocList == null)
            {
                businesslocList = new List<businessloc>();
            }
        }

        public ScanCodeToConfirmPaymentControl()
        {
            this.InitializeComponent();
        }

        private List<businessloc> businesslocList = new List<businessloc>();

        /// <summary>
        /// 扫码确认付款按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdScanCodeToConfirmPayment_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                ScanCodeToConfirmPaymentWindow scanCodeToConfirmPaymentWindow = new ScanCodeToConfirmPaymentWindow(businesslocList);
                // The owner is taken one level up from the window containing this control, so the
                // dialog keeps an owner after the host is closed below.
                Window ownerWindow = Window.GetWindow(this).Owner;
                scanCodeToConfirmPaymentWindow.Owner = ownerWindow;
                scanCodeToConfirmPaymentWindow.ShowInTaskbar = false;
                scanCodeToConfirmPaymentWindow.Background.Opacity = 0.7;
                // The host is closed before ShowDialog, which blocks until the dialog returns, so
                // the host is not left open behind the dialog; this cast needs the host to be a
                // Window.
                if (_host != null)
                {
                    ((Window)_host).Close();
                }
                // ShowDialog returns true only when the dialog sets DialogResult to true, and
                // closing it any other way skips the search. A null Tag throws and is reported by
                // the catch below.
                if (scanCodeToConfirmPaymentWindow.ShowDialog()==true)
                {
                    MethodInfo getType222 = ownerWindow.GetType().GetMethod("TableNoSearchMouseDown");
                    if (getType222 != null)
                    {
                        getType222.Invoke(ownerWindow, new object[] { scanCodeToConfirmPaymentWindow.Tag.ToString() });
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                businesslocList = null;
            }
            catch 
            {
            }
        }
    }
}
