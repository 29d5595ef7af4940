/*
 * Code-behind for the refused-order control. It keeps the order given to its constructor in a
 * public field, which TakeOutFoodPopupRefuseClass replaces on later Shows and reads orderid from
 * when confirming.
 */
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    using PelvaVia.Catering.Commons;
    using System.Windows;
    using PelvaVia.Catering.Models.Returns;

    /// <summary>
    /// TakeOutFoodPopupRefuseControl.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodPopupRefuseControl : System.Windows.Controls.UserControl
    {
        public setwaimaiorderReturnsClass waimaiorderReturnslist = new setwaimaiorderReturnsClass();
        public TakeOutFoodPopupRefuseControl(setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            InitializeComponent();
            waimaiorderReturnslist = setwaimaiorderReturnslist;
        }
    }
}
