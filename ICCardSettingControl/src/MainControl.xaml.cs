/*
 * Plugin entry marked with composition metadata. The host hands itself in through Register, and a
 * click on gd swaps a fresh EditControl into the host window's gdRightPlugger grid, so the
 * settings are reread from config on every click. The swap needs the host to be a Window holding
 * that named grid.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ICCardSettingControl
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.Composition.ExportMetadata("IsPlugger", "True")]
    [System.ComponentModel.Composition.ExportMetadata("PluginName", "ICCardSettingName")]
    [System.ComponentModel.Composition.ExportMetadata("PluginType", "ICCardSettingType")]
    [System.ComponentModel.Composition.ExportMetadata("Version", "1.0.0")]
    public partial class MainControl : UserControl, IPlugger
    {
        /// <summary>
        /// Set by Register and cleared by Unregister; gd_MouseLeftButtonUp needs it to be the host
        /// Window.
        /// </summary>
        public IPluginHost _host;
        public string PluggerName { get; set; }
        public string PluginType { get; set; }

        public MainControl()
        {
            InitializeComponent();
            this.PluggerName = "ICCardSettingName";
            this.PluginType = "ICCardSettingType";
        }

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
            // Returns without change when Register was never called.
            if (_host == null)
                return;
            this.DataContext = null;
            _host = null;
        }

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        {

        }

        public void Register(params object[] obj)
        {

        }
        /// <summary>
        /// setConTrol is looked up by name at run time and invoked with the clicked element only if
        /// the host has it. Only the first EditControl found is removed before a new one is added,
        /// and the new control's Loaded event then runs Init. Any exception, including one from a
        /// null or non-Window host, is swallowed.
        /// </summary>
        private void gd_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                var method = _host.GetType().GetMethod("setConTrol");
                if (method != null)
                {
                    method.Invoke(_host, new object[] { sender });
                }
                var gdRightPlugger = (_host as Window).FindName("gdRightPlugger") as Grid;
                if (gdRightPlugger != null)
                {
                    foreach (var ls in gdRightPlugger.Children)
                    {
                        if (ls != null && ls is EditControl)
                        {
                            gdRightPlugger.Children.Remove(ls as EditControl);
                            break;
                        }
                    }
                    EditControl editControl = new EditControl();
                    gdRightPlugger.Children.Add(editControl);
                }
            }
            catch
            {
            }
        }
    }
}
