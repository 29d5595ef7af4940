/*
 * Shows a confirmation dialog that names the extra charges, a tea or seat fee and a service fee,
 * selected by the two flags passed in, and reports the operator's answer through DialogResult. The
 * constructor stores a single-table record, a joined-table record and the two flags, then fills
 * every label once through LoadTableInfo. The fields are set before that call because
 * LoadTableInfo reads them. If both records are given, the joined-table values are written second
 * and replace the single-table text. The OK and Cancel buttons only set DialogResult and close.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.Menu
{
    public partial class SpecialChargesWindow : Window
    {
        TableStatusReturnClass table = null;
        JoinTablesInfo jointablesinfo = null;
        bool checktea = false;
        bool checkbiliservice = false;
        public SpecialChargesWindow(TableStatusReturnClass tb, JoinTablesInfo joinTablesInfo, bool checkTea, bool checkbiliService)
        {
            InitializeComponent();
            table = tb;
            jointablesinfo = joinTablesInfo;
            checktea = checkTea;
            checkbiliservice = checkbiliService;
            LoadTableInfo();
        }

        private void LoadTableInfo()
        {
            // Each selected charge name is wrapped in 【】 brackets. With both flags set, the result
            // is "【teaname】【servicename】" in that order. With neither flag set it is empty, and
            // both fee panels are collapsed.
            string compositecharges = "";
            StringBuilder newcompositecharges = new StringBuilder();
            if (checktea)
            {
                newcompositecharges.Append("【");
                newcompositecharges.Append(Public.teaname);
                newcompositecharges.Append("】");
                spSeatfee.Visibility = Visibility.Visible;
            }
            else
            {
                spSeatfee.Visibility = Visibility.Collapsed;
            }
            if (checkbiliservice)
            {
                newcompositecharges.Append("【");
                newcompositecharges.Append(Public.servicename);
                newcompositecharges.Append("】");
                spServicefee.Visibility = Visibility.Visible;
            }
            else
            {
                spServicefee.Visibility = Visibility.Collapsed;
            }
            compositecharges = newcompositecharges.ToString();
            // The bracketed names are passed as the format argument of the localized confirmation
            // text, so that resource string must contain a {0} placeholder.
            txtMsg.Text = string.Format(Application.Current.TryFindResource("str_ItCannotBeChangedAfterConfirmation").ToString(), compositecharges);
            if (table != null)
            {
                // The label shows the table number alone, or "number-name" when a name exists, for
                // example "A3-Garden".
                if (string.IsNullOrEmpty(table.tablename))
                {
                    lblEcoNo.Text = table.tableno;
                }
                else
                {
                    lblEcoNo.Text = table.tableno + "-" + table.tablename;
                }
                // Only a value1 of 1 shows a price, built from tea plus the str_Yuanper resource
                // text. Any other value shows the no-charge text.
                if (table.value1 == 1)//计位费
                {
                    lblCouseName.Text = table.tea.ToString() + Application.Current.TryFindResource("str_Yuanper").ToString();
                }
                else
                {
                    lblCouseName.Text = Application.Current.TryFindResource("str_NoCharge").ToString();
                }
                // value3 picks how quotaservice is shown. 0 shows the no-charge text, 1 shows a
                // percentage (quotaservice 10 gives "10%"), and 2 shows an amount followed by the
                // str_Yuan text. Any other value leaves txtServicefee with whatever text it
                // already had.
                if (table.value3 == 0)
                {
                    txtServicefee.Text = Application.Current.TryFindResource("str_NoCharge").ToString();
                }
                else if (table.value3 == 1)
                {
                    txtServicefee.Text = table.quotaservice.ToString() + "%";
                }
                else if (table.value3 == 2)
                {
                    txtServicefee.Text = table.quotaservice.ToString() + Application.Current.TryFindResource("str_Yuan").ToString();
                }
            }
            // This block runs after the single-table block, so when both records are present the
            // joined-table number, tea price and service fee win.
            if (jointablesinfo != null)
            {
                if (string.IsNullOrEmpty(jointablesinfo.tablename))
                {
                    lblEcoNo.Text = jointablesinfo.tableno;
                }
                else
                {
                    lblEcoNo.Text = jointablesinfo.tableno + "-" + jointablesinfo.tablename;
                }
                if (jointablesinfo.value1 == 1)
                {
                    lblCouseName.Text = jointablesinfo.tea.ToString() + Application.Current.TryFindResource("str_Yuanper").ToString();
                }
                else
                {
                    lblCouseName.Text = Application.Current.TryFindResource("str_NoCharge").ToString();
                }
                if (jointablesinfo.value3 == 0)//不收服务费
                {
                    txtServicefee.Text = Application.Current.TryFindResource("str_NoCharge").ToString();
                }
                else if (jointablesinfo.value3 == 1)
                {
                    txtServicefee.Text = jointablesinfo.quotaservice.ToString() + "%";
                }
                else if (jointablesinfo.value3 == 2)
                {
                    txtServicefee.Text = jointablesinfo.quotaservice.ToString() + Application.Current.TryFindResource("str_Yuan").ToString();
                }
            }
        }

        //取消
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from routing further. The null check lets
            // the handler be called directly with a null argument.
            if (e != null)
                e.Handled = true;
            // A false DialogResult makes ShowDialog return false, so the caller can tell a cancel
            // apart from a confirmation.
            this.DialogResult = false;
            this.Close();
        }

        //确定
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // A true DialogResult is the only way ShowDialog returns true from this window.
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // After unload, the references to the named controls are cleared. Any exception
                // raised while doing so is swallowed, so unloading never fails here.
                FormTitleName = null;
                temptop = null;
                bordertitleT = null;
                img1 = null;
                txtMsg = null;
                label10 = null;
                lblEcoNo = null;
                label9 = null;
                lblCouseName = null;
                bordertitleZ = null;
                btnCancel = null;
                btnOK = null;
                bordertitleb = null;
                dckp1 = null;
                gdall = null;
                lblServicefee = null;
                txtServicefee = null;
            }
            catch (Exception)
            {

            }

        }
    }
}
