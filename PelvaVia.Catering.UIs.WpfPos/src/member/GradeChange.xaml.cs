/*
 * Lets a cashier change a member's level either by paying a fee or, with the right privilege or a
 * manager's authorization, for free. The constructor shows either the fee panel or the no-sale
 * panel, and LoadPayment fills the payment buttons from a filtered payment list that
 * Qiehuan_MouseDown pages through. A click on a payment button may first run a PayWindow. It then
 * writes the pay method and trade number into the shared MemberQuery.addMemberShipLv request and
 * hands off to GradeChangeSalesPerson, whose result is forwarded through OnSuccessed. The free
 * path sends the request to MemberService itself and reports through OnSuccessed.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// GradeChange.xaml 的交互逻辑
    /// </summary>
    public partial class GradeChange : Window
    {
        AddMemberShipLevelRequest addMemberShipLevel;

        public delegate void OnSuccessHandler(bool isSucces, string code, string msg);

        /// <summary>
        /// Raised with the success flag, service code and message, either directly by the free path
        /// or forwarded from GradeChangeSalesPerson. It is invoked directly, so a handler must be
        /// attached before either path finishes.
        /// </summary>
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Non-mobile payment methods in the order the API returned them, shown on the buttons page
        /// by page.
        /// </summary>
        List<payment> paylist = new List<payment>();
        /// <summary>
        /// Page count for paylist; it is 0 when paylist is empty.
        /// </summary>
        int zongpage = 0;
        int currentpage = 1;
        /// <summary>
        /// Set to 1 by the paid path and 2 by the free path.
        /// </summary>
        public int type = 1;
        /// <summary>
        /// The id returned by a successful pay window is written to a local of the same name in
        /// TxtpayMent_MouseDown, not to this field.
        /// </summary>
        string TradeNo = "";
        /// <summary>
        /// Ids of the mobile (pmtype 3) methods. When this is non-empty, txtPayment1 is reserved
        /// for the mobile button, which leaves four slots per page instead of five.
        /// </summary>
        int[] Pmids;
        /// <summary>
        /// Set when a pay window is cancelled or reports a message; it stops the hand-off to the
        /// sales person window.
        /// </summary>
        bool cancelflag = false;
        public GradeChange(AddMemberShipLevelRequest addMemberShipLv, int sellNum)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            addMemberShipLevel = addMemberShipLv;
            LoadPayment();
            // -1 marks a level that cannot be sold, so only the no-sale panel is shown. Any other
            // value is a fee in cents: for example, 1999 shows 19.99.
            if (sellNum != -1)
            {
                this.canSellText.Visibility = Visibility.Visible;
                this.canSellGrid.Visibility = Visibility.Visible;

                this.cantSellText.Visibility = Visibility.Hidden;
                cantSellGrid.Visibility = Visibility.Hidden;
                // The fee is shown in whole units with its cents kept, and that figure is what
                // gets charged later.
                txtMoney.Text = (sellNum / 100m).ToString();
            }
            else
            {
                this.cantSellText.Visibility = Visibility.Visible;
                this.cantSellGrid.Visibility = Visibility.Visible;

                this.canSellText.Visibility = Visibility.Hidden;
                this.canSellGrid.Visibility = Visibility.Hidden;

            }
        }
        private void LoadPayment()
        {
            string error = "";
            string error_pos = "";
            // Keeps only pmtype 1, 3, 7 and 12, with ignored error outputs.
            var payMentList = Api.GetPaymentList(out error, out error_pos, true).Where(o => o.pmtype == 1 || o.pmtype == 3||o.pmtype==7||o.pmtype==12).ToList();
            // The commas around 3 make the match exact, so a channel list such as ",13," does not
            // match. A null usechannel keeps the method.
            payMentList = payMentList.Where(s => s.usechannel == null || s.usechannel.Contains(",3,")).ToList();
            //付款方式放在这里，支付类型按顺序返回
            foreach (var item in payMentList)
            {
                // Mobile methods are excluded here because they are reached through the mobile
                // button, and of the pmtype 7 methods only pmid 11 is kept.
                if (item.pmtype != 3)
                {
                    if (item.pmtype != 7 || item.pmid == 11)
                        paylist.Add(item);
                }
            }
            Pmids = payMentList.Where(d => d.pmtype == 3).Select(d => d.pmid).ToArray();
            if (Pmids.Length > 0)
            {
                txtPayment1.Text = Application.Current.TryFindResource("str_Mobilepayment").ToString();
                txtPayment1.Tag = "1";
                // Ceiling division by four, for example 9 methods give 9/4 + 1 = 3 pages.
                zongpage = paylist.Count % 4 == 0 ? paylist.Count / 4 : (paylist.Count / 4 + 1);
                for (int i = 0; i < paylist.Count; i++)
                {
                    // Only the first page is filled here; later pages are drawn by
                    // Qiehuan_MouseDown.
                    if (i < 4)
                    {
                        TextBlock tb = canSellGrid.FindName("txtPayment" + (i + 2).ToString()) as TextBlock;
                        tb.Text = paylist[i].pmname;
                        tb.Tag = paylist[i].pmid;
                    }
                }
            }
            else
            {
                // Without a mobile button all five slots are used, for example 9 methods give 9/5
                // + 1 = 2 pages.
                zongpage = paylist.Count % 5 == 0 ? paylist.Count / 5 : (paylist.Count / 5 + 1);
                for (int i = 0; i < paylist.Count; i++)
                {
                    if (i < 5)
                    {
                        TextBlock tb = canSellGrid.FindName("txtPayment" + (i + 1).ToString()) as TextBlock;
                        tb.Text = paylist[i].pmname;
                        tb.Tag = paylist[i].pmid;
                    }
                }
            }
        }
        private void WriteLog(string content)
        {
            // Any exception from the log call is swallowed.
            try
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Memberlevelchange").ToString(), content);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 切换按钮
        /// </summary>
        private void Qiehuan_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            int pagenum = 0;//每页显示的数量
            int indexnum = 0;
            if (Pmids.Length>0)
            {
                pagenum = 4;
                indexnum = 2;
            }
            else
            {
                pagenum = 5;
                indexnum = 1;
            }
            // Blanks every slot first. Tags are not reset, but a blank Text makes
            // TxtpayMent_MouseDown ignore a click on that slot.
            for (int i = 0; i < pagenum; i++)
            {
                TextBlock tb = canSellGrid.FindName("txtPayment" + (i + indexnum).ToString()) as TextBlock;
                tb.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f9f9f9"));
                tb.Text = "";
             }
            // Advances the page and wraps back to 1 after the last page. With an empty list,
            // zongpage is 0, so the page stays 1 and nothing is drawn.
            if (currentpage < zongpage)
            {
                currentpage++;
            }
            else
            {
                currentpage = 1;
            }

            // The number of entries on the final page. For example, 9 methods with 4 per page
            // leave 9 % 4 = 1, so page 3 shows only paylist[8]. An exact multiple gives a full
            // page.
            int lastpagenum = paylist.Count % pagenum == 0 ? pagenum : (paylist.Count % pagenum);
            if (currentpage == zongpage)

            {
                for (int i = 0; i < lastpagenum; i++)
                {
                    TextBlock tb = canSellGrid.FindName("txtPayment" + (i + indexnum).ToString()) as TextBlock;

                    tb.Text = paylist[(currentpage - 1) * pagenum + i].pmname;
                    tb.Tag = paylist[(currentpage - 1) * pagenum + i].pmid;
                }
            }
            else
            {
                // Guards the full-page loop when paylist is empty, so no index is read.
                if(paylist.Count>0)
                {
                    for (int i = 0; i < pagenum; i++)
                    {
                        TextBlock tb = canSellGrid.FindName("txtPayment" + (i + indexnum).ToString()) as TextBlock;

                        tb.Text = paylist[(currentpage - 1) * pagenum + i].pmname;
                        tb.Tag = paylist[(currentpage - 1) * pagenum + i].pmid;
                    }
                }
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void Close_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            this.Close();
        }
        /// <summary>
        /// 付款方式按钮
        /// </summary>
        private void TxtpayMent_MouseDown(object sender, RoutedEventArgs e)
        {

            if (e != null)
                e.Handled = true;
            Border border = sender as Border;
            TextBlock tb = border.Child as TextBlock;
            // Captured by the pay window handlers below and sent as serialno. It stays "" for
            // methods that open no pay window.
            string TradeNo = "";
            // Empty slots carry no method, so a click on them does nothing.
            if (tb.Text != "")
            {
                // Cleared before each attempt so that an earlier cancel does not block this one.
                cancelflag = false;
                // txtPayment1 is the mobile button when Pmids is not empty, which lets the pay
                // window pick among the Pmids methods.
                if (Pmids.Length > 0 && tb == txtPayment1)
                {

                    double totalPirce = 0;
                    if (double.TryParse(this.txtMoney.Text, out totalPirce))
                    {
                        PayWindow win = new PayWindow(new PayWindowSource
                        {
                            Money = totalPirce,
                            PmType = PaymentType.NoMoney,
                            CanEditMoney = false,
                            AlipayPrice = 0,
                            Billno = "000",
                            Pmids = Pmids,
                            MemberCard = addMemberShipLevel.memberno,
                            PayTypeInfo = (int)getfromWindowFlag.Member,
                           goods_tag = getfromWindowFlagClass.goods_tag
                        });
                        // A non-empty PayMsg counts as a failure even when the payment is not
                        // cancelled. The message is toasted and the hand-off is stopped.
                        win.PayWindowSuccessful += (seners, es) =>
                        {
                            if (es.PaySuccessfulResult.IsCancel)
                            {
                                cancelflag = true;
                                if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                                    }));
                                }
                            }
                            else
                            {

                                if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                                {
                                    cancelflag = true;
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                                    }));
                                }
                                else
                                {
                                    TradeNo = es.PaySuccessfulResult.TradeNo;
                                    var productType = es.PaySuccessfulResult.PaymentType;
                                    // The Tag becomes the chgpmid sent later. Transaction maps to
                                    // "1", and the listed types map to their enum number. Any
                                    // other type leaves the "1" that LoadPayment set.
                                    switch (productType)
                                    {
                                        case PaymentType.Transaction:
                                            tb.Tag = "1";
                                            break;

                                        case PaymentType.Alipay:
                                        case PaymentType.Customize:
                                        case PaymentType.POSAlipay:
                                        case PaymentType.POSWechart:
                                        case PaymentType.POSJungu:
                                        case PaymentType.POSCard:
                                            tb.Tag = ((int)productType).ToString();
                                            break;
                                    }
                                    TradeNo = es.PaySuccessfulResult.TradeNo;
                                }
                            }
                        };
                        win.Owner = this;
                        win.Background.Opacity = 0.1;
                        win.ShowInTaskbar = false;
                        win.ShowDialog();
                    }
                }
                else if (tb.Tag.ToString() == "11")
                {
                    double consumeMoney = 0;
                    if (double.TryParse(this.txtMoney.Text, out consumeMoney))
                    {
                        PayWindow win = new PayWindow(new PayWindowSource
                        {
                            Money = consumeMoney,
                            PmType = PaymentType.IntestinalPoint,
                            CanEditMoney = false,
                            AlipayPrice = 0,
                            Billno = "000",
                            PayTypeInfo = (int)getfromWindowFlag.Member,
                           goods_tag = getfromWindowFlagClass.goods_tag
                        });
                        win.PayWindowSuccessful += (seners, es) =>
                        {
                            if (es.PaySuccessfulResult.IsCancel)
                            {
                                cancelflag = true;
                                if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                                    }));
                                }
                            }
                            else
                            {

                                if (!string.IsNullOrEmpty(es.PaySuccessfulResult.PayMsg))
                                {
                                    cancelflag = true;
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Toast.makeText(GrdMain, es.PaySuccessfulResult.PayMsg).show();
                                    }));
                                }
                                else
                                {
                                    var productType = es.PaySuccessfulResult.PaymentType;
                                    TradeNo = es.PaySuccessfulResult.TradeNo;
                                }
                            }
                        };
                        win.Owner = this;
                        win.Background.Opacity = 0.1;
                        win.ShowInTaskbar = false;
                        win.ShowDialog();
                    }
                }
                // Methods that open no pay window, such as pmtype 1 or 12, reach this point
                // straight away with an empty trade number.
                if (!cancelflag)
                {
                    MemberQuery.addMemberShipLv.serialno = TradeNo;
                    // For the mobile button this is the payment type number set in the handler,
                    // not a pmid from the list.
                    MemberQuery.addMemberShipLv.chgpmid = int.Parse(tb.Tag.ToString());
                    MemberQuery.addMemberShipLv.passages = BasicsStaticInformationClass.getPassages(MemberQuery.addMemberShipLv.chgpmid, "");
                    type = 1;
                    MemberQuery.addMemberShipLv.chgtype = 1;
                    GradeChangeSalesPerson gradeChangePerson = new GradeChangeSalesPerson();
                    // The next window is owned by this window's owner. An owned window closes with
                    // its owner, so owning it here would close it together with this one.
                    gradeChangePerson.Owner = this.Owner;
                    gradeChangePerson.ShowInTaskbar = false;
                    gradeChangePerson.Background.Opacity = 0.7;
                    gradeChangePerson.OnSuccessed += delegate (bool IsSuccess, string code, string msg)
                    {
                        this.OnSuccessed(IsSuccess, code, msg);
                    };
                    // This window closes before the sales person window is shown modally. The
                    // result still arrives through the handler attached above.
                    this.Close();
                    gradeChangePerson.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 免费
        /// </summary>
        private void FreeImg_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            type = 2;
            // The free path records no pay method and, in AddMemberShipLevelChg, a zero amount.
            MemberQuery.addMemberShipLv.chgtype = 0;
            MemberQuery.addMemberShipLv.chgpmid = 0;
            // Without the Freeupgrade privilege, a manager must authorize. If authorization is
            // declined, nothing is sent and this window stays open.
            if (APICommons.ValidatePrivilege("Freeupgrade"))
            {
                AddMemberShipLevelChg(null);
            }
            else
            {
                AuthorizationRequestsClass OutModel;
                if (AuthorizationsAuthorizations((int)PublicForms.AuthorizationWindow.AuthorizationParameterType.Authorization, "", "", "Freeupgrade", out OutModel, 0))
                {
                    AddMemberShipLevelChg(OutModel);
                }
            }
        }
        private void AddMemberShipLevelChg(AuthorizationRequestsClass AuthorizationRequestsCls)
        {
            // Only the authorized path has an authorizer number, so the privileged path sends "".
            if (AuthorizationRequestsCls != null)
            {
                MemberQuery.addMemberShipLv.managerepno = AuthorizationRequestsCls.accreditNo;
            }
            else
            {
                MemberQuery.addMemberShipLv.managerepno = "";
            }
            string msg = "";
            string code = "";
            MemberQuery.addMemberShipLv.chgamount = 0;
            ApiModel Mod = new MemberService().GetAddMemberShipLevelChg(MemberQuery.addMemberShipLv, true);

            // A null reply leaves code as "", which is reported as a failure with an empty
            // message.
            if (Mod != null)
            {
                msg = Mod.msg;
                code = Mod.code;
            }
            if (code == "0")
            {
                this.OnSuccessed(true, code, msg);
            }
            else
            {
                this.OnSuccessed(false, code, msg);
            }
            this.Close();

        }
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, out AuthorizationRequestsClass OutModel, int accreditbillType = 0)
        {
            PublicForms.AuthorizationWindow win = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, accreditbillType, Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            win.Owner = this;
            win.ShowInTaskbar = false;
            win.Background.Opacity = 0.7;
            var iscompleted = win.ShowDialog();
            OutModel = win.AuthorizationRequestsCls;
            // The dialog result decides success. OutModel is read from the window whether or not
            // the authorization succeeded.
            return iscompleted.Value;

        }


    }
}
