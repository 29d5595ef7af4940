/*
 * Shows a crowd type that is already booked, with its name, a price line and the stored head
 * count. The query record is kept in a public field until Unloaded clears it along with the text
 * block references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Commons;


namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// CrowdEditControl.xaml 的交互逻辑
    /// </summary>
    public partial class CrowdEditControl : UserControl
    {
        public PelvaVia.Catering.Models.Returns.buffetpeoplesqueryClass buffetpeoplesCls = null;
      
        public CrowdEditControl(PelvaVia.Catering.Models.Returns.buffetpeoplesqueryClass buffetpeoplesClsTmp)
        {
            InitializeComponent();
            buffetpeoplesCls = buffetpeoplesClsTmp;
            this.peoplename.Text = buffetpeoplesCls.peoplename;

            // A specialoffer of 0 shows the member price, and any other value shows the special
            // price. The ordinary price comes from pricea, and amounts use two decimals followed
            // by a literal "）".
            if (buffetpeoplesCls.specialoffer == 0)
            {
                this.peopleinfo.Text = Application.Current.TryFindResource("str_ordinaryfare").ToString() + buffetpeoplesCls.pricea.ToString("F2") + Application.Current.TryFindResource("str_memberprice").ToString() + buffetpeoplesCls.memberprice.ToString("F2") + "）";
            }
            else
            {
                this.peopleinfo.Text = Application.Current.TryFindResource("str_ordinaryfare").ToString() + buffetpeoplesCls.pricea.ToString("F2") + Application.Current.TryFindResource("str_specialprice").ToString() + buffetpeoplesCls.specialprice.ToString("F2") + "）";
            }

            // Unlike CrowdControl, the count starts from the stored peoplenum, not zero.
            this.txtbCout.Text = buffetpeoplesCls.peoplenum.ToString();
        }
       
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)//UserControl实例释放事件
        {
            try
            {
                // Exceptions during cleanup are ignored.
                buffetpeoplesCls = null;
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
