/*
 * Keeps the single takeout order result passed to the chargeback popup in a field once the XAML
 * has loaded.
 */
using PelvaVia.Catering.Models.Returns;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// TakeOutFoodPopupChargebackControl.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodPopupChargebackControl : UserControl
    {
        setwaimaiorderReturnsClass waimaiorderReturnslist = new setwaimaiorderReturnsClass();
        public TakeOutFoodPopupChargebackControl(setwaimaiorderReturnsClass setwaimaiorderReturnslist)
        {
            InitializeComponent();
            // The caller's object replaces the default instance from the field initializer, and
            // null is stored as is.
            waimaiorderReturnslist = setwaimaiorderReturnslist;
        }
    }
}
