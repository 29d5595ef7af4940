/*
 * Keeps the section chargeback data passed to the popup in a field once the XAML has loaded.
 */
using PelvaVia.Catering.Models.Returns;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// TakeOutFoodPopupSectionChargebackControl.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodPopupSectionChargebackControl : UserControl
    {
        getWaiMaiSectionBackClass getWaiMaiSectionBackCls = new getWaiMaiSectionBackClass();
        public TakeOutFoodPopupSectionChargebackControl(getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {
            InitializeComponent();
            // The argument replaces the default instance created by the field initializer, and
            // null is stored without a check.
            getWaiMaiSectionBackCls = WaiMaiSectionBackCls;
        }
    }
}
