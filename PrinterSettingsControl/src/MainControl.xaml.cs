/*
 * Packages a printer-settings screen as a plugin whose host calls Register to inject itself and
 * Unregister to detach. A left click on the grid asks the host, by reflection, to run its
 * setConTrol method with the clicked element, then swaps any PrinterListControl in the host
 * window's gdRightPlugger grid for a fresh one. Execute and the params Register overload do
 * nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Plugger;

namespace PrinterSettingsControl
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.Composition.ExportMetadata("PluginName", "PrinterSettingControl")]
    [System.ComponentModel.Composition.ExportMetadata("PluginType", "PrinterSetting")]
    [System.ComponentModel.Composition.ExportMetadata("Version", "1.0.0")]
    [System.ComponentModel.Composition.ExportMetadata("IsPlugger", "True")]
    public partial class MainControl : UserControl, PelvaVia.Catering.Plugger.IPlugger
    {
        #region IPlugger成员

        public string PluggerName { get; set; } = "PrinterSettingControl";
        public string PluginType { get; set; } = "PrinterSetting";

        /// <summary>
        /// 这个插件承载的Plugger
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }

        /// <summary>
        /// 用来注入宿主对象
        /// </summary>
        public PelvaVia.Catering.Plugger.IPluginHost _host;

        /// <summary>
        /// 向插件对像注入宿主对象以方便实现交互
        /// </summary>
        /// <param name="host"></param>
        public void Register(PelvaVia.Catering.Plugger.IPluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// 卸载插件
        /// </summary>
        public void Unregister()
        {
            // With no registered host this returns early and DataContext is left untouched.
            if (_host == null) return;

            this.DataContext = null;
            _host = null;
        }

        ///插件命令
        public string Command { get; set; }
        /// <summary>
        /// 插件命令列表
        /// </summary>
        public List<PluginCommand> Commands { get; private set; }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {
        }

        public void Register(params object[] obj)
        {
        }

        #endregion

        public MainControl()
        {
            InitializeComponent();
        }

        private void gd_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                // The clicked element is passed as the single argument; if the host has no public
                // setConTrol method, the call is skipped.
                if (_host.GetType().GetMethod("setConTrol") is System.Reflection.MethodInfo method) method.Invoke(_host, new object[] { sender });
                // If the host is not a Window, or _host is null before Register or after
                // Unregister, the resulting NullReferenceException is swallowed by the empty
                // catch.
                if ((_host as Window).FindName("gdRightPlugger") is Grid gd)
                {
                    foreach (var item in gd.Children)
                    {
                        if (item != null && item is PrinterListControl)
                        {
                            gd.Children.Remove(item as PrinterListControl);
                            // Leaving the loop right after Remove is needed, since changing
                            // Children while enumerating it would throw on the next iteration.
                            break;
                        }
                    }
                    // The list is added even when none was removed, so the first click creates it.
                    gd.Children.Add(new PrinterListControl());
                }
            }
            catch (System.Exception) { }
        }
    }
}
