/*
 * Provides a plugin panel whose button confirms a scanned-code payment for one table and bill. The
 * host attaches itself through Register(IPluginHost), and the second Register overload supplies
 * the table and bill numbers. The click handler sends those numbers through InterfaceService. A
 * reply with code "0" is handed back to the host by calling its public BtnConfirmScanPaymentClick
 * method via reflection. Any other reply, or no reply at all, is shown as a toast on the host
 * window's grdDishes grid, which requires the host to be a Window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Commons;
using System.Reflection;
using System.Windows.Controls.Primitives;

namespace ScanCodeToConfirmPayment
{
    /// <summary>
    /// ConfirmScanPaymentControl.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("PluginName", "ConfirmScanPaymentControl")]
    [ExportMetadata("PluginType", "MenuUserOper")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class ConfirmScanPaymentControl : System.Windows.Controls.UserControl, IPlugger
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
            // Unregistering twice, or before Register, does nothing; otherwise the data context
            // and the host reference are both cleared.
            if (_host == null)
                return;
            this.DataContext = null;
            _host = null;
        }
        public string PluggerName { get; set; } = "ConfirmScanPaymentControl";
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
        String TableNo = "";
        String BillNo = "";
        public void Register(params Object[] obj)
        {
            // Expects obj[0] to be the table number and obj[1] the bill number; fewer than two
            // elements or a non-string value throws here.
            TableNo = (String)obj[0];
            BillNo = (string)obj[1];
        }
        public ConfirmScanPaymentControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 扫码确认付款
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfirmScanPayment_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                InterfaceService interfaceService = new InterfaceService();
                payConfirmClass payConfirmClass = new payConfirmClass()
                {
                    tableNo = TableNo,
                    billNo = BillNo
                };
                ApiModel apiModel = interfaceService.GetpayConfirmClass(payConfirmClass);
                if (apiModel != null)
                {
                    // Only the code "0" counts as success, and its message goes to the host; any
                    // other code shows the server's own message as a toast.
                    if (apiModel.code == "0")
                    {
                        InvokeMethodShow(apiModel.msg);
                    }
                    else 
                    {
                        makeTextShow(apiModel.msg);
                    }
                }
                else
                {
                    // A null reply comes from a request that failed or threw in InterfaceApi or
                    // InterfaceService, so a localized retry message is shown instead.
                    makeTextShow(Application.Current.TryFindResource("str_Theoperationfailedpleasetryagain").ToString());
                }


            }
            catch 
            {
            }
        }
        /// <summary>
        /// 吐司
        /// </summary>
        /// <param name="msg"></param>
        private void makeTextShow(String msg)
        {
            if (_host != null)
            {
                // FindName searches the host window's name scope; if no grdDishes grid is found,
                // the message is not shown anywhere.
                Grid grdDishes = ((System.Windows.Window)_host).FindName("grdDishes") as Grid;
                if (grdDishes != null)
                {
                    ToastControlsClass.makeText(grdDishes, msg).show();
                }
            }
        }
        private void InvokeMethodShow(string msgTmp)
        {
            // GetMethod only finds a public method with this exact name on the host's runtime
            // type; if there is none, the success message is dropped, and a null host throws into
            // the click handler's catch.
            MethodInfo getType222 = this._host.GetType().GetMethod("BtnConfirmScanPaymentClick");
            if (getType222 != null)
            {
                getType222.Invoke(this._host, new object[] { msgTmp });
            }
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.btnConfirmScanPayment = null;
            }
            catch 
            {
            }
        }
    }
}
