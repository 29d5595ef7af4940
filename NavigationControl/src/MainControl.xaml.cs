/*
 * A plugin control that the host shows as its own content. Register stores the host. A click opens
 * SettingWindow as a modal dialog, and only when that dialog reports success does the control call
 * the host's ReloadNav method through reflection. Unregister drops the host and the DataContext,
 * after which the click handler has no host to call.
 */
using PelvaVia.Catering.Models.Operate;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace NavigationControl
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("PluginName", "NavigationControl")]
    [ExportMetadata("PluginType", "setting")]
    [ExportMetadata("Version", "1.0.0")]
    [ExportMetadata("IsPlugger", "True")]
    public partial class MainControl : UserControl, IPlugger
    {
        #region 构造函数

        public MainControl()
        {
            InitializeComponent();
        }
        #endregion


        #region IPlugger

        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluggerName { get; set; } = "NavigationControl";

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { get; set; } = "setting";

        /// <summary>
        /// 获取显示数据
        /// </summary>
        /// <returns></returns>
        public ContentControl GetContentControl()
        {
            // The control itself is the displayed content, so the host places this instance
            // directly.
            return this;
        }

        /// <summary>
        /// 注册插件
        /// </summary>
        /// <param name="host"></param>
        public void Register(IPluginHost host)
        {
            // The stored host is the target of the reflective ReloadNav call and the flag
            // Unregister checks.
            this._host = host;
        }
        public void Register(params object[] obj)
        {

        }

        /// <summary>
        /// 卸载插件
        /// </summary>
        public void Unregister()
        {
            // Calling Unregister when no host is registered does nothing; otherwise it clears the
            // DataContext and then the host.
            if (this._host == null)
                return;
            this.DataContext = null;
                this._host = null;
        }

        public string Command { get; set; }
        public List<PluginCommand> Commands { get; private set; } = null;
        public IPluginHost _host;
        #endregion

        /// <summary>
        /// 命令执行方法
        /// </summary>
        /// <param name="cmd">传入命令</param>
        public void Execute(string cmd)
        {
        }

        private void paymentSortSet_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The dialog is owned by whichever window contains this control, and ShowDialog blocks
            // until the dialog closes.
            SettingWindow swin = new SettingWindow();
            swin.ShowInTaskbar = false;
            swin.Owner = Window.GetWindow(this);

            // ShowDialog returns true only when SettingWindow sets DialogResult to true, which
            // happens after a successful save.
            if (swin.ShowDialog().Value)
            {
                // GetMethod finds a public method named ReloadNav on the host's runtime type. If
                // there is none, the click does nothing more; if the name is overloaded, GetMethod
                // throws.
                MethodInfo mi = this._host.GetType().GetMethod("ReloadNav");
                if (mi != null)
                {
                    // Passing null as the arguments means the method is invoked with no
                    // parameters.
                    mi.Invoke(this._host, null);
                }
            }
        }
    }
}
