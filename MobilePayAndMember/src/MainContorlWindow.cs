/*
 * Plugin window that turns a payment auth code into a payer OpenID, loads that member's account,
 * coupons and discount, and shows a summary. The host first calls Register(IPluginHost) and
 * Register(params object[]) to supply the host and payment data. The Loaded handler then runs
 * every lookup in sequence. Any failed step calls the cancel path, which closes the window and
 * reports result 0 to the host. The buttons report 0 or 1 through the same ThisCloseAndSetResult,
 * which hands the host the first loaded account.
 */
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace MobilePayAndMember
{
    [ExportMetadata("IsPlugger", "True"), ExportMetadata("PluginName", "MobilePayGetOpenIDWindowContorl"), ExportMetadata("PluginType", "MobilePayGetOpenIDWindow"), ExportMetadata("Version", "1.0.0")]
    public partial class MainContorlWindow : Window, IPlugger
    {
        /// <summary>
        /// PayTypeInfo, CurrentPaymentType, payMoney, payCode and mcsp are all filled positionally
        /// by Register(params object[]).
        /// </summary>
        private int PayTypeInfo;
        private PelvaVia.Catering.Models.PaymentType CurrentPaymentType;
        private double payMoney;
        string payCode = "";
        private PelvaVia.Catering.Models.Member.MemberCardPaySourceParms mcsp;
        /// <summary>
        ///  OpenIDs
        /// </summary>
        string OpenIDs = "";
        /// <summary>
        /// Service wrapper whose calls return null or a non-"0" code on failure instead of
        /// throwing.
        /// </summary>
        ServiceClass ServiceCls = new ServiceClass();
        /// <summary>
        /// Set in the Loaded handler with inactive accounts removed; its first entry is passed to
        /// the host when the window closes.
        /// </summary>
        List<PelvaVia.Catering.Models.Member.UserAccountInfo> userList;
        #region 成员变量、属性
        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluggerName { get; set; } = "MobilePayGetOpenIDWindowContorl";
        /// <summary>
        /// 插件类别
        /// </summary>
        public string PluginType { get; set; } = "MobilePayGetOpenIDWindow";
        /// <summary>
        /// 宿主程序
        /// </summary>
        public IPluginHost _host;
        #endregion

        #region 构造函数
        public MainContorlWindow()
        {
            InitializeComponent();
            // Invoke on the window's own dispatcher runs synchronously, starting the paywait
            // animation (type 2) while the lookups run.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                gifctl.AnimatedGIFControlLoaded(2);
                gifctl.StartAnimate();
            }), null);
        }
        #endregion

        #region UI事件
        private void MainContorlWindowName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    gifctl.StopAnimate();
                }), null);
                // Clears gdmain's children; any exception from this cleanup is swallowed.
                gdmain.Children.Clear();
            }
            catch (Exception) { }
        }

        private void Quxiao_Click(object sender, RoutedEventArgs e)
        {
            // The event args are null when the Loaded handler calls this directly on a failed
            // lookup.
            if (e != null)
            {
                e.Handled = true;
            }
            // 0 means cancelled, 1 means confirmed; the value goes to the host as the first
            // argument.
            ThisCloseAndSetResult(0);
        }

        private void Queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            ThisCloseAndSetResult(1);
        }

        private void MainContorlWindowName_Loaded(object sender, RoutedEventArgs e)
        {
            OpenIDs = "";
            // Channel 2 resolves the OpenID through the pay-center query; every other channel
            // value uses the WX query.
            if (PelvaVia.Catering.Commons.Public.paymentchannel != 2)
            {
                WXClassModel WXAuthob = ServiceCls.GetWXAuthcodetoopenidQuery(new RequestClass() { authCode = payCode }, true);
                if (WXAuthob != null && WXAuthob.code == "0")
                {
                    if (WXAuthob != null && !string.IsNullOrEmpty(WXAuthob.sub_openid))
                    {
                        OpenIDs = WXAuthob.sub_openid;
                    }
                    else
                    {
                        Quxiao_Click(null, null);
                        return;
                    }
                }
                else
                {
                    Quxiao_Click(null, null);
                    return;
                }
            }
            else
            {
                // The pay-center request carries scene "13" and the pay type from Register; on
                // success bizData is a JSON string whose subOpenid becomes the OpenID.
                PayCenterClassModel PayCenterModos = ServiceCls.GetPayCenterAuthcodetoopenidQuery(new PayCenterRequestClass() { authCode = payCode, scene = "13", pay_type_info = PayTypeInfo }, true);
                if (PayCenterModos != null && PayCenterModos.code == "0")
                {
                    if (PayCenterModos != null && PayCenterModos.bizData != null && !string.IsNullOrEmpty(PayCenterModos.bizData))
                    {
                        PayCenterClassBizData BizDatas = PelvaVia.Catering.Commons.Classloc.DeserializeJsonToObject<PayCenterClassBizData>(PayCenterModos.bizData);
                        if (BizDatas != null && !string.IsNullOrEmpty(BizDatas.subOpenid))
                        {
                            OpenIDs = BizDatas.subOpenid;
                        }
                        else
                        {
                            Quxiao_Click(null, null);
                            return;
                        }
                    }
                    else
                    {
                        Quxiao_Click(null, null);
                        return;
                    }
                }
                else
                {
                    Quxiao_Click(null, null);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(OpenIDs))
            {
                string msg = "";
                string code = "";
                string shop_id = "";
                userList = ServiceCls.UserAccount(OpenIDs, out msg, out code, out shop_id);
                // UserAccount returns a non-"0" code and a null list on failure, including "44444"
                // when the call throws.
                if (code == "0")
                {
                    if (userList != null && userList.Count > 0)
                    {
                        // Inactive accounts are dropped, and all shown figures come from the first
                        // remaining account.
                        userList.RemoveAll(u => u.in_effect == false);
                        if (userList != null && userList.Count > 0)
                        {
                            double max_shop_use_saving = 0;
                            // Amounts arrive in hundredths, e.g. 2550 becomes 25.50; without a
                            // shop limit the whole balance is the usable amount.
                            if (userList[0].max_shop_use_saving.HasValue)
                            {
                                max_shop_use_saving = Convert.ToDouble(userList[0].max_shop_use_saving) / 100;
                            }
                            else
                            {
                                max_shop_use_saving = userList[0].balance / 100d;
                            }
                            int dMemCredit = 0;
                            // The credit amount is shown only when use_credit is true; otherwise
                            // it is 0.
                            if (userList[0].use_credit)
                            {
                                dMemCredit = userList[0].use_max_credit_money;
                            }
                            else
                            {
                                dMemCredit = 0;
                            }
                            int CouponForDishesCount = 0;
                            int CouponForDjqCount = 0;
                            int CouponForDjqSum = 0;
                            int CouponForDishesSum = 0;
                            // Fills coupon counts and sums from the member, shop and bill; only
                            // the two counts are displayed. mcsp must be set through Register
                            // before this runs.
                            BusinessClass.LoadMemCoupons(userList[0], shop_id, mcsp.BillInfo, out CouponForDishesCount, out CouponForDjqCount, out CouponForDjqSum, out CouponForDishesSum);
                            string DiscountName = Application.Current.TryFindResource("str_Nospecialoffer").ToString();
                            // Guest flag 3 with the member grade and table; only activityType 3
                            // entries count, the first one's name is shown, and otherwise the
                            // localized no-offer text is kept.
                            List<PelvaVia.Catering.Models.Returns.ActivityInfo> DiscountList = ServiceClass.GetDiscount(3, Convert.ToInt64(userList[0].grade), mcsp.BillInfo.tableno);
                            List<PelvaVia.Catering.Models.Returns.ActivityInfo> disany = new List<PelvaVia.Catering.Models.Returns.ActivityInfo>();
                            if (DiscountList != null && DiscountList.Count > 0)
                            {
                                disany = DiscountList.FindAll(a => a.activityType == 3).ToList();
                            }
                            if (disany != null && disany.Count > 0)
                            {
                                DiscountName = disany[0].activityName;
                            }
                            else
                            {
                                DiscountName = Application.Current.TryFindResource("str_Nospecialoffer").ToString();
                            }
                            // Swaps the waiting animation for the member summary panel.
                            this.Dispatcher.Invoke(new System.Action(() =>
                            {
                                gifctl.StopAnimate();
                                gifctl.Visibility = Visibility.Collapsed;
                                spMain.Visibility = Visibility.Visible;
                                // The coupon total adds both kinds, e.g. 2 dish coupons plus 1
                                // voucher shows "3" followed by the str_Surplus3 text.
                                SetTxtValues(DiscountName, CouponForDishesCount + CouponForDjqCount, dMemCredit, userList[0].balance / 100d, max_shop_use_saving);
                            }), null);
                        }
                        else
                        {
                            Quxiao_Click(null, null);
                            return;
                        }
                    }
                    else
                    {
                        Quxiao_Click(null, null);
                        return;
                    }
                }
                else
                {
                    Quxiao_Click(null, null);
                    return;
                }
            }
            else
            {
                Quxiao_Click(null, null);
                return;
            }
        }

        /// <summary>
        /// 显示会员信息
        /// </summary>
        private void SetTxtValues(string value, int value1, double value2, double value3, double value4)
        {
            ParticipatinginmemberdiscountTxt.Text = value;
            AvailablecouponsTxt.Text = value1 + Application.Current.TryFindResource("str_Surplus3").ToString();
            // "f2" formats with two decimals, e.g. 12 shows as "12.00".
            PointscanberedeemedTxt.Text = value2.ToString("f2");
            PrestoredbalanceTxt.Text = value3.ToString("f2");
            WecandepositinadvanceTxt.Text = value4.ToString("f2");
        }
        #endregion

        #region 外部调用接口
        /// <summary>
        /// 关闭并回调提示
        /// </summary>
        /// <param name="SelectType"></param>
        private void ThisCloseAndSetResult(int SelectType)
        {
            try
            {
                // Closes first, then reflectively calls the host's MobilePayBusinessApproachMethod
                // with the result, auth code, amount and the first account, or an empty
                // UserAccountInfo when no account was loaded; if the host lacks that method
                // nothing is called, and any exception is swallowed.
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    //关闭弹框
                    this.Close();
                    var meth = _host.GetType().GetMethod("MobilePayBusinessApproachMethod");
                    if (meth != null)
                        meth.Invoke(_host, new object[] { SelectType, payCode, payMoney, userList == null ? new PelvaVia.Catering.Models.Member.UserAccountInfo() : userList.Count > 0 ? userList[0] : new PelvaVia.Catering.Models.Member.UserAccountInfo() });
                }), null);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The window itself is the plugin's content.
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }

        #endregion
        #region 外部调用方法
        /// <summary>
        /// 初始化插件
        /// </summary>
        public void Register(IPluginHost host)
        {
            // Stores the host that ThisCloseAndSetResult later calls back.
            _host = host;
        }

        /// <summary>
        /// 销毁插件
        /// </summary>
        public void Unregister()
        {
            // Returns early when no host was registered; otherwise clears the data context and the
            // host reference.
            if (_host == null)
            {
                return;
            }
            this.DataContext = null;
            _host = null;
        }
        #endregion

        #region 外部可调用命令
        public string Command { get; set; }
        public List<PluginCommand> Commands { get; private set; }
        #endregion

        #region 内部调用其他皮肤
        /// <summary>
        /// Commands are accepted but ignored.
        /// </summary>
        public void Execute(string cmd)
        {
        }
        #endregion

        /// <summary>
        /// Positional payment data: 0 auth code string, 1 pay type int, 2 PaymentType, 3 amount
        /// double, 4 member-card pay parameters; a shorter array or a wrong type throws here.
        /// </summary>
        public void Register(params object[] obj)
        {
            payCode = (string)obj[0];
            PayTypeInfo = (int)obj[1];
            CurrentPaymentType = (PelvaVia.Catering.Models.PaymentType)obj[2];
            payMoney = (double)obj[3];
            mcsp = (PelvaVia.Catering.Models.Member.MemberCardPaySourceParms)obj[4];
        }
    }
}
