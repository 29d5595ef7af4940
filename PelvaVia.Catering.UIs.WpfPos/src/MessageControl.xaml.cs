/*
 * User control that shows the message text it is given in its txtMsgs text block.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// MessageControl.xaml 的交互逻辑
    /// </summary>
    public partial class MessageControl : UserControl
    {
        public MessageControl(Window windowFrom, string msgs)
        {
            InitializeComponent();
            this.txtMsgs.Text = msgs;
        }
    }
}
