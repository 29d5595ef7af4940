/*
 * Lets the cashier pay part of a bill from a stored-value member card's balance. When it loads, it
 * shows the card, the member, a birthday countdown and the usable and total balances. Calc then
 * sets the owed amount and pre-fills the input. Next, a check for conflicts with the bill's
 * marketing activities runs, and it may prompt, clear the discount, pre-void and recalculate the
 * bill. If that check fails, the cancel path runs at once. OK validates the amount, builds the
 * deal-preview request and payment result, closes the host window and raises the success callback;
 * Cancel cancels the card payments and reports IsCancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// 储值会员卡
    /// </summary>
    public partial class MemberStoreCardControl : UserControl, IPluginHost
    {
        /// <summary>
        /// 储值会员卡
        /// </summary>
        /// <param name="source"></param>
        /// <param name="onPaySuccessful"></param>
        /// <param name="memberCardNumber"></param>
        /// <param name="userAccount"></param>
        /// <param name="wshShopId"></param>
        /// <param name="activity"></param>
        public MemberStoreCardControl(PayWindowSource source, EventHandler<PaySuccessfulEventArgs> onPaySuccessful, string memberCardNumber, UserAccountInfo userAccount, string wshShopId, ActivityInfo activity, EventHandler<DiscountChangedEventArgs> onDiscountChanged)
        {
            this.source = source;
            // The "as" cast gives null when Params is another type; every later use of mcsp then
            // throws inside a try block and is only logged.
            this.mcsp = this.source.Params as MemberCardPaySourceParms;
            this.onPaySuccessful = onPaySuccessful;
            this.memberCardNumber = memberCardNumber;
            this.userAccount = userAccount;
            this.wshShopId = wshShopId;
            this.activity = activity;
            this.onDiscountChanged = onDiscountChanged;
            InitializeComponent();
            // The loading work waits for Loaded because the prompt and cancel paths walk Parent up
            // to a Grid and then a Window, which exists only once the control is hosted.
            this.Loaded += new RoutedEventHandler(MemberStoreCard_Loaded);
            this.btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            // TouchEventArgs derives from RoutedEventArgs, so the same click handlers serve touch
            // input.
            this.btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            this.btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            this.btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
        }

        /// <summary>
        /// Holds the table model returned by the latest Calc, and that model is passed on through
        /// onDiscountChanged after a conflict is resolved.
        /// </summary>
        getMenuByTableModel samModel;//营销活动

        #region 时间加载完成
        /// <summary>
        /// 1.时间加载完成
        /// </summary>
        void MemberStoreCard_Loaded(object sender, RoutedEventArgs e)
        {
            // Any failure in loading is logged below and leaves the control open with whatever was
            // already filled in.
            try
            {
                //界面显示卡信息
                this.cardnumber.Content = userAccount.cno;
                //会员名称

                this.cardinfo.Content = string.Format(Application.Current.TryFindResource("str_Member01").ToString(), userAccount.name, userAccount.grade_name);
                //生日
                try
                {
                    // The birthday must split on '-' into three parts; any parse error is
                    // swallowed by the inner catch so the balances still load.
                    if (!string.IsNullOrEmpty(userAccount.birthday))
                    {
                        //根据日期判断是否是生日
                        string[] dois = userAccount.birthday.Split('-');
                        if (dois.Length == 3)
                        {
                            // y1 and y2 keep the stored month and day for display, before a Feb 29
                            // birthday is swapped for Mar 1.
                            String y1 = dois[1], y2 = dois[2];
                            // Formatting and re-parsing today drops the time of day, so the later
                            // differences come out in whole days.
                            var dateTi = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                            //处理2月29号问题
                            if (int.Parse(dois[1]) == 2 && int.Parse(dois[2]) == 29)
                            {
                                // Gregorian leap-year test: a year divisible by 100 but not by 400
                                // is not a leap year, so a Feb 29 birthday is counted as Mar 1
                                // that year.
                                if ((dateTi.Year % 4 != 0) || (dateTi.Year % 100 == 0 && dateTi.Year % 400 != 0))
                                {
                                    //不是闰年将2月29转化为3月1日   
                                    dois[1] = "3";
                                    dois[2] = "1";
                                }
                            }
                            // cha is the number of days from today to this year's birthday; a
                            // birthday ten days ahead gives 10, so the countdown text is shown in
                            // grey.
                            var cha = (int)(DateTime.Parse(dateTi.Year + "-" + dois[1] + "-" + dois[2]) - dateTi).TotalDays;
                            if (cha > 0)
                            {
                                huangguan.Visibility = Visibility.Collapsed;
                                cardinfo.Content += string.Format(Application.Current.FindResource("m_202203181524").ToString(), y1, y2, cha);
                                cardinfo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#b8b8b8"));
                            }
                            else if (cha < 0)
                            {
                                // A birthday that has already passed this year is counted again
                                // against next year's date, so the countdown is always positive.
                                cha = (int)(DateTime.Parse((dateTi.Year + 1) + "-" + dois[1] + "-" + dois[2]) - dateTi).TotalDays;
                                huangguan.Visibility = Visibility.Collapsed;
                                cardinfo.Content += string.Format(Application.Current.FindResource("m_202203181524").ToString(), y1, y2, cha);
                                cardinfo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#b8b8b8"));
                            }
                            else if (cha == 0)
                            {
                                // When cha is 0 the birthday is today: the crown is shown, the
                                // label shifts right to make room and the text turns gold.
                                huangguan.Visibility = Visibility.Visible;
                                cardinfo.Margin = new Thickness(10, 0, 0, 0);
                                cardinfo.Content += string.Format(Application.Current.FindResource("m_202203181525").ToString());
                                cardinfo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0b30c"));
                            }
                        }
                    }
                }
                catch
                {
                }



                //卡面额
                double m1Pay = 0;
                //最大允许使用金额
                if (userAccount.max_shop_use_saving.HasValue)
                {
                    // max_shop_use_saving is in cents and caps what this shop may take; for
                    // example, 12345 becomes 123.45, rounded half away from zero.
                    m1Pay = Math.Round(Convert.ToDouble(userAccount.max_shop_use_saving) / 100, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Without a shop cap, the whole balance (in cents) is the usable amount.
                    m1Pay = Math.Round(userAccount.balance / 100.0, 2, MidpointRounding.AwayFromZero);
                }
                m1.Content = m1Pay;
                // m2 always shows the full balance, while m1 may show the lower shop cap.
                m2.Content = string.Format(Application.Current.FindResource("str_Balance0").ToString(), Math.Round(userAccount.balance / 100.0, 2, MidpointRounding.AwayFromZero));
                //界面初始化

                samModel = Calc();//计算金额
                // A failed conflict check, an offline API or a declined prompt cancels the panel
                // straight away; passing null args is allowed because the handler checks e for
                // null.
                if (!MemberCardPayCheckMutualpmidWindowOpenVoid(PublicClass.Pmid27))
                {
                    BtnCancel_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("储值会员卡", "加载数据错误(MemberStoreCard_Loaded)：" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        #endregion

        /// <summary>
        /// 弹出营销活动提示信息
        /// </summary>
        /// <param name="pmidTmp"></param>
        /// <returns></returns>
        private bool MemberCardPayCheckMutualpmidWindowOpenVoid(int pmidTmp)
        {
            try
            {
                // With the API offline, this returns false and the caller cancels the payment.
                if (!Global.CheckApiIsOnLine())
                {
                    return false;
                }
                // Only the first payment entry with this pmid is used for the checks below.
                List<payment> listpaytemp = BasicsStaticInformationClass.PaymentListsForSettleAccounts.Where(t => t.pmid == pmidTmp).ToList();
                //弹窗提醒储值卡的使用规则
                if (listpaytemp != null && listpaytemp.Count > 0)
                {
                    double xjlp = 0;
                    string programid = "";
                    string dishesplan = "";
                    // Returns a tip when bill dishes conflict with the payment; xjlp is the
                    // discount amount affected and programid is the program to apply after a
                    // pre-void.
                    string ck_tip = Api.CheckDishesMutual(listpaytemp[0], mcsp.BillInfo.benefitList, out xjlp, out programid, out dishesplan, out string ksec_Tip);//检查菜品与指定营销活动的互斥
                    // isck is true when the bill's current activity conflicts with this payment
                    // method.
                    bool isck = Api.CheckMutualpmid(listpaytemp[0], activity.mutualpmid);
                    // For the KC table number, dish conflicts are ignored, so only an activity
                    // conflict can trigger the prompt.
                    if (mcsp.TableNo == FastFoodClass.KCtableNo)
                    {
                        ck_tip = null;
                        xjlp = 0;
                        programid = "";
                    }
                    // Either conflict opens the prompt; both operands are plain values already
                    // computed, so the non-short-circuit operator changes nothing.
                    if (!string.IsNullOrEmpty(ck_tip) | isck)
                    {
                        // owePrice is the discount the member gives up; for example, a dish
                        // conflict of 5 plus an activity discount of 8 shows 13.
                        double owePrice = 0;
                        if (!string.IsNullOrEmpty(ck_tip))
                        {
                            owePrice += xjlp;
                        }
                        if (isck)
                        {
                            owePrice += mcsp.BillInfo.discountamount;
                        }
                        // The dialog gets the activity name only when the activity conflicts, plus
                        // the bill total formatted to two decimals; confirming returns true.
                        if (OpenMemberCardPayCheckMutualpmidWindow(isck ? mcsp.BillInfo.discountname : "", listpaytemp[0].pmname, owePrice, mcsp.BillInfo.totalconsume.ToString("f2"), 0, ck_tip))//弹出积分支付提示
                        {
                            // The previous discount and activity values are saved so they can be
                            // restored if the pre-void fails.
                            var oldDiscountid = mcsp.BillInfo.discountid;
                            var oldDstype = mcsp.BillInfo.dstype;
                            var oldDiscountreason = mcsp.BillInfo.discountreason;
                            var oldProgramid = mcsp.BillInfo.programid;
                            var oldActivityId = activity.activityId;
                            if (isck)
                            {
                                // Clears the bill's discount and marks the activity as none with
                                // -1.
                                mcsp.BillInfo.discountid = -1;
                                mcsp.BillInfo.dstype = 0;
                                mcsp.BillInfo.discountreason = "";
                                activity.activityId = -1;
                            }
                            if (mcsp.TableNo != FastFoodClass.KCtableNo)
                            {
                                mcsp.BillInfo.programid = programid;
                                // savetype is forced to 0 only for the pre-void call and is
                                // restored whatever the result.
                                int savetype_bak = mcsp.BillInfo.savetype;
                                mcsp.BillInfo.savetype = 0;
                                bool preVoidOk = Api.billPreVoid(mcsp.BillInfo);//因为互斥导致整单清空,重新选择市场活动重算金额
                                mcsp.BillInfo.savetype = savetype_bak;
                                // A failed pre-void puts back the saved discount, program and
                                // activity and returns false, so the caller cancels.
                                if (!preVoidOk)
                                {
                                    mcsp.BillInfo.discountid = oldDiscountid;
                                    mcsp.BillInfo.dstype = oldDstype;
                                    mcsp.BillInfo.discountreason = oldDiscountreason;
                                    mcsp.BillInfo.programid = oldProgramid;
                                    activity.activityId = oldActivityId;
                                    return false;
                                }
                            }

                            // Calc runs again so the owed amount and pre-filled value reflect the
                            // bill after its discount was removed.
                            samModel = Calc();
                            //更新优惠信息
                            if (this.onDiscountChanged != null && samModel != null)
                            {
                                // Listeners get the new table model and the changed activity; this
                                // is skipped when Calc failed and returned null.
                                onDiscountChanged(null, new DiscountChangedEventArgs(new List<getMenuByTableModel> { samModel }, new List<ActivityInfo> { activity }, false));
                            }
                        }
                        else
                        {
                            //单击取消则弹出储值卡的使用规则
                            return false;
                        }
                    }
                }


                //[新]主扫的互斥特殊处理逻辑
                IPlugger pluginDealMutual = PelvaVia.Catering.Commons.Public.GetPluginByName("MemberDealMutualControl");
                // The plugin is optional; without it, only the checks above decide the result.
                if (pluginDealMutual != null)
                {
                    pluginDealMutual.Register(this);
                    // The plugin's settings are loaded into getDealMutualTmp only once per control
                    // instance and reused on later checks.
                    if (this.getDealMutualTmp == null)
                    {
                        getDealMutualTmp = new setDealMutual();
                        getDealMutualTmp.pmids = new List<int>();
                        pluginDealMutual.Register(getDealMutualTmp);
                        pluginDealMutual.Execute("getDealMutualinfo");
                    }
                    bool isUseCoupon = false;
                    bool isUseCredit = false;
                    // isUseBalance starts true and is only ever set to true, so balance use is
                    // always reported to the plugin.
                    bool isUseBalance = true;
                    // Scans the member payments already on the bill, in both the settle-accounts
                    // and fast-food panel kinds, to see whether credit or coupons were used.
                    foreach (var myChild in this.mcsp.PaymethodWrapChildren)
                    {
                        if (myChild is MemberCardPayResultPanel)
                        {
                            MemberCardPayResultPanel mcprp = myChild as MemberCardPayResultPanel;
                            if (!isUseCredit && mcprp.PaySuccessfulResultInfo.CashForCredit > 0)
                            {
                                isUseCredit = true;
                            }
                            if (!isUseBalance && mcprp.PaySuccessfulResultInfo.CashForBalance > 0)
                            {
                                isUseBalance = true;
                            }
                            if (!isUseCoupon && (mcprp.PaySuccessfulResultInfo.CashForCoupons > 0 || mcprp.PaySuccessfulResultInfo.CashForDishesCoupons > 0 || (mcprp.PaySuccessfulResultInfo.UseCouponList != null && mcprp.PaySuccessfulResultInfo.UseCouponList.Count > 0)))
                            {
                                isUseCoupon = true;
                            }
                        }
                        else if (myChild is PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel)
                        {
                            PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel mcprp = myChild as PelvaVia.Catering.FastFood.FastFoodControl.MemberCardPayResultPanel;
                            if (!isUseCredit && mcprp.PaySuccessfulResultInfo.CashForCredit > 0)
                            {
                                isUseCredit = true;
                            }
                            if (!isUseBalance && mcprp.PaySuccessfulResultInfo.CashForBalance > 0)
                            {
                                isUseBalance = true;
                            }
                            if (!isUseCoupon)
                            {
                                if (mcprp.PaySuccessfulResultInfo.CashForCoupons > 0 || mcprp.PaySuccessfulResultInfo.CashForDishesCoupons > 0 || (mcprp.PaySuccessfulResultInfo.UseCouponList != null && mcprp.PaySuccessfulResultInfo.UseCouponList.Count > 0))
                                {
                                    isUseCoupon = true;
                                }
                            }
                        }
                    }
                    // The plugin writes its verdict into getDealMutualTmp.passBool, which is read
                    // right after checkDealMutual runs.
                    pluginDealMutual.Register(this.getDealMutualTmp, pmidTmp, isUseCredit, isUseBalance, isUseCoupon);
                    pluginDealMutual.Execute("checkDealMutual");
                    if (!getDealMutualTmp.passBool)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Api.WriteLog("会员储值卡", "MemberCardPayCheckMutualpmidWindowOpenVoid出错" + ex.Message + ex.Source + ex.StackTrace);
                // An error during the check is logged and returns false, as when the API is
                // offline, so the panel cancels instead of paying.
                return false;
            }
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        getMenuByTableModel Calc()
        {
            // Any failure returns null after logging, leaving shangqian and the input as they
            // were.
            try
            {
                getMenuByTableModel myTable = null;
                // Tables other than KC reload the table's bill from the server with member fields
                // blank, and the first model returned is used.
                if (mcsp.TableNo != FastFoodClass.KCtableNo)
                {
                    AlreadyOrderRequestClass ar = new AlreadyOrderRequestClass();
                    ar.membergrade = "";
                    ar.memberno = "";
                    ar.type = 1;
                    ar.tableno = mcsp.TableNo;
                    ar.dsid = 0;
                    ar.dstype = 0;
                    ar.couponsused = mcsp.BillInfo.couponsused;
                    ar.memberpricetype = 0;
                    ar.expandid = "history";
                    // For the KC table, myTable stays null and the owed amount falls back to
                    // source.Money below.
                    myTable = Api.GetMenuByTable(ar, out string responseBody, out string resquestBody, true)[0];
                }


                //最大抵扣金额
                double m1Pay = 0;
                if (userAccount.max_shop_use_saving.HasValue)
                {
                    m1Pay = Math.Round(Convert.ToDouble(userAccount.max_shop_use_saving) / 100, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    m1Pay = Math.Round(userAccount.balance / 100.0, 2, MidpointRounding.AwayFromZero);
                }
                //设置上墙
                shangqian = myTable != null ? myTable.owedamount : source.Money;

                // Pre-fills the smaller of the owed amount and the usable amount, with a negative
                // owed amount shown as 0.00; owed 80 and usable 50 gives 50.00, owed 30 gives
                // 30.00.
                if (shangqian < m1Pay)
                {
                    txtMoney.Text = shangqian > 0 ? shangqian.ToString("f2") : "0.00";
                }
                else
                {
                    txtMoney.Text = m1Pay.ToString("f2");
                }
                // Puts the caret at the end and focuses the box so keypad digits are appended.
                txtMoney.Select(txtMoney.Text.Length, 0);
                txtMoney.Focus();
                return myTable;
            }
            catch (Exception ex)
            {
                Api.WriteLog("会员储值卡", "Calc错误：" + ex.Message + ex.Source + ex.StackTrace);
                return null;
            }
        }



        /// <summary>
        /// 弹出营销活动提示信息
        /// </summary>
        /// <param name="MarketingName"></param>
        /// <param name="MarketingAmount"></param>
        /// <param name="ContentType"></param>
        /// <param name="owePrice"></param>
        /// <returns></returns>
        bool OpenMemberCardPayCheckMutualpmidWindow(string MarketingName, string payMentName, double MarketingAmount, string owePrice, int ContentType = 0, string dishesPlan = "")
        {
            try
            {

                MemberCardPayCheckMutualpmidWindow mw = new MemberCardPayCheckMutualpmidWindow(MarketingName, payMentName, MarketingAmount, owePrice, ContentType, dishesPlan);
                // The owner is the Window that holds the Grid this control sits in; any other
                // layout throws, and the catch returns false as if the user declined.
                mw.Owner = ((Parent as Grid).Parent as Window);
                mw.ShowInTaskbar = false;
                // ShowDialog returns a nullable bool; only an explicit true counts as
                // confirmation.
                if (mw.ShowDialog().Value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog("储值会员卡", "OpenMemberCardPayCheckMutualpmidWindow出错" + ex.Message + ex.Source + ex.StackTrace);
                return false;
            }
        }
        #region 数字键盘

        /// <summary>
        /// 数字键盘按钮被按下事件[回调方式]
        /// </summary>
        void NumericKeyboard_NumClick(object sender, CalculatorArgs e)
        {
            int i;
            var str = e.Num;
            // An empty key value does nothing, whatever the key type.
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    i = this.txtMoney.SelectionStart;
                    // The key text replaces the current selection at the caret; "12.5" with the
                    // caret at 2 and key "3" becomes "123.5", with the caret moved to 3.
                    this.txtMoney.Text = this.txtMoney.Text.Substring(0, i) + str + this.txtMoney.Text.Substring(i + this.txtMoney.SelectedText.Length);
                    i++;
                    this.txtMoney.Focus();
                    this.txtMoney.Select(i, 0);
                    break;
                case CalculatorKeyType.Delete:
                    i = this.txtMoney.SelectionStart;
                    // With a selection, the selection is removed; without one, the character
                    // before the caret is removed, so "123" with the caret at 2 becomes "13" with
                    // the caret at 1.
                    var j = this.txtMoney.SelectedText.Length > 0 ? i : i - 1;
                    // At the start of the text with nothing selected, Delete does nothing.
                    if (i != 0 || this.txtMoney.SelectedText.Length > 0)
                    {

                        this.txtMoney.Text = this.txtMoney.Text.Substring(0, j) + this.txtMoney.Text.Substring(i + this.txtMoney.SelectedText.Length);
                        this.txtMoney.Focus();
                        this.txtMoney.Select(j, 0);
                    }
                    break;
                // DeleteAll, Letter and OK keys leave the amount unchanged.
                case CalculatorKeyType.DeleteAll:
                    break;
                case CalculatorKeyType.Letter:
                    break;
                case CalculatorKeyType.OK:
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 取消
        /// <summary>
        /// 取消
        /// </summary>
        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                List<int> plist = new List<int>();
                // Only the settle-accounts MemberCardPayResultPanel kind adds its member payment
                // ids to the list that is cancelled.
                foreach (var child in mcsp.PaymethodWrapChildren)
                {
                    if (child is MemberCardPayResultPanel)
                    {
                        MemberCardPayResultPanel item = child as MemberCardPayResultPanel;
                        if (item != null)
                        {
                            plist.AddRange(item.PaySuccessfulResultInfo.memberPmidList);
                        }
                    }
                }
                // Cancels payment id 27 together with the collected member payment ids on the
                // bill, passing the member type id.
                new OperateService().CancelPaymentList(mcsp.BillInfo.billid, new List<int> { 27 }, plist, mcsp.BillInfo.membertypeid.ToString(), true);
                ((Parent as Grid).Parent as Window).Close();
                // The host is told of the cancel after the window closes, carrying the current
                // activity id, which is -1 if a conflict cleared it.
                onPaySuccessful(source, new PaySuccessfulEventArgs(new PaySuccessfulResultInfo
                {
                    BuluFlag = activity.activityId,
                    CardNumber = memberCardNumber,
                    IsCancel = true
                }));
            }
            catch (Exception ex)
            {
                Api.WriteLog("储值会员卡", "取消错误(BtnCancel_Click)：" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        #endregion
        #region 确定
        /// <summary>
        /// 确定
        /// </summary>
        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null)
                    e.Handled = true;
                double m1Value = 0;
                // Text that fails to parse leaves 0, which is then rejected as a non-positive
                // amount.
                double.TryParse(txtMoney.Text.Trim(), out m1Value);
                if (m1Value <= 0)
                {
                    new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Thepaymentamountmustbegreaterthan0").ToString(), 2).ShowDialog();
                    return;
                }
                // shangqian from Calc is the upper bound, so the payment can never exceed the owed
                // amount.
                if (m1Value > 0 && m1Value > shangqian)
                {
                    new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_Thepaymentamountcannotbegreaterthantheoutstandingamount").ToString(), 2).ShowDialog();
                    return;
                }

                #region 上传给服务端的参数
                List<ProductsInfo> products = new List<ProductsInfo>();
                if (mcsp.BillInfo.list != null && mcsp.BillInfo.list.Count > 0)
                {
                    for (int i = 0; i < mcsp.BillInfo.list.Count; i++)
                    {
                        var item = mcsp.BillInfo.list[i];
                        // Only items whose packagezfflag is 0 or less, or whose ismealmark is 2,
                        // are sent as products.
                        if (item.packagezfflag <= 0 || item.ismealmark == 2)
                        {
                            var model = new ProductsInfo();
                            model.id = item.dishesid.ToString();
                            model.name = item.dishesname;
                            model.no = item.dishesno;
                            model.is_activity = 2;
                            model.num = item.count.ToString("f2");
                            // Tags split the remark on a full-width semicolon, a slash or an ASCII
                            // semicolon; a null remark throws and the OK click is only logged.
                            model.tags = item.remark.Split('；', '/', ';');
                            // Unit price in cents, rounded.
                            model.price = Convert.ToInt32(item.pricea * 100);
                            products.Add(model);
                        }
                    }
                }
                DealPreviewRequest dpr = new DealPreviewRequest();
                dpr.activity_ids = new string[] { };
                dpr.biz_id = mcsp.BizID;
                dpr.cno = memberCardNumber;
                dpr.count_num = 1;
                dpr.deno_coupon_ids = new string[] { };
                dpr.gift_coupons_ids = new string[] { };
                dpr.shop_id = wshShopId;
                // The amount in cents to take from the balance; 35.5 becomes 3550.
                dpr.sub_balance = Convert.ToInt32(m1Value * 100);
                dpr.sub_credit = 0;
                dpr.products = products;
                // table_id is "name/number" when a table name is known, otherwise just the number.
                if (!string.IsNullOrEmpty(mcsp.TableName))
                {
                    dpr.table_id = string.Format("{0}/{1}", mcsp.TableName, mcsp.TableNo);
                }
                else
                {
                    dpr.table_id = mcsp.TableNo;
                }
                #endregion
                PaySuccessfulResultInfo myPsu = new PaySuccessfulResultInfo();
                myPsu.IsStoreCard = 1;
                myPsu.PaymentType = PaymentType.储值卡支付;
                myPsu.PayMoney = m1Value;
                myPsu.PayMoneyBak = m1Value;
                myPsu.CardNumber = memberCardNumber;
                myPsu.ChargeReturnCredit = userAccount.charge_return_credit;
                myPsu.MemberName = userAccount.name;
                myPsu.MemberPhone = userAccount.phone;
                myPsu.CashForBalance = m1Value;
                myPsu.DealPreviewBizContent = dpr;
                myPsu.MemberGradeName = userAccount != null ? userAccount.grade_name : "";
                // A missing grade is sent as "0".
                myPsu.MemberGrade = userAccount.grade != null ? userAccount.grade : "0";
                // Dsid is the activity id after any conflict handling, so it is -1 when the
                // discount was cleared.
                myPsu.Dsid = activity.activityId;
                myPsu.Dstype = activity.activityType;
                myPsu.MemberPriceType = mcsp.BillInfo.memberpricetype;
                myPsu.cpqList = new List<couponsusedClass>();
                myPsu.memberUseCouponList = new List<MemberModel_Coupon>();
                myPsu.UseCouponList = new List<UseCouponModel>();
                myPsu.MemQcNo = userAccount.qcno;
                myPsu.WshShopId = wshShopId;
                myPsu.set_charge = false;
                myPsu.UserBalance = Math.Round(userAccount.balance / 100.0, 2, MidpointRounding.AwayFromZero);
                myPsu.FirstCardNo = memberCardNumber;
                myPsu.FirstCardMemberpricetype = mcsp.BillInfo.memberpricetype;
                myPsu.FirstCardGrade = userAccount.grade;
                myPsu.IsCancel = false;
                myPsu.IsSelectAc = 0;
                // Only amounts above max_use_saving/100 are checked against the card-wide limit;
                // other limit types let the payment go through.
                if (myPsu.CashForBalance > userAccount.max_use_saving / 100)
                {
                    //当后方设置的限制类型为2时,需要显示信息框
                    if (userAccount.max_use_saving_limit_type == 1)//1 提示用户，不弹提示窗口，默认抵扣最大值（输入文本内先弹出最大值）
                    {
                        // Type 1: when the member confirms the message, the input is reset to the
                        // limit and the click ends so the cashier presses OK again; declining pays
                        // the entered amount.
                        member.NoPhoneMsg msg = new member.NoPhoneMsg(2, userAccount.max_use_saving / 100);
                        msg.Owner = ((Parent as Grid).Parent as Window);
                        msg.ShowInTaskbar = false;
                        if (msg.ShowDialog().Value)
                        {
                            txtMoney.Text = Math.Round(userAccount.max_use_saving / 100.0, 2, MidpointRounding.AwayFromZero).ToString();
                            return;
                        }
                    }
                    else if (userAccount.max_use_saving_limit_type == 2)//2 后方计算结果后提示用户是否抵扣全部( 需要弹提示窗口)
                    {
                        // Type 2: after the message, the input is always reset to the limit and
                        // the click ends without paying.
                        member.NoPhoneMsg msg = new member.NoPhoneMsg(3, userAccount.max_use_saving / 100);
                        msg.Owner = ((Parent as Grid).Parent as Window);
                        msg.ShowInTaskbar = false;
                        msg.ShowDialog();
                        txtMoney.Text = Math.Round(userAccount.max_use_saving / 100.0, 2, MidpointRounding.AwayFromZero).ToString();
                        return;
                    }

                }
                ((Parent as Grid).Parent as Window).Close();
                // The result goes back to the payment window only after this window is closed; a
                // thrown error before this point leaves the window open.
                onPaySuccessful(source, new PaySuccessfulEventArgs(myPsu));
            }
            catch (Exception ex)
            {
                Api.WriteLog("储值会员卡", "确定错误(BtnOk_Click)：" + ex.Message + ex.StackTrace + ex.Source);
            }
        }
        #endregion


        /// <summary>
        /// 互斥处理设置
        /// </summary>
        private setDealMutual getDealMutualTmp;

        /// <summary>
        /// 上一界面传过来的原始数据
        /// </summary>
        private PayWindowSource source;


        /// <summary>
        /// 支付成功回调
        /// </summary>
        private EventHandler<PaySuccessfulEventArgs> onPaySuccessful;

        /// <summary>
        /// 会员卡号
        /// </summary>
        private string memberCardNumber;
        /// <summary>
        /// 用户账户信息
        /// </summary>
        private UserAccountInfo userAccount;

        /// <summary>
        /// 接口appid集合的店代码
        /// </summary>
        private string wshShopId;

        /// <summary>
        /// 活动信息
        /// </summary>
        private ActivityInfo activity;

        /// <summary>
        /// 支付方式源参数
        /// </summary>
        private MemberCardPaySourceParms mcsp;
        #region 上墙金额
        /// <summary>
        /// The owed amount set by Calc, from the reloaded table or from source.Money; it caps both
        /// the pre-filled value and the amount accepted on OK.
        /// </summary>
        private double shangqian;
        #endregion

        /// <summary>
        /// 折扣改变触发事件
        /// </summary>
        private EventHandler<DiscountChangedEventArgs> onDiscountChanged;
    }
}
