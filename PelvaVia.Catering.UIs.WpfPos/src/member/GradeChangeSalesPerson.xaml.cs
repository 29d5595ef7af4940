/*
 * Lets staff choose the salesperson for a paid membership level change and then submits that
 * change. The constructor builds one bordered button per employee from the shared employee list.
 * Clicking or touching a button writes that employee's number into the shared
 * MemberQuery.addMemberShipLv request, clears its manager number and sends it through
 * MemberService. The result goes to OnSuccessed listeners and the window closes, so the payment
 * fields on that shared request have to be filled before this window opens.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// GradeChangeSalesPerson.xaml 的交互逻辑
    /// </summary>
    public partial class GradeChangeSalesPerson : Window
    {
        public delegate void OnSuccessHandler(bool isSucces, string code, string msg);

        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// One button for each employee in BasicsStaticInformationClass.userInfoList; picking one
        /// submits the paid change.
        /// </summary>
        public GradeChangeSalesPerson()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            LoadEp(BasicsStaticInformationClass.userInfoList);
        }
        private void LoadEp(List<employees> lstemp)
        {
            // The panel is cleared first, so loading again replaces the buttons instead of adding
            // to them.
            wPersonList.Children.Clear();
            foreach (var item in lstemp)
            {
                Border bor = new Border();
                bor.BorderThickness = new Thickness(1, 1, 1, 1);
                bor.Background = new SolidColorBrush(Colors.White);
                bor.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                bor.Width = 92;
                bor.Height = 45;
                bor.Margin = new Thickness(2, 2, 2, 2);
                // Mouse and touch both go to one handler, which reads the Border from sender
                // rather than from the event arguments.
                bor.MouseLeftButtonDown += SalesPerson_MouseDown;
                bor.TouchDown += SalesPerson_MouseDown;
                TextBlock tb = new TextBlock();
                tb.Text = item.epname;
                // The Tag holds epno, which is sent as salespersonno.
                tb.Tag = item.epno;
                tb.FontSize = 18;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                tb.VerticalAlignment = VerticalAlignment.Center;
                bor.Child = tb;
                wPersonList.Children.Add(bor);
            }
        }
        private void Close_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            this.Close();
        }
        private void SalesPerson_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                string msg = "";
                string code = "";
                var tb = (sender as Border).Child as TextBlock;
                MemberQuery.addMemberShipLv.salespersonno = tb.Tag.ToString();
                // Paid changes are sent without a manager number.
                MemberQuery.addMemberShipLv.managerepno = "";
                ApiModel Mod = new MemberService().GetAddMemberShipLevelChg(MemberQuery.addMemberShipLv, true);
                // A null response leaves code and msg empty, and the check below then reports it
                // as a failure.
                if (Mod != null)
                {
                    msg = Mod.msg;
                    code = Mod.code;
                }
                // The window closes on both outcomes; the listener decides what to show.
                if (code == "0")
                {
                    this.OnSuccessed(true, code, msg);
                    this.Close();
                }
                else
                {
                    OnSuccessed(false, code, msg);
                    this.Close();
                }

            }
            catch (Exception err)
            {
                // An exception from the request or the callback is only logged. Any Close call
                // after the throw is skipped, so the window stays open.
                WriteLog("salesPerson_MouseDown出错" + err.StackTrace + err.Message + err.InnerException);
            }
        }
        private void WriteLog(string content)
        {
            // There is no try here, so a failed resource lookup or log write throws out of the
            // catch block that calls this method.
            Api.WriteLog(Application.Current.TryFindResource("str_Memberlevelchange").ToString(), content);
        }
    }
}
