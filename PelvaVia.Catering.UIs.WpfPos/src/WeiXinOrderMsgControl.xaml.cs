/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// WeiXinOrderMsgControl.xaml 的交互逻辑
    /// </summary>
    public partial class WeiXinOrderMsgControl : UserControl
    {
        public  WeiXinOrderMsgControl()
        {
            InitializeComponent();
        }

    }
}
