/*
 * A WPF window, exported through MEF metadata as a plugin, shows a message and closes when its
 * button is clicked. The host hands itself over through Register(IPluginHost), and Unregister
 * releases it and clears the DataContext. The params overload of Register sets the message text
 * from its first argument. When the window unloads, its main grid's children are removed.
 */
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace CheckCouponsDishesControl
{
    [ExportMetadata("IsPlugger", "True"), ExportMetadata("PluginName", "CheckCouponsDishesWindow"), ExportMetadata("PluginType", "CheckCouponsDishesWindow"), ExportMetadata("Version", "1.0.0")]
    public partial class CheckCouponsDishesWindow : Window, IPlugger
    {
        /// <summary>
        /// Null until Register(IPluginHost) runs, and Unregister uses null to mean nothing is
        /// registered.
        /// </summary>
        public IPluginHost _host;
        public string PluggerName { get; set; } = "CheckCouponsDishesWindow";

        public string PluginType { get; set; } = "CheckCouponsDishesWindow";

        public CheckCouponsDishesWindow()
        {
            InitializeComponent();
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
            // Unregister returns early when no host is set, so calling it again has no effect.
            if (_host == null)
            {
                return;
            }
           
            DataContext = null;            
            _host = null;
        }

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        {
            
        }

        private void Queding_Click(object sender, RoutedEventArgs e)
        {
            try
            {               
                if (e != null)
                {
                    // Marking the click handled stops it from routing further up the element tree.
                    e.Handled = true;
                }
                
                Close();
            }
            catch (System.Exception)
            {
                
            }
           
        }

        private void CheckCouponsDishesWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdmain.Children.Clear();
            }
            catch (System.Exception)
            {
                
            }

        }

        public void Register(params object[] obj)
        {
            try
            {
                // Only the first argument is used, and a null or empty array or a null first
                // element throws inside this try, leaving the text unchanged.
                messageContent2.Text = obj[0].ToString();
            }
            catch (Exception)
            {
                
            }
           
            
        }
    }
}
