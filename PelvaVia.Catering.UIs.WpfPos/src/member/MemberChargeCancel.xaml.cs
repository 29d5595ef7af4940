/*
 * Shows a member's recharge records in a full-screen window and lets the cashier revoke one of
 * them. The account constructor fills the member labels and adds one MemChargePannel per record,
 * wiring each panel's CancelClick to mcp_CancelClick. That handler builds a refund request, passes
 * a privilege check or an authorization dialog, stores the chosen record in chargeInfo and opens
 * MemChargeMsg modally. MemChargeMsg reports back through mcm_OnSuccessed, which on success prints
 * a cancellation receipt from chargeInfo, so chargeInfo must be assigned before that dialog is
 * shown.
 */
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.member
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// MemberChargeCancel.xaml 的交互逻辑
    /// </summary>
    public partial class MemberChargeCancel : Window
    {
        /// <summary>
        /// 取消充值成功
        /// <summary>
        private bool mcm_OnSuccessedBool;
        /// <summary>
        /// 是否返回会员储值页面
        /// <summary>
        private bool flag = false;
        /// <summary>
        /// 程序所包含的券
        /// <summary>
        JArray jas = new JArray();
        /// <summary>
        /// 卡号
        /// <summary>
        string card_no = "";
        /// <summary>
        /// 充值信息
        /// <summary>
        MemChargeReturns chargeInfo = null;

        MenuItem menuItemBack;
        MenuItem menuItemHelp;
        UserAccountInfo info = new UserAccountInfo();

        List<MemChargeReturns> listMemCharges = new List<MemChargeReturns>();
        /// <summary>
        /// Holds the most recently built panel; after LoadChargeList it refers to the last record's
        /// panel.
        /// </summary>
        MemChargePannel mcp=null;

        /// <summary>
        /// Set only by the account constructor; Img_back_MouseUp closes the window through this
        /// reference.
        /// </summary>
        MemberChargeCancel tempThis;
        /// <summary>
        /// Builds the window without member data or record panels; only the sizing and the printer
        /// handling after rendering are set up.
        /// </summary>
        public MemberChargeCancel()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            // The window covers the whole primary screen from the top-left corner, and resizing is
            // disabled just above.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            this.Top = 0;
            this.Left = 0;
            this.ContentRendered += (cro, cre) =>
            {
                // Printer handling runs on a thread-pool task so the freshly rendered window is
                // not held up while it works.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        public MemberChargeCancel(UserAccountInfo info, List<MemChargeReturns> listMemCharge)
        {
            tempThis = this;
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            this.Top = 0;
            this.Left = 0;
            windowTitleControl1.logo1.Visibility = System.Windows.Visibility.Visible;
            // Labels are filled before the info field is replaced, but both use the same object,
            // so later code sees the same member data.
            LoadMemberInfo(info);
            this.info = info;
            LoadChargeList(listMemCharge);

            //窗口渲染结束后
            this.ContentRendered += (cro, cre) =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                //连接打印机
                Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        /// <summary>
        /// 加载会员信息
        /// <summary>
        /// <param name="user">用户账户对象infoModel<param>
        private void LoadMemberInfo(UserAccountInfo user)
        {
            //展示会员信息
            sp_meminfo.Visibility = Visibility.Visible;
            // user.type must not be null here, since Equals is called on it; the three listed
            // types show cno and every other type shows acno.
            if (user.type.Equals("wx") || user.type.Equals("dp") || user.type.Equals("kb"))
            {
                lbl_memno.Content = Application.Current.TryFindResource("str_Cardnumber").ToString() + user.cno;
            }
            else
            {
                lbl_memno.Content = Application.Current.TryFindResource("str_Cardnumber").ToString() + user.acno;
            }

            // The card number is recovered by stripping the localized prefix from the label text;
            // with prefix "Card:" and acno 8001 the label reads "Card:8001" and card_no becomes
            // "8001".
            card_no = lbl_memno.Content.ToString().Replace(Application.Current.TryFindResource("str_Cardnumber").ToString(), "");
            lbl_grade.Content = Application.Current.TryFindResource("str_Level").ToString() + user.grade_name;
            lbl_name.Content = Application.Current.TryFindResource("str_Fullname").ToString() + user.name;
            lbl_phone.Content = Application.Current.TryFindResource("str_Phone").ToString() + user.phone;
            lbl_birthday.Content = Application.Current.TryFindResource("str_Birthday").ToString() + user.birthday;
            string gender = "";
            // Gender codes "1" and "2" map to localized words; any other value, including null,
            // leaves the gender text empty.
            switch (user.gender)
            {
                case "1":
                    gender = Application.Current.TryFindResource("str_Male").ToString();
                    break;
                case "2":
                    gender = Application.Current.TryFindResource("str_Female").ToString();
                    break;
                default:
                    gender = "";
                    break;
            }
            lbl_gender.Content = Application.Current.TryFindResource("str_Gender").ToString() + gender;
        }
        private void LoadChargeList(List<MemChargeReturns> charges)
        {
            try
            {
                // Existing panels are removed first, so calling this again rebuilds the list
                // instead of appending to it.
                sp_chargeList.Children.Clear();
                sp_chargeList.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                sp_chargeList.Margin = new Thickness(0, 25, 0, 0);
                int count = charges.Count;
                for (int i = 0; i < count; i++) 
                {
                    // Row numbers are 1-based and padded to two digits: index 0 gives "01", index
                    // 11 gives "12", and index 99 gives "100".
                    string rowNumber = (i + 1).ToString().PadLeft(2, '0');
                    mcp = new MemChargePannel(rowNumber, charges[i]);
                    mcp.CancelClick += mcp_CancelClick;
                    // Only rows followed by another row get the bottom divider, so the last panel
                    // has no line under it.
                    if (i + 1 < count)
                    {
                        mcp.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DDDDDD"));
                        mcp.BorderThickness = new Thickness(0, 0, 0, 1);
                    }
                    sp_chargeList.Children.Add(mcp);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building panels, including a null list, shows a toast and
                // writes the exception details to the log.
                Toast.makeText(sp_show, Application.Current.TryFindResource("str_Norevocablerechargerecord").ToString()).show();
                WriteLog(Application.Current.TryFindResource("str_Anabnormaloccurredwhileloadingtherechargerecord").ToString() + ex.Source + "/" + ex.Message + ex.StackTrace);
        }
        }
        void mcp_CancelClick(object sender, string info, EventArgs e)
        {
            try
            {
                ChargeCommitOrCancleRequest request = new ChargeCommitOrCancleRequest();
                request.memberno = card_no;
                request.type = 2;//类型：0充值，1提交储值卡充值，2退款
                // Shift must parse as an integer; if it does not, the exception is swallowed by
                // the empty catch below and no dialog opens.
                request.payshift = int.Parse(Public.Shift);
                request.payuserid = Public.LoginNo;
                request.computerip = Public.LocalIpV4HostIP;
                // Users with the revocation privilege go straight to the confirmation dialog;
                // others must pass Authorize first, and if that returns false nothing happens.
                if (APICommons.ValidatePrivilege("MemberRechargeRevocation"))
                {
                    chargeInfo = new MemChargeReturns();
                    MemChargePannel revoke = sender as MemChargePannel;
                    // chargeInfo must point at the chosen record before the dialog opens, because
                    // the success callback prints the receipt from it.
                    chargeInfo = revoke.mcr;
                    // In this branch serialno takes biz_id, while the authorized branch below
                    // sends businessno as serialno.
                    request.serialno = revoke.biz_id;
                    request.businessno = revoke.businessno;
                    request.biz_id = revoke.biz_id;
                    // When yzorwsh is 3 the cashier id is the login number; in every other case
                    // the literal "-1" is sent.
                    if (Public.yzorwsh == 3)
                    {
                        request.cashier_id = Public.LoginNo;
                    }
                    else
                    {
                        request.cashier_id = "-1";
                    }                    
                    request.isstorecard = Public.OpenSshStoreCard;
                    // The fee is divided by 100 to get currency units, so a fee of 5000 is passed
                    // as 50.
                    MemChargeMsg mcm = new MemChargeMsg(info, revoke.mcr.fee / 100.000, revoke.biz_id, revoke.businessno, revoke.payType, request);
                    mcm.OnSuccessed += mcm_OnSuccessed;
                    mcm.Owner = this;
                    mcm.ShowInTaskbar = false;
                    mcm.Background.Opacity = 0.7;
                    // ShowDialog blocks until MemChargeMsg closes; mcm_OnSuccessed runs during
                    // that time and sets the flag checked next.
                    mcm.ShowDialog();
                    // The flag keeps the value from the most recent callback, so this window
                    // closes once any revocation in this window has succeeded.
                    if (mcm_OnSuccessedBool)
                    { Close(); }
                }
                else if (Authorize())//授权取消会员充值权限
                {
                    chargeInfo = new MemChargeReturns();
                    MemChargePannel revoke = sender as MemChargePannel;
                    chargeInfo = revoke.mcr;
                    request.serialno = revoke.businessno;//服务器要serialno就是business_id而不是主键
                    request.businessno = revoke.businessno;
                    if (Public.yzorwsh == 3)
                    {
                        request.cashier_id = Public.LoginNo;
                    }
                    else
                    {
                        request.cashier_id = "-1";
                    }
                    request.biz_id = revoke.biz_id;
                    request.isstorecard = Public.OpenSshStoreCard;
                    MemChargeMsg mcm = new MemChargeMsg(info, revoke.mcr.fee / 100.000, revoke.biz_id, revoke.businessno, revoke.payType, request); //传businessno是为了打印取消充值小票不需要充值单号 因为充值和撤销取消充值都是businessno
                    mcm.OnSuccessed += mcm_OnSuccessed;
                    mcm.Owner = this;
                    mcm.ShowInTaskbar = false;
                    mcm.Background.Opacity = 0.7;
                    // After an authorized revocation the window stays open, whatever the callback
                    // reported.
                    mcm.ShowDialog();
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 授权操作
        /// <summary>
        private bool Authorize()
        {
            //授权操作
            PublicForms.AuthorizationWindow anth = new PublicForms.AuthorizationWindow(1, "", "", "MemberRechargeRevocation", 0,Application.Current.TryFindResource("str_Authorizedoperation").ToString());
            anth.Owner = this;
            anth.ShowInTaskbar = false;
            anth.Background.Opacity = 0.7;
            // Returns true only when the authorization window closes with an accepted result.
            return anth.ShowDialog().Value;
        }

        //取消成功回调
        private void mcm_OnSuccessed(bool success, string bizid, string businessno, string msg)
        {
            // Saved so mcm_OnSuccessed's caller can decide after ShowDialog returns whether to
            // close this window.
            mcm_OnSuccessedBool = success;
            if (success)
            {
                // Arguments are passed as (businessno, bizid), matching PrintCityPayment's
                // parameter order.
                PrintCityPayment(businessno, bizid);
                WriteLog("tempThis:" + (tempThis == null ? "null" : tempThis.Name));
            }
            else 
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    // A failure with an empty message shows no toast.
                    Toast.makeText(GrdMain, msg).show();
                }
            }
        }

        private void Img_back_MouseUp(object sender, RoutedEventArgs e)
        {
            // A null event argument is allowed, so the handler can also be called directly with
            // null.
            if (e != null)
            {
                e.Handled = true;
            }
            tempThis.Close();
        }
        private void WriteLog(string content)
        {
            // Every entry is logged under the localized member stored-value revocation category.
            Api.WriteLog(Application.Current.TryFindResource("str_Memberstoredvaluerevocation").ToString(), content);
        }
        private void PrintCityPayment(string businessno, string biz_id)
        {
            try
            {
                MemberRechargeClass memberRecharge = new MemberRechargeClass();
                // Amounts come in cents and are rounded to two decimals: a fee of 12345 prints as
                // 123.45, and it is used for both amount and sourceamount.
                memberRecharge.amount = Math.Round(chargeInfo.fee / 100.000, 2);
                memberRecharge.sourceamount = Math.Round(chargeInfo.fee / 100.000, 2);
                memberRecharge.ratio = 1;//充值比例
                if (info.type == "wx" || info.type == "dp" || info.type == "kb")
                {
                    memberRecharge.memberno = info.cno;
                }
                else
                {
                    memberRecharge.memberno = info.acno;
                }
                memberRecharge.membername = info.name;
                memberRecharge.membertype = info.grade_name;
                // The receipt's transaction number takes biz_id and its recharge number takes
                // businessno.
                memberRecharge.businessno = biz_id; //交易编号
                memberRecharge.serialno = businessno; //充值单号
                memberRecharge.payamount = Math.Round(chargeInfo.totalFee / 100.00, 2);//实付金额
                memberRecharge.payuserid = Public.LoginNo;
                memberRecharge.payshift = int.Parse(Public.Shift);
                memberRecharge.chargeremark = chargeInfo.remark;//备注
                memberRecharge.freecoin = 0;
                memberRecharge.computerip = Public.LocalIpV4HostIP;
                memberRecharge.freemoney = Math.Round(chargeInfo.awardFee / 100.000, 2);//赠送储值
                // This balance is a default; it is replaced below by the store lookup or by the
                // same value again in the fallback.
                memberRecharge.storeop = Math.Round(info.balance / 100.00, 2);
                if (chargeInfo.awardCoupon != null && chargeInfo.awardCoupon.Count > 0)
                {
                    foreach (var item in chargeInfo.awardCoupon)
                    {
                        //赠送现金券
                        memberRecharge.freecash += item.cName + " " + item.number + Application.Current.TryFindResource("str_Piece").ToString();
                    }
                }
                string msg = "";
                string code = "";
                // Current balances are fetched again for the receipt; if the lookup returns null,
                // the balance and credit already loaded in info are used.
                UserStore us = MemberCommon.UserStore(card_no, out msg, out code, Public.OpenSshStoreCard);
                if (us != null)
                {
                    memberRecharge.cashop = us.cashop;//现金券
                    memberRecharge.coinop = us.coinop;//积分
                    memberRecharge.storeop = us.storeop;//储值
                }
                else
                {
                    memberRecharge.coinop = info.credit;
                    memberRecharge.storeop = Math.Round(info.balance / 100.00, 2);
                }
                memberRecharge.isstorecard = Public.OpenSshStoreCard;
                ApiModel printResult = new PrintService().GetPrintCityPaymentCancel(memberRecharge, true);
                if (printResult != null)
                {
                    msg = printResult.msg;
                    code = printResult.code;
                }
                // The box shows the print result message, or the message left by the UserStore
                // lookup if printing returned null.
                MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg);
                msgbox.Owner = this;
                msgbox.ShowInTaskbar = false;
                msgbox.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure while building or printing the receipt is only logged; no message
                // box is shown.
                WriteLog(Application.Current.TryFindResource("str_Printabnoralordercanceled").ToString() + ex.Message + ex.StackTrace);
            }
        }
        
    }
}
