using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// DataGridZdmxItem.xaml 的交互逻辑
    /// </summary>
    public partial class DataGridZdmxItem : UserControl
    {
        public DataGridZdmxItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing gdMain removes every cell. If the row is unloaded and then shown again,
                // it stays empty, since nothing rebuilds it. Exceptions are ignored.
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
