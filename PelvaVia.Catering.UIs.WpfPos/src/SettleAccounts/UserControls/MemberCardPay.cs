/*
 * Adds four private delegate signatures to the partial member-card payment control. They hold no
 * logic; they only fix the parameter lists a matching handler must take: none, a single sender, or
 * an integer with a double.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    using PelvaVia.Catering.BusinessMethodService;
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.FastFood;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Plugger;
    using PelvaVia.Catering.Service;
    using PelvaVia.Catering.UIs.PublicForms;
    using PelvaVia.Catering.WpfControls;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MemberCardPay : UserControl, INotifyPropertyChanged, IPluginHost
    {
        private delegate void DischountOnCheckedHandler(object sender);

        /// <summary>
        /// A matching method takes an integer load type and then a price as a double, in that
        /// order.
        /// </summary>
        private delegate void LoadAcivityHandler(int loadtype, double price);

        private delegate void LoadDataHandler();

        private delegate void delegate_loadcoupon();
    }
}
