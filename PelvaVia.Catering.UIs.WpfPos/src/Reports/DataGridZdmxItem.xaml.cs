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
            Loaded += DataGridZdmxItem_Loaded;
        }

        private UIElement[] _removedChildren;

        private void DataGridZdmxItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (_removedChildren == null) return;
            foreach (var child in _removedChildren) gdMain.Children.Add(child);
            _removedChildren = null;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing gdMain removes every cell. The removed cells are kept and added back
                // when the row is loaded again. Exceptions are ignored.
                if (_removedChildren == null)
                {
                    _removedChildren = new UIElement[gdMain.Children.Count];
                    gdMain.Children.CopyTo(_removedChildren, 0);
                }
                gdMain.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
