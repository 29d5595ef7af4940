/*
 * Shows one buffet crowd type with its name, a price line and a count that starts at zero. The
 * crowd passed in stays in a public field for callers to read. Unloaded clears that field and the
 * text block references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CrowdControl.xaml 的交互逻辑
    /// </summary>
    public partial class CrowdControl : UserControl
    {
        public PelvaVia.Catering.Models.Returns.crowd crowd=null;
        public CrowdControl( PelvaVia.Catering.Models.Returns.crowd crowdTmp)
        {
            InitializeComponent();
            crowd = crowdTmp;
            this.peoplename.Text = crowd.peoplename;
            // A specialoffer of 0 shows the member price, and any other value shows the special
            // price. Both prices use two decimals and end with a literal "）".
            if ( crowd.specialoffer == 0)
            {
                this.peopleinfo.Text = Application.Current.TryFindResource("str_ordinaryfare").ToString() + crowd.price.ToString("F2") + Application.Current.TryFindResource("str_memberprice").ToString() + crowd.memberprice.ToString("F2") + "）";
            }
            else
            {
                this.peopleinfo.Text = Application.Current.TryFindResource("str_ordinaryfare").ToString() + crowd.price.ToString("F2") + Application.Current.TryFindResource("str_specialprice").ToString() + crowd.specialprice.ToString("F2") + "）";
            }
            // The count always starts at "0" regardless of the crowd data.
            this.txtbCout.Text = "0";
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions during cleanup are ignored.
                crowd = null;
                peoplename = null;
                peopleinfo = null;
                txtbCout = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
