/*
 * Static helpers shared by the catering front-end forms. They build remark lists, create and
 * validate mobile-payment trade numbers, and map trade states and prefixes. They also convert
 * front-end dish rows to back-end rows, queue voice prompts, load a table's menu, total dish
 * prices, rescale topping rows, and pass gift and coupon-refund requests to plugins and an
 * authorization dialog. Much of the work reads or writes static state: Public settings and the
 * setRequestsClass lists. DishesMenu_Load must fill setRequestsClass.dihsesListKd before
 * SetCheckCouponsDishesName can find any dish. CreateTradeNo and CheckTradeNo share one prefix
 * table and one weighted modulo-11 check digit, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.DishesModel;
using PelvaVia.Catering.Models.Fingerprint;
using Pelvavia.Catering.Infrastructure.Packages.ElectronicScale;
using ElectronicScaleClass = Pelvavia.Catering.Infrastructure.Packages.ElectronicScale.ElectronicScaleClass;
using Pelvavia.Catering.Infrastructure.Packages.IntelligenceTypeLibrary;
using static PelvaVia.Catering.Models.reportcategory;

namespace PelvaVia.Catering.UIs.PublicForms
{
    /// <summary>
    /// Every member is static, so the sound queue, the shared models and the device handles are
    /// shared by all forms in the process.
    /// </summary>
    public class PublicClass
    {
        /// <summary>
        /// 顾客现金支付方式的币种ID
        /// </summary>
        public readonly static int Cash_Pmid = 3;

        #region 税控参数
        /// <summary>
        /// CheckCash compares PaymentListItem.pmtype against this value to pick out cash rows, then
        /// requires each such row to carry Cash_Pmid as its pmid.
        /// </summary>
        public readonly static int CASH_PAYMENT_TYPE_ID = 1;
        public readonly static int MEMBERE_TYPE_ID = 2;
        public readonly static int MOBILE_TYPE_ID = 3;
        public readonly static int QITAQUAN_TYPE_ID = 4;
        public readonly static int GZXF_TYPE_ID = 6;
        public readonly static int BANK_TYPE_ID = 7;
        public readonly static int DAIJINQUAN_TYPE_ID = 8;
        public readonly static int MIANDAN_TYPE_ID = 10;
        public readonly static int KUAICHONG_TYPE_ID = 13;
        /// <summary>
        /// The values in this group are not contiguous and one is negative, so they cannot be
        /// treated as a range or used as array indexes.
        /// </summary>
        public readonly static int MEMBEREKC_TYPE_ID = -2;

        /// <summary>
        /// Neither handle is assigned in this class, so each holds null until other code sets it.
        /// </summary>
        public static ElectronicScaleClass ElectronicScaleCls;
        public static IntelligenceTypeInfrastructure intelligenceTypeInfrastru;
        #endregion

        /// <summary>
        /// These are readonly statics, so they are fixed once the type initializes and cannot be
        /// reassigned by callers.
        /// </summary>
        public readonly static int Pmid1001 = 1001;
        public readonly static int Pmid1002 = 1002;
        public readonly static int Pmid1003 = 1003;
        public readonly static int Pmid27 = 27;
        public readonly static int Pmid802 = 802;
        public readonly static int Pmid801 = 801;
        public readonly static int Pmid111111 = 111111;
        public readonly static int Pmid7 = 7;
        public readonly static int Pmid26 = 26;
        public readonly static int Pmid21 = 21;

        /// <summary>
        /// Created when the type initializes, so readers get a non-null model that is shared
        /// process-wide before any fingerprint data is stored in it.
        /// </summary>
        public static FingerprintListResponseModel fingerprintListResponseModel = new FingerprintListResponseModel();

        #region 备注
        /// <summary>
        /// 得到备注列表
        /// </summary>
        /// <returns></returns>
        public static List<Models.Remarks> GetRemark(List<dictionary> dlist)
        {
            // Builds one Remarks per input row in input order, copying dnid, dnname, dnno and
            // remarkid; an empty dlist gives an empty list and a null dlist throws at Count.
            List<Models.Remarks> remarkList = new List<Models.Remarks>();
            Models.Remarks Remarks = new Models.Remarks();
            for (int i = 0; i < dlist.Count; i++)
            {
                // A fresh instance per row is required; reusing one object would make every list
                // entry the same reference holding the last row's values.
                Remarks = new Models.Remarks();
                Remarks.dnid = dlist[i].dnid;
                Remarks.dnname = dlist[i].dnname;
                Remarks.dnno = dlist[i].dnno;
                Remarks.remarkid = dlist[i].remarkid;
                remarkList.Add(Remarks);
            }
            return remarkList;
        }
        #endregion
        #region 配菜分类备注
        /// <summary>
        /// Works like GetRemark, with two differences: rows whose dnid is 9999 are dropped unless
        /// DengJiaoBool is true, and remarkid is never copied. For example, dnids 1, 9999 and 2
        /// give two entries with DengJiaoBool false and three with it true.
        /// </summary>
        public static List<rcRemark> GetRcRemark(List<dictionary> dlist, bool DengJiaoBool)
        {
            List<rcRemark> remarkList = new List<rcRemark>();
            rcRemark Remarks = new rcRemark();
            for (int i = 0; i < dlist.Count; i++)
            {
                if (DengJiaoBool || dlist[i].dnid != 9999)
                {
                    Remarks = new rcRemark();
                    Remarks.dnid = dlist[i].dnid;
                    Remarks.dnname = dlist[i].dnname;
                    Remarks.dnno = dlist[i].dnno;
                    // remarkid is forced to 0, so no entry carries the source row's remark id.
                    Remarks.remarkid = 0;
                    remarkList.Add(Remarks);
                }
            }
            return remarkList;
        }
        #endregion

        #region 菜品编号长度
        /// <summary>
        /// Returns the dish number's length with a floor of 5: "123" gives 5 and "1234567" gives 7.
        /// A null argument throws at Length.
        /// </summary>
        public static int dishesNoStrLength(string dishesNoStrTmp)
        {
            if (dishesNoStrTmp.Length > 5)
            {
                return dishesNoStrTmp.Length;
            }
            return 5;
        }
        #endregion

        #region 设置券菜品
        /// <summary>
        /// 设置券菜品
        /// </summary>
        public static string SetCheckCouponsDishesName(
            string CheckCouponsDishesName,
            couponsusedClass couponsused,
           bool CheckNameBool = false
          )
        {

            // Looks the coupon's dishesno up in setRequestsClass.dihsesListKd, the dish list
            // DishesMenu_Load stores, so that list must be loaded first. The first match wins, and
            // an unmatched number returns the input text unchanged.
            Dishes disheitem = setRequestsClass.dihsesListKd.Where(o => o.dishesno == couponsused.dishesno).FirstOrDefault();
            if (disheitem != null)
            {
                // With CheckNameBool set, the dish is added only when its name is not already a
                // substring of the running text, so repeated coupons for one dish list it once.
                // The test is a plain Contains, so a name that occurs inside a longer name already
                // listed also counts as present.
                if (CheckNameBool)
                {
                    if (!CheckCouponsDishesName.Contains(disheitem.dishesname))
                    {
                        // Each entry is the dish name, the localized voucher suffix and a trailing
                        // comma, so the built text ends with a comma once anything has been
                        // appended.
                        CheckCouponsDishesName = CheckCouponsDishesName + disheitem.dishesname + Application.Current.TryFindResource("str_Dishesvoucher").ToString() + ",";
                    }
                }
                else
                {

                    CheckCouponsDishesName = CheckCouponsDishesName + disheitem.dishesname + Application.Current.TryFindResource("str_Dishesvoucher").ToString() + ",";

                }

            }



            return CheckCouponsDishesName;
        }
        #endregion
        #region  创建WeChat流水号
        /// <summary>
        /// 创建WeChat流水号
        /// </summary>
        /// <returns></returns>
        public static string CreateTradeNo(Models.PaymentType payType, string billNo)
        {

            // Builds a numeric trade number: a two-digit channel prefix, the UTC millisecond count
            // since 1970, three random digits (left out for AllinPayYunLU), the digit 1 and
            // billNo, followed by one check digit. CheckTradeNo parses exactly this layout.
            string TradeNo = "";
            // TotalSeconds * 1000 gives milliseconds, and Convert.ToInt64 rounds the result. The
            // segment is the 13-digit millisecond count that CheckTradeNo reads back.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            string tradeNoBody = "";
            // One weight per body position. The 22 entries cover the longer body, and a 19-digit
            // body uses only the first 19.
            int[] weights = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2, 3, 5, 8, 3, 1 };
            // Indexed by the weighted sum modulo 11, so every remainder from 0 to 10 has an entry
            // and the check digit is always a single character.
            int[] checkDigits = new int[] { 1, 0, 9, 9, 8, 7, 6, 5, 4, 3, 2 };

            string payType2 = "";
            // A payment type not listed here leaves payType2 empty. The body is then two digits
            // short, the length pattern fails, and the method returns the empty TradeNo.
            switch (payType)

            {

                case Models.PaymentType.WeChat:

                    payType2 = "10";

                    break;

                case Models.PaymentType.Alipay:

                    payType2 = "20";

                    break;
                case Models.PaymentType.UnionPay:

                    payType2 = "30";

                    break;
                case Models.PaymentType.AllinPay:

                    payType2 = "40";

                    break;

                case Models.PaymentType.BestPay:

                    payType2 = "62";

                    break;

                case Models.PaymentType.GuangYinTong:

                    payType2 = "51";

                    break;

                case Models.PaymentType.AllinPayYunLU:

                    payType2 = "81";

                    break;

                case Models.PaymentType.ShaYinTong:

                    payType2 = "34";

                    break;

                case Models.PaymentType.CiBTong:

                    payType2 = "33";

                    break;
            }

            // The pattern fixes the body to an exact all-digit length. With a 2-digit prefix, a
            // 13-digit timestamp, 3 random digits and the 1, billNo must be exactly three digits
            // for the body to reach 22.
            string sq = "^\\d{22}$";
            if (payType == Models.PaymentType.AllinPayYunLU)
            {
                tradeNoBody = payType2 + Convert.ToInt64(ts.TotalSeconds * 1000).ToString() + "1" + billNo;
                // Without the random digits, the body is 2 + 13 + 1 + 3 = 19 digits. CheckTradeNo
                // expects this type as a 20-character number once the check digit is added.
                sq = "^\\d{19}$";
            }
            else
            {
                // Random.Next(100, 999) excludes its upper bound, so the random segment is always
                // three digits from 100 to 998.
                tradeNoBody = payType2 + Convert.ToInt64(ts.TotalSeconds * 1000).ToString() + new Random().Next(100, 999).ToString() + "1" + billNo;
            }

            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(sq);
            // If billNo has another length or contains a non-digit character, the match fails and
            // no check digit is computed.
            if (reg.IsMatch(tradeNoBody))
            {
                long Count = 0;
                for (int i = 0; i < tradeNoBody.Length; i++)
                {
                    // Each digit is multiplied by the weight at the same position and added to the
                    // running sum.
                    Count = Count + (long.Parse(tradeNoBody.Substring(i, 1)) * weights[i]);
                }
                // Example: a weighted sum of 100 gives 100 % 11 = 1, and checkDigits[1] = 0, so "0" is
                // appended.
                long h = Count % 11;

                // The check digit makes the full number one character longer than the body: 23
                // characters normally, 20 for AllinPayYunLU.
                TradeNo = tradeNoBody + checkDigits[h];
            }



            return TradeNo;
        }
        #endregion

        #region   检验WeChat流水号
        /// <summary>
        /// 检验WeChat流水号
        /// </summary>
        /// <param name="tradeNo"></param>
        /// <returns></returns>
        public static bool CheckTradeNo(string tradeNo, Models.PaymentType paymentType, string billTime, string billNo)
        {

            // Accepts a trade number in one of two forms. The first is a free-format value
            // matching the underscore pattern. The second is a numeric number in the CreateTradeNo
            // layout whose prefix, timestamp, bill-number tail and check digit all agree. Any
            // failed check returns false at once.
            bool bBool = false;
            // The pattern is up to six non-space characters, an underscore, one or more non-space
            // characters, another underscore and five digits. For example, "AB_x9_12345" matches
            // and is accepted without any further test.
            string sPattern = @"^(\S){1,6}_(\S)+_\d{5}$";

            if (System.Text.RegularExpressions.Regex.IsMatch(tradeNo, sPattern))
            {

                return bBool = true;
            }
            // Numeric numbers must be 23 characters, or 20 for AllinPayYunLU, matching the body
            // plus check digit that CreateTradeNo produces.
            int iLength = 23;
            if (paymentType == Models.PaymentType.AllinPayYunLU)
            {
                iLength = 20;
            }
            if (tradeNo.Length != iLength)
            {
                return bBool = false;
            }

            // The first two characters must be the prefix CreateTradeNo assigns to the given
            // payment type. A prefix that belongs to a different type still fails.
            if (
                    (paymentType == Models.PaymentType.WeChat && tradeNo.Substring(0, 2) == "10")
                ||
                     (paymentType == Models.PaymentType.Alipay && tradeNo.Substring(0, 2) == "20")
                ||
                        (paymentType == Models.PaymentType.UnionPay && tradeNo.Substring(0, 2) == "30")
                 ||
                       (paymentType == Models.PaymentType.BestPay && tradeNo.Substring(0, 2) == "62")
                   ||
                   (paymentType == Models.PaymentType.AllinPay && tradeNo.Substring(0, 2) == "40")

                    || (paymentType == Models.PaymentType.GuangYinTong && tradeNo.Substring(0, 2) == "51")
                   || (paymentType == Models.PaymentType.AllinPayYunLU && tradeNo.Substring(0, 2) == "81")
                   || (paymentType == Models.PaymentType.ShaYinTong && tradeNo.Substring(0, 2) == "34")
                  || (paymentType == Models.PaymentType.CiBTong && tradeNo.Substring(0, 2) == "33"))
            {
                bBool = true;
            }
            else
            {
                return bBool = false;
            }
            // These are the same weight and check-digit tables as in CreateTradeNo. A change to
            // one pair must be repeated in the other, or numbers made by CreateTradeNo stop
            // passing.
            int[] weights = new int[] { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2, 3, 5, 8, 3, 1 };
            int[] checkDigits = new int[] { 1, 0, 9, 9, 8, 7, 6, 5, 4, 3, 2 };

            // This holds the 13-digit millisecond timestamp at positions 2 to
            // 14.
            string timestampText = tradeNo.Substring(2, 13);

            string body = "";
            string billNoTail = "";
            if (paymentType == Models.PaymentType.AllinPayYunLU)
            {
                // In the 20-character layout, the body is the first 19 characters. The bill-number
                // tail sits at positions 16 to 18, right after the timestamp and the digit 1.
                body = tradeNo.Substring(0, 19);

                billNoTail = tradeNo.Substring(16, 3);
            }
            else
            {
                // In the 23-character layout, the tail sits at positions 19 to 21, after the
                // prefix, the timestamp, the three random digits and the digit 1.
                body = tradeNo.Substring(0, 22);
                billNoTail = tradeNo.Substring(19, 3);
            }


            // A non-digit character in the timestamp segment makes long.Parse throw, because the
            // earlier checks cover only length and prefix.
            long time = long.Parse(timestampText);


            // The epoch is marked UTC, so ToLocalTime shifts the creation time into the machine's
            // zone before it is compared with local times below.
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            //转换为当前时区时间，东八区的话就是北京时间 
            DateTime createdTime = startTime.AddMilliseconds(time).ToLocalTime();


            //判断支付时间小于本机时间
            if (createdTime > DateTime.Now)
            {
                return bBool = false;
            }

            //流水生成时间  小于  账单时间   不可以
            if (!string.IsNullOrEmpty(billTime))
            {
                // billTime goes through DateTime.Parse with the current culture, so it must be in
                // a format that culture reads, or the call throws.
                if (createdTime < DateTime.Parse(billTime))
                {
                    return bBool = false;
                }
            }

            //流水最后三位   与  账单号后三位   不相同  不可以
            if (!string.IsNullOrEmpty(billNo))
            {
                // billNo needs at least three characters here, and its last three must equal the
                // tail. For example, bill "A1023" needs the tail "023".
                if (billNo.Substring(billNo.Length - 3, 3) != billNoTail)
                {
                    return bBool = false;
                }
            }

            long Counte = 0;
            // The body is weighted and reduced modulo 11 exactly as in CreateTradeNo, and the
            // final character must equal the table digit. int.Parse throws if that character is
            // not a digit.
            for (int i = 0; i < body.Length; i++)
            {
                Counte = Counte + (long.Parse(body.Substring(i, 1)) * weights[i]);
            }
            long h = Counte % 11;


            if (int.Parse(tradeNo.Substring(tradeNo.Length - 1)) == checkDigits[h])
            {
                bBool = true;
            }
            else
            {
                bBool = false;
            }

            return bBool;
        }
        #endregion

        #region 获取微信支付状态
        /// <summary>
        /// 获取微信支付状态
        /// </summary>
        /// <param name="tradeState"></param>
        /// <returns></returns>
        public static string GetWinxinTradeStateMessage(string tradeState)
        {
            // Maps the trade-state text to a localized message through TryFindResource. Any other
            // value, including null, falls to default and gives an empty string.
            string message = string.Empty;
            switch (tradeState)
            {
                case "SUCCESS":
                    message = Application.Current.TryFindResource("str_Paymentsuccessful1").ToString();
                    break;
                case "REFUND":
                    message = Application.Current.TryFindResource("str_TransferToRefund").ToString();
                    break;
                case "NOTPAY":
                    message = Application.Current.TryFindResource("str_Unpaid").ToString();
                    break;
                case "CLOSED":
                    message = Application.Current.TryFindResource("str_Closed").ToString();
                    break;
                case "REVOKED":
                    message = Application.Current.TryFindResource("str_Rescinded").ToString();
                    break;
                case "USERPAYING":
                    message = Application.Current.TryFindResource("str_Userispaying").ToString();
                    break;
                case "PAYERROR":
                    message = Application.Current.TryFindResource("str_FailureToPay").ToString();
                    break;

                default:
                    message = "";
                    break;
            }

            return message;
        }
        #endregion

        #region 判断是否是现金付款且是主币种并关联换汇
        /// <summary>
        /// 判断是否是现金付款且是主币种并关联换汇
        /// </summary>
        /// <param name="paymentlistTmp"></param>
        /// <returns></returns>
        public static bool CheckCash(List<PaymentListItem> paymentlistTmp)
        {
            // Returns true only when the list holds at least one row of the cash payment type and
            // every such row has pmid Cash_Pmid; non-cash rows are ignored. For example, cash rows
            // with pmids 3 and 3 give true, 3 and 5 give false, and a list with no cash rows gives
            // false. A null list or any exception also gives false.
            try
            {
                if (paymentlistTmp != null)
                {
                    var Clist = paymentlistTmp.Where(o => o.pmtype == CASH_PAYMENT_TYPE_ID).ToList();
                    if (Clist.Count() > 0)
                    {
                        var cc = Clist.Where(oo => oo.pmid != Cash_Pmid);
                        if (cc.Count() > 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        #endregion

        #region 获取微信二维码支付开关
        public static bool GetWXPaycenterBool()
        {
            // Returns true when Public.paymentchannel is 0 or 1, and false for any other value.
            if (Public.paymentchannel == 0 || Public.paymentchannel == 1)//支付中心1|3|9|15
            {
                return true;
            }

            return false;
        }
        #endregion
        #region 获取支付宝二维码支付开关
        public static bool GetAliPaycenterBool()
        {
            // Same rule as GetWXPaycenterBool, but it reads Public.alipaymentchannel.
            if (Public.alipaymentchannel == 0 || Public.alipaymentchannel == 1)//支付中心2
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 判断二微码类型
        public static Models.PaymentType getPaymentType(string PayTradeNo)
        {
            // Starts as enum value 0, so an empty input and an unknown prefix both return that
            // value and cannot be told apart by the caller.
            Models.PaymentType paymentType = (Models.PaymentType)0;
            if (!string.IsNullOrEmpty(PayTradeNo))
            {
                // Reads the same two-digit prefixes that CreateTradeNo writes. An input of one
                // character makes Substring throw.
                switch (PayTradeNo.Substring(0, 2))
                {
                    case "10": paymentType = Models.PaymentType.WeChat; break;
                    case "20": paymentType = Models.PaymentType.Alipay; break;
                    case "30": paymentType = Models.PaymentType.UnionPay; break;
                    case "40": paymentType = Models.PaymentType.AllinPay; break;
                    case "62": paymentType = Models.PaymentType.BestPay; break;
                    case "51": paymentType = Models.PaymentType.GuangYinTong; break;
                    case "81": paymentType = Models.PaymentType.AllinPayYunLU; break;
                    case "34": paymentType = Models.PaymentType.ShaYinTong; break;
                    case "33": paymentType = Models.PaymentType.CiBTong; break;
                }
            }
            return paymentType;
        }
        #endregion
        #region 前台菜品转后台菜品

        public static getMenuByTableMenuListItem getMenuClassToMenuByTableMenuListItem(MenuClass MenuClsTmp)
        {
            // Copies a front-end MenuClass into a new back-end row field by field. Most fields map
            // one to one, but a few are renamed, such as changpriceflag to changepirceflag and
            // toppingorders to toppings.
            getMenuByTableMenuListItem getMenuMenuListRes = new getMenuByTableMenuListItem();
            if (MenuClsTmp.changnameFlag == 1)//改名
            {
                getMenuMenuListRes.dishesname = MenuClsTmp.changDishesName;
            }
            else
            {
                getMenuMenuListRes.dishesname = "";
            }

            getMenuMenuListRes.billdetailedid = MenuClsTmp.billdetailedid;
            getMenuMenuListRes.backbilldetailedid = MenuClsTmp.backbilldetailedid;
            getMenuMenuListRes.dishesname = MenuClsTmp.dishesname;
            getMenuMenuListRes.changenameflag = MenuClsTmp.changnameFlag;
            getMenuMenuListRes.changepirceflag = MenuClsTmp.changpriceflag;

            getMenuMenuListRes.isatwillpack = MenuClsTmp.isatwillpack;
            getMenuMenuListRes.startnum = MenuClsTmp.startnum;
            getMenuMenuListRes.sumnum = MenuClsTmp.sumnum;
            getMenuMenuListRes.chefepid = MenuClsTmp.chefEpId;
            getMenuMenuListRes.dishesid = MenuClsTmp.dishesId;
            getMenuMenuListRes.dishesno = MenuClsTmp.dishesNo;
            getMenuMenuListRes.isduodanwei = MenuClsTmp.isduodanwei;
            getMenuMenuListRes.dnid = MenuClsTmp.dnId;
            getMenuMenuListRes.dnname = MenuClsTmp.dnname;
            getMenuMenuListRes.chefprice = MenuClsTmp.chefPrice;
            getMenuMenuListRes.orderprice = MenuClsTmp.orderPrice;
            getMenuMenuListRes.deliveryprice = MenuClsTmp.deliveryPrice;
            getMenuMenuListRes.ratedcost = MenuClsTmp.ratedcost;
            getMenuMenuListRes.specialOffer = MenuClsTmp.specialOffer;
            getMenuMenuListRes.memberprice = MenuClsTmp.memberprice;
            getMenuMenuListRes.price = MenuClsTmp.price;
            getMenuMenuListRes.pricea = MenuClsTmp.pricea;
            getMenuMenuListRes.lengthtime = MenuClsTmp.lengthtime;
            getMenuMenuListRes.packing = MenuClsTmp.packing;

            getMenuMenuListRes.lowestflag = MenuClsTmp.lowestFlag;
            getMenuMenuListRes.serviceflag = MenuClsTmp.serviceFlag;
            getMenuMenuListRes.packageflag = MenuClsTmp.packageFlag;
            getMenuMenuListRes.packagezfflag = MenuClsTmp.packageZfFlag;

            // Rows not yet ordered copy both package ids as they are.
            if (MenuClsTmp.alreadyorderdishes == 0)
            {
                getMenuMenuListRes.packagedetailedid = MenuClsTmp.packagedetailedid;
                getMenuMenuListRes.packageitemid = MenuClsTmp.packageitemid;
            }
            else//已点菜品
            {
                // For an already ordered package row, the ids shift down one level: billdetailedid
                // is overwritten with packagedetailedid, packagedetailedid takes packageitemid,
                // and packageitemid keeps its default. Other ordered rows with a nonzero
                // packageZfFlag copy both ids unchanged. Plain ordered rows copy neither.
                if (MenuClsTmp.packageFlag == 1)
                {
                    getMenuMenuListRes.billdetailedid = MenuClsTmp.packagedetailedid;//票单明细ID
                    getMenuMenuListRes.packagedetailedid = MenuClsTmp.packageitemid;//i套餐明细ID
                }
                else if (MenuClsTmp.packageZfFlag != 0)
                {
                    getMenuMenuListRes.packagedetailedid = MenuClsTmp.packagedetailedid;//票单明细ID
                    getMenuMenuListRes.packageitemid = MenuClsTmp.packageitemid;//m套餐明细ID
                }
            }


            getMenuMenuListRes.orderPractices = MenuClsTmp.orderPractices;
            getMenuMenuListRes.toppings = MenuClsTmp.toppingorders;
            getMenuMenuListRes.rcid = MenuClsTmp.rcId;
            getMenuMenuListRes.rcfid = MenuClsTmp.fatherrcid;
            getMenuMenuListRes.remark = MenuClsTmp.remark;
            getMenuMenuListRes.remarkZheng = MenuClsTmp.remarkZheng;
            getMenuMenuListRes.detailstatus = MenuClsTmp.detailStatus;
            getMenuMenuListRes.rpjiajiaamount = MenuClsTmp.rpjiajiaAmount;
            getMenuMenuListRes.takeawayprice = MenuClsTmp.takeawayPrice;
            getMenuMenuListRes.isnoweighing = MenuClsTmp.isNoWeighing;
            getMenuMenuListRes.count = MenuClsTmp.count;
            getMenuMenuListRes.czcount = MenuClsTmp.czCount;
            getMenuMenuListRes.menuid = MenuClsTmp.menuid;
            getMenuMenuListRes.rpdid = MenuClsTmp.rpdid;
            getMenuMenuListRes.byDishesId = MenuClsTmp.byDishesId;
            getMenuMenuListRes.byDishesNo = MenuClsTmp.byDishesNo;
            getMenuMenuListRes.freeflag = MenuClsTmp.freeflag;
            getMenuMenuListRes.freememo = MenuClsTmp.freememo;
            getMenuMenuListRes.grantUser = MenuClsTmp.grantUser;
            getMenuMenuListRes.dishesPackageOnlyZhuCaiBool = MenuClsTmp.dishesPackageOnlyZhuCaiBool;
            getMenuMenuListRes.dishesPackageDetailToppingbool = MenuClsTmp.dishesPackageDetailToppingbool;
            getMenuMenuListRes.discount = MenuClsTmp.discount;
            getMenuMenuListRes.dandiscountflag = MenuClsTmp.dandiscountflag;
            getMenuMenuListRes.alreadyorderdishes = MenuClsTmp.alreadyorderdishes;
            getMenuMenuListRes.buyAgainA = MenuClsTmp.buyAgainA;
            getMenuMenuListRes.buyAgainB = MenuClsTmp.buyAgainB;
            getMenuMenuListRes.buyAgainBeneFit = MenuClsTmp.buyAgainBeneFit;
            getMenuMenuListRes.buyagaindiscount = MenuClsTmp.buyagaindiscount;
            getMenuMenuListRes.buyagainflag = MenuClsTmp.buyagainflag;
            getMenuMenuListRes.buyAgainID = MenuClsTmp.buyAgainID;
            getMenuMenuListRes.specialGrade = MenuClsTmp.specialGrade;
            getMenuMenuListRes.TaoCanDetailBiaoZhunCount = MenuClsTmp.TaoCanDetailBiaoZhunCount;
            getMenuMenuListRes.dsid = MenuClsTmp.dsid;
            getMenuMenuListRes.byfreeflag = MenuClsTmp.byfreeflag;
            getMenuMenuListRes.packid = MenuClsTmp.packid;
            getMenuMenuListRes.meal_box_money = MenuClsTmp.meal_box_money;
            getMenuMenuListRes.more_to_only_meal_box_money = MenuClsTmp.more_to_only_meal_box_money; //多份按单份计算标记
            getMenuMenuListRes.cases_number = MenuClsTmp.cases_number;

            return getMenuMenuListRes;
        }
        #endregion
        #region 语言播放

        /// <param name="SPType">0.座位号播报 1.区域退菜播报 2.钉钉播报 3.刷卡成功 4.语音播报 5.外卖打印错误 6.打印机异常错误 7.配送单拒绝接单
        /// 8.展示付款码声音提示 9.提示扫付款码 11.全部退菜(抹台)播放语音提示</param>
        /// <param name="PlayListTmp"></param>
        static System.Media.SoundPlayer sp = new System.Media.SoundPlayer();
        /// <summary>
        /// Holds pending sound file paths shared by every caller. The worker plays index 0 and
        /// removes it only afterwards, so the file being played stays at the head until it
        /// finishes.
        /// </summary>
        static List<string> playList = new List<string>();
        /// <summary>
        /// True while a worker thread is draining playList, so later calls only enqueue instead of
        /// starting a second player.
        /// </summary>
        static bool playStatu = false;

        public static void SoundPlayer(int SPType, List<string> PlayListTmp = null)
        {
            try
            {


                // Types 0, 1, 2 and 11 pick a file by Public.LanguageId. Ids "2" and "3" use full
                // paths under the Sound folder of the application base directory, and any other id
                // uses a bare file name with no directory.
                if (SPType == 0)
                {
                    if (Public.LanguageId == "2")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/dalberex_yue.wav");
                    }
                    else if (Public.LanguageId == "3")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/DalberexTakeOutEnglish.wav");
                    }
                    else
                    {
                        playList.Add("audio.wav");
                    }
                }
                else if (SPType == 11)
                {
                    if (Public.LanguageId == "2")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/sound_refund.wav");
                    }
                    else if (Public.LanguageId == "3")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/RefundEnglish.wav");
                    }
                    else
                    {
                        playList.Add("AllTuiaudio.wav");
                    }
                }
                else if (SPType == 1)
                {
                    if (Public.LanguageId == "2")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/sound_refund.wav");
                    }
                    else if (Public.LanguageId == "3")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/RefundEnglish.wav");
                    }
                    else
                    {
                        playList.Add("SectionTuiaudio.wav");
                    }
                }
                else if (SPType == 2)
                {
                    if (Public.LanguageId == "2")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/WeiXinAudio-TW.wav");
                    }
                    else if (Public.LanguageId == "3")
                    {
                        playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/WeiXinAudio-en.wav");
                    }
                    else
                    {
                        playList.Add("WeiXinAudio.wav");
                    }
                }
                else if (SPType == 3)
                {
                    // Types 3 and 5 always use a bare file name, whatever the language, while
                    // types 6 to 9 always use the Sound folder.
                    playList.Add("Pleasebrushcard.wav");
                }
                else if (SPType == 4)
                {
                    // Type 4 enqueues the caller's paths in their order, and a null list adds
                    // nothing.
                    if (PlayListTmp != null)
                    {
                        playList.AddRange(PlayListTmp);
                    }
                }
                else if (SPType == 5)
                {
                    playList.Add("TakeOutFailure.wav");
                }
                else if (SPType == 6)
                {
                    playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/PrinterExceptionAudio.wav");
                }
                else if (SPType == 7)
                {
                    playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/DeliveryOrderRejected.wav");
                }
                else if (SPType == 8)
                {
                    playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/Pleaseshowmethepaymentcode.wav");
                }
                else if (SPType == 9)
                {
                    playList.Add(AppDomain.CurrentDomain.BaseDirectory + "Sound/Pleasescanpaymentcode.wav");
                }
                // A type not handled above adds nothing. The worker still starts if it is idle,
                // then exits at once on an empty queue and clears playStatu again.
                if (!playStatu)
                {
                    // The worker rechecks Count after each file, so paths enqueued while it plays
                    // are picked up by the same thread. PlaySync blocks only this thread, not the
                    // caller.
                    Thread thread = new Thread(() =>
                    {
                        playStatu = true;
                        while (playList.Count > 0)
                        {
                            sp.SoundLocation = playList[0];
                            sp.PlaySync();
                            if (playList.Count > 0)
                            {
                                playList.RemoveAt(0);
                            }
                        }
                        if (playList.Count == 0)
                        {
                            playStatu = false;
                        }
                    });
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                // Failures while choosing and queuing a file are logged with source, inner
                // exception, message and stack, not rethrown.
                WebUtils.WriteLog("SoundPlayer", ":出错" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region  获取微信支付宝语音提醒
        public static void GetMobilePaymentVoiceReminder()
        {
            //语音播报开关
            if (Public.LanguageId == "1" && Public.MobilePaymentVoiceReminderIsOpen)
            {
                // Voice type 0 queues prompt 8 and type 1 queues prompt 9, while any other type
                // plays nothing. Nothing plays at all unless the language id is "1" and the
                // reminder is switched on.
                switch (Public.MobilePaymentVoiceReminderVoiceType)
                {
                    //支持收款码支付
                    case 0:
                        PublicClass.SoundPlayer(8, null);
                        break;
                    //支持扫用户付款码支付
                    case 1:
                        PublicClass.SoundPlayer(9, null);
                        break;
                    default:
                        break;
                }
            
            }
        }
        #endregion

        #region 加载桌台菜单数据 

        /// <summary>
        /// 加载桌台菜单数据 
        /// </summary>
        public static bool DishesMenu_Load(string tableno, string resv_order, int dningtype, bool isBlock = true,int staffmealflag=1)
        {
            // The return value is only a success flag. The loaded data is left in the static
            // setRequestsClass fields and in getmenuid.
            DishesMenuRequestsClass DMRRClass = new DishesMenuRequestsClass();
            DMRRClass.tableno = tableno;
            DMRRClass.resv_order = resv_order;
            DMRRClass.computerip = Public.LocalIpV4HostIP;
            DMRRClass.epno = Public.LoginNo;
            DMRRClass.dningtype = dningtype;
            DMRRClass.staffmealflag = staffmealflag;

            // isBlock is passed through to the query service. A null reply, or any code other than
            // "0", fails before any static state is touched.
            PelvaVia.Catering.Models.DishesModel.OrderDishesModel gorderDishes = new DishesQueryService().GetOrderDishes(DMRRClass, isBlock);
            if (gorderDishes == null || gorderDishes.code != "0")
            {
                return false;
            }
            // getMenuid is reset to -1 before the list check. An empty list therefore leaves -1,
            // while the other setRequestsClass lists keep whatever an earlier load put there.
            Models.Returns.getmenuid.getMenuid = -1;
            if (gorderDishes.list == null || gorderDishes.list.Count == 0)
            {
                return false;
            }
            else
            {
                setRequestsClass.tableInfoList = gorderDishes.list;
                // The menu id, topping groups and topping promotions are all taken from the first
                // row only.
                Models.Returns.getmenuid.getMenuid = setRequestsClass.tableInfoList[0].menuid;
                setRequestsClass.toppinggroups = setRequestsClass.tableInfoList[0].toppinggroups;
                // GetToppings reads setRequestsClass.toppinggroups, so it must run after the
                // assignment above.
                setRequestsClass.toppingslist = GetToppings();

                setRequestsClass.spellfoodList = gorderDishes.spellfoodList;//拼菜菜谱




                setRequestsClass.dihsesListKd = gorderDishes.dishesList;//菜品
                setRequestsClass.benefitList = gorderDishes.benefitList;//菜品优惠价
                setRequestsClass.buyagainList = gorderDishes.buyagainList;//买赠
                setRequestsClass.toppingselloffsList = setRequestsClass.tableInfoList[0].toppingselloffs;//加料促销价
                                                                                                         //押金
                setRequestsClass.isOpenDeposit = gorderDishes.list[0].collect_deposit;
                setRequestsClass.depositType = gorderDishes.list[0].deposittype;
                setRequestsClass.depositMoney = gorderDishes.list[0].depositmoney;
                setRequestsClass.deposit_amount = gorderDishes.list[0].deposit_amount;
                setRequestsClass.deposit_status = gorderDishes.list[0].deposit_status;
                //非优惠选项
                if (gorderDishes.unbenefitList == null)
                {
                    setRequestsClass.unbenefitlist = new List<Unbenefit>();
                }
                else
                {
                    setRequestsClass.unbenefitlist = gorderDishes.unbenefitList;
                }
                //显示模板
                if (gorderDishes.mkGroups == null)
                {
                    setRequestsClass.mkGroupsList = new List<mkGroupsClass>();
                }
                else
                {
                    setRequestsClass.mkGroupsList = gorderDishes.mkGroups;
                }

                //单产品规格
                try
                {
                    // Dishes with exactly one practice take that practice's price as its
                    // practiceamount. A dish whose dishesPractices is null makes Count() throw.
                    // The empty catch swallows that exception, which also skips the renamed-dish
                    // pass below.
                    foreach (var item in setRequestsClass.dihsesListKd.Where(o => o.dishesPractices.Count() == 1))
                    {
                        item.dishesPractices[0].practiceamount = item.dishesPractices[0].price;
                    }

                    // Dishes with changenameflag 1 get a start quantity and total quantity of 1.
                    foreach (var item in setRequestsClass.dihsesListKd.Where(o => o.changenameflag == 1))
                    {
                        item.sumnum = 1;
                        item.startnum = 1;
                    }

                }
                catch (Exception ex)
                {

                }



            }
            // Also reached after a successful load, so a table whose menu rows exist but whose
            // dish list is empty still reports failure.
            if (setRequestsClass.dihsesListKd.Count == 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 拿加料组加料数组

        /// <summary>
        /// Flattens every group's toppings into one list, in group order and then in each group's
        /// own order.
        /// </summary>
        public static List<Toppings> GetToppings()
        {

            var toppingslist = new List<Toppings>();
            try
            {

                for (int i = 0; i < setRequestsClass.toppinggroups.Count; i++)
                {
                    if (setRequestsClass.toppinggroups[i].toppings != null)
                    {
                        for (int z = 0; z < setRequestsClass.toppinggroups[i].toppings.Count; z++)
                        {
                            toppingslist.Add(setRequestsClass.toppinggroups[i].toppings[z]);
                        }
                    }
                    else
                    {
                        // A group with a null list is given an empty one, so later reads of that
                        // shared group find an empty list.
                        setRequestsClass.toppinggroups[i].toppings = new List<Toppings>();
                    }
                }


            }
            catch (Exception ex)
            {

            }
            // Any exception, such as a null toppinggroups, is swallowed, and the rows collected
            // before it are returned.
            return toppingslist;
        }
        #endregion


        #region 判断是否有赠菜权限
        /// <summary>
        /// 判断是否有赠菜权限
        /// 权限是否满足
        ///赠菜额度是否超限
        ///赠菜原因是否合理
        ///赠菜菜品数量是否合理
        /// </summary>
        /// <param name="menuclass"></param>
        /// <param name="orderDishesList"></param>
        /// <param name="GiveCount"></param>
        /// <param name="GiveCzcount"></param>
        /// <param name="AuthorizationBool"></param>
        /// <param name="ZsIngredientDiscountBool">ZsIngredientDiscountBool</param>
        /// <returns></returns>
        public static bool CheckTheAmountOfGiveControl(MenuClass menuclass, List<MenuClass> orderDishesList, double GiveCount, double GiveCzcount, bool AuthorizationBool, bool ZsIngredientDiscountBool, out AuthorizationRequestsClass authorization, int SourceType = 0, int isKc = 0)
        {
            // Returns true when the gift may go ahead. That happens when no give-control plugin is
            // loaded, when the plugin leaves GiveBool false, or when the plugin sets GiveBool and
            // the authorization dialog then succeeds. authorization is set from the dialog only;
            // every other path leaves it null.
            try
            {
                // A dish with givenoauthorize 1 is refused outright, with no plugin call and no
                // dialog.
                if (menuclass.givenoauthorize == 1)
                {
                    authorization = null;
                    return false;
                }

                IPlugger IPItemp = Public.GetPluginByName("CheckTheAmountOfGiveControl");
                if (IPItemp != null)
                {
                    OrderDishesListClasss OrderDishesListClss = new OrderDishesListClasss();
                    OrderDishesListClss.orderDishesList = new List<MenuClass>();
                    OrderDishesListClss.orderDishesList = orderDishesList;
                    OrderDishesListClss.ThisDishMenuCls = menuclass;
                    OrderDishesListClss.GiveCount = GiveCount;
                    OrderDishesListClss.GiveCzcount = GiveCzcount;

                    // With AuthorizationBool set, the order and single-dish limits come from the
                    // Authorization* settings; otherwise they come from the plain settings.
                    if (AuthorizationBool)
                    {
                        OrderDishesListClss.ordergivelimit = Public.AuthorizationOrdergivelimit;
                        OrderDishesListClss.singlegivelimit = Public.AuthorizationSinglegivelimit;
                    }
                    else
                    {
                        OrderDishesListClss.ordergivelimit = Public.ordergivelimit;
                        OrderDishesListClss.singlegivelimit = Public.singlegivelimit;
                    }

                    if (ZsIngredientDiscountBool)
                    {
                        OrderDishesListClss.freetype = 2;
                    }
                    else
                    {
                        OrderDishesListClss.freetype = 0;
                    }

                    // Register hands this object to the plugin. After Execute("checkGive"), the
                    // verdict is read back from GiveBool on the same instance.
                    IPItemp.Register(SourceType, OrderDishesListClss);



                    IPItemp.Execute("checkGive");
                    // When GiveBool is true, the dialog opens with the same SourceType and request
                    // object, and its result decides the return value. isKc is passed as the
                    // dialog's table-number argument, which also sets the dialog's background
                    // opacity.
                    if (OrderDishesListClss.GiveBool)
                    {
                        //授权进入
                        if (Authorizations(1, isKc.ToString(), menuclass.billdetailedid, "Give", 1
                            , new object[] { SourceType, OrderDishesListClss }, out authorization))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                // Any exception is logged and treated as a refusal.
                WebUtils.WriteLog("CheckTheAmountOfGiveControl", ":出错" + ex.Message + ex.StackTrace);
                authorization = null;
                return false;
            }
            // Reached when no plugin is found or when GiveBool stays false; both cases allow the
            // gift.
            authorization = null;
            return true;
        }
        #endregion

        #region 获取菜品原价金额统计
        /// <summary>
        /// 获取菜品原价金额统计
        /// </summary>
        /// <param name="mcList"></param>
        /// <param name="DishesCount"></param>
        /// <param name="DishesAmount"></param>
        public static void getDishesOriginalAmount(List<MenuClass> mcList, out int DishesCount, out double DishesAmount)
        {
            // Both outputs start at 0, so a null list, or a list of null rows, yields count 0 and
            // amount 0.
            DishesCount = 0;
            DishesAmount = 0;
            if (mcList != null)
            {
                foreach (MenuClass mc in mcList)
                {
                    if (mc != null)
                    {
                        // Rows with packageZfFlag 0 are counted and priced here. Rows with
                        // packageZfFlag 2 add only their markup amount and are not counted. Rows
                        // with any other value add toppings only.
                        if (mc.packageZfFlag == 0)
                        {
                            //普通菜品
                            if (mc.isNoWeighing == 0 && mc.packageFlag == 0)
                            {
                                DishesCount = DishesCount + 1; //统计菜品数量
                                if (mc.mealmarkflag == 0)//不是餐位菜
                                {
                                    DishesAmount = DishesAmount + mc.pricea * mc.count; //统计菜品金额
                                    //有菜品做法 菜品金额加做法金额
                                    DishesAmount = SetDishesAmount(DishesAmount, mc);
                                }

                            }
                            //称重 
                            else if (mc.isNoWeighing == 1 && mc.packageFlag == 0)
                            {
                                //称重围数金额
                                if (mc.mealmarkflag == 0)//不是餐位菜
                                {
                                    // A weighed dish is priced by czCount instead of count: pricea
                                    // 0.05 and czCount 400 give 20.
                                    DishesAmount = DishesAmount + mc.pricea * mc.czCount;
                                }
                                //菜品做法金额统计
                                foreach (var disheprice in mc.orderPractices)
                                {
                                    // A practice of type 0 is charged per portion (count), and any
                                    // other type per weighed unit (czCount). For example, a type 1
                                    // practice of 0.01 on czCount 400 adds 4.
                                    if (disheprice.practicetype == 0)//按份
                                    {
                                        if (mc.mealmarkflag == 0)//不是餐位菜
                                        {
                                            DishesAmount = DishesAmount + mc.count * disheprice.practiceamount;
                                        }

                                    }
                                    else//按克
                                    {
                                        if (mc.mealmarkflag == 0)//不是餐位菜
                                        {
                                            DishesAmount = DishesAmount + mc.czCount * disheprice.practiceamount;
                                        }

                                    }
                                }

                                DishesCount = DishesCount + 1;

                            }
                            //至尊套餐明细菜品
                            else
                            {
                                // Remaining rows with packageZfFlag 0 are package rows or have a
                                // weighing flag other than 0 and 1. They are counted and priced by
                                // pricea × count, with no practice amounts.
                                DishesCount = DishesCount + 1;
                                if (mc.mealmarkflag == 0)//不是餐位菜
                                {
                                    DishesAmount = DishesAmount + mc.pricea * mc.count ;
                                } 


                            }
                        }
                        else if (mc.packageZfFlag == 2)
                        {

                            // A row with packageZfFlag 2 adds rpjiajiaAmount per portion, and adds
                            // its practices only when SpellfoodType is 1.
                            DishesAmount = DishesAmount + mc.rpjiajiaAmount * mc.count;
                            if (mc.SpellfoodType == 1)
                            {
                                DishesAmount = SetDishesAmount(DishesAmount, mc);
                            }
                        }
                        //菜品加料
                        if (mc.mealmarkflag == 0)//不是餐位菜
                        {
                            // Non-free toppings are grouped by tpid. Each group sums its addprice
                            // values, capped at maxaddprice unless that is -1, and the group total
                            // is added once, whatever the dish count. Example: two rows of tpid 5
                            // at 3 each with maxaddprice 5 sum to 6, which is capped to 5.
                            List<Tuple<int, double>> ListJL = new List<Tuple<int, double>>();

                            foreach (var ToppingsTmp in mc.toppingsList)
                            {
                                if (ToppingsTmp.isfree == 0)
                                {
                                    if (ListJL.Where(s => s.Item1 == ToppingsTmp.tpid).Count() > 0)
                                    {
                                        double retainedaddprice = ListJL.Where(s => s.Item1 == ToppingsTmp.tpid).First().Item2 + ToppingsTmp.addprice;
                                        // The cap applied is the current row's own maxaddprice. If
                                        // the rows of one tpid carry different caps, the last row
                                        // processed bounds the final total.
                                        if (ToppingsTmp.maxaddprice != -1 && retainedaddprice > ToppingsTmp.maxaddprice)
                                        {
                                            retainedaddprice = ToppingsTmp.maxaddprice;
                                        }
                                        // Tuple is immutable, so the running total is replaced by
                                        // removing the old pair and adding a new one.
                                        ListJL.RemoveAll(s => s.Item1 == ToppingsTmp.tpid);
                                        ListJL.Add(new Tuple<int, double>(ToppingsTmp.tpid, retainedaddprice));
                                    }
                                    else
                                    {
                                        double retainedaddprice = ToppingsTmp.addprice;
                                        if (ToppingsTmp.maxaddprice != -1 && retainedaddprice > ToppingsTmp.maxaddprice)
                                        {
                                            retainedaddprice = ToppingsTmp.maxaddprice;
                                        }
                                        ListJL.Add(new Tuple<int, double>(ToppingsTmp.tpid, retainedaddprice));
                                    }
                                }
                            }
                            foreach (var item in ListJL)
                            {
                                DishesAmount = DishesAmount + item.Item2;
                            }

                        }

                    }
                }
            }


        }
        #endregion

        #region 设置菜品的金额数

        /// <summary>
        /// 设置菜品的金额数
        /// </summary>
        /// <param name="DishesAmountTmp"></param>
        /// <param name="mc"></param>
        /// <returns></returns>
        private static double SetDishesAmount(double DishesAmountTmp, MenuClass mc)
        {
            // Adds count × practiceamount for each non-null practice; with count 3 and practices
            // of 2 and 1.5, it adds 10.5. A null practice list leaves the amount unchanged.
            if (mc.orderPractices != null)
            {
                foreach (var item in mc.orderPractices)
                {
                    if (item != null)
                    {
                        DishesAmountTmp += mc.count * item.practiceamount;
                    }
                }
            }
            return DishesAmountTmp;
        }
        #endregion

        #region 加料去重复
        public static List<Toppings> setToppingsList(double PackageOrderCount, double PackageOrderStandardCount, List<Toppings> toppingsList, double txtCount)
        {
            // Rebuilds the topping rows so that each tpid appears in proportion to the package
            // order: the first row of each tpid is kept and repeated by the count worked out
            // below. The caller's list is cleared and refilled in place, but the sorted result is
            // a new list, so the order by order and then tpno is only in the return value.
            int tpidOptemp = 0;
            HashSet<int> seenTpids = new HashSet<int>();
            var tlistTmp = new List<Toppings>();
            for (int i = 0; i < toppingsList.Count; i++)
            {
                tlistTmp.Add(toppingsList[i]);
            }
            toppingsList.Clear();
            for (int i = 0; i < tlistTmp.Count; i++)
            {
                // Only the first row of each tpid starts a group, wherever its repeats sit, and
                // rows with tpid 0 are skipped because the tracker starts at 0.
                if (tlistTmp[i].tpid != tpidOptemp && seenTpids.Add(tlistTmp[i].tpid))
                {
                    // tpidcount counts every row with this tpid in the original list, whether the
                    // rows are adjacent or not.
                    var tpidcount = tlistTmp.Where(t => t.tpid == tlistTmp[i].tpid).ToList().Count();
                    // Example: PackageOrderCount 2, three rows of one tpid, txtCount 3 and
                    // PackageOrderStandardCount 1 give 2 × (3 / (3 / 1)) = 2, so two rows. The int
                    // count is divided by a double, so the ratio is not truncated.
                    var tpCount2 = Math.Round(PackageOrderCount * ((tpidcount / (txtCount / PackageOrderStandardCount
                                                                    ))), 2);

                    // When the result exceeds 1, the loop runs while j is below it, so any
                    // fraction adds one more row: 1.5 gives two rows.
                    if (tpCount2 > 1)
                    {
                        //有小数按1份处理

                        for (int j = 0; j < tpCount2; j++)
                        {
                            // Each added row is the same Toppings instance, not a copy, so a
                            // change to one shows in all of them.
                            toppingsList.Add(tlistTmp[i]);
                        }

                    }
                    else
                    {
                        // A tpid whose scaled count is 1 or less, including 0, keeps exactly one
                        // row.
                        toppingsList.Add(tlistTmp[i]);
                    }
                    tpidOptemp = tlistTmp[i].tpid;
                }
            }
            return toppingsList = toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
        }
        #endregion

        #region  加载抖音退款窗体
        /// <summary>
        ///     加载抖音退款窗体
        /// </summary>
        public static ApiModel LoadTiktokRefundpayFunctionPanel(string CouponId, string Serialid, string encryptedcode)
        {
            // code and msg start empty. The plugin receives this same object along with the coupon
            // values and fills in the outcome. With no plugin loaded, the model comes back
            // unchanged.
            ApiModel ApiModelTmp = new ApiModel();
            ApiModelTmp.code = "";
            ApiModelTmp.msg = "";
            try
            {
                IPlugger IPItemp = Public.GetPluginByName("TiktokCouponsRefundControl");
                if (IPItemp != null)
                {
                    IPItemp.Register(ApiModelTmp, CouponId, Serialid, encryptedcode);
                    IPItemp.Execute("");
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and reported as code "1" with the localized retry
                // message.
                WebUtils.WriteLog("LoadTiktokRefundpayFunctionPanel, LoadTiktokRefundpayFunctionPanel[错误]:", ex.Message + ex.StackTrace);
                ApiModelTmp.code = "1";
                ApiModelTmp.msg = Application.Current.TryFindResource("str_Theoperationfailedpleasetryagain").ToString();
            }
            return ApiModelTmp;
        }
        #endregion

        #region 菜品变化时，加料数量变化

        /// <summary>
        /// 菜品变化时，加料数量变化
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="dishesCount"></param>
        public static void SetDishesCountAndToppingsCount(MenuClass mc, double dishesCount)
        {
            // With a null topping list, only the count changes.
            if (mc.toppingsList == null)
            {
                mc.count = dishesCount;
                return;
            }
            // Rescales each tpid's rows from the old mc.count to dishesCount, so mc.count must
            // still hold the old count here; it is overwritten only at the end. Example: old count
            // 2, four rows of tpid 7 and dishesCount 3 give 3 × (4 / 2) = 6 rows.
            int tpidOptemp = 0;
            HashSet<int> seenTpids = new HashSet<int>();
            var tlistTmp = new List<Toppings>();
            foreach (var item in mc.toppingsList)
            {
                // Rows are cloned before clearing, so the rebuilt list holds copies rather than
                // the caller's original objects. The repeats of one tpid still share a single
                // clone.
                tlistTmp.Add(item.Clone() as Toppings);
            }
            mc.toppingsList.Clear();
            for (int i = 0; i < tlistTmp.Count; i++)
            {
                if (tlistTmp[i].tpid != tpidOptemp && seenTpids.Add(tlistTmp[i].tpid))
                {

                    var tpidcount = tlistTmp.Where(t => t.tpid == tlistTmp[i].tpid).ToList().Count();
                    var tpCount2 = Math.Round(dishesCount * ((tpidcount / mc.count)), 2);
                    // Unlike setToppingsList, there is no one-row minimum: a result of 0 drops the
                    // tpid entirely, and 1.5 gives two rows.
                    for (int j = 0; j < tpCount2; j++)
                    {
                        mc.toppingsList.Add(tlistTmp[i]);
                    }
                    tpidOptemp = tlistTmp[i].tpid;
                }
            }
            // The rows are sorted by order and then tpno, and mc.toppingsList becomes a new list
            // instance.
            mc.toppingsList = mc.toppingsList.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
            mc.count = dishesCount;
        }
        #endregion

        #region 授权接口(本类)
        private static bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType, object[] para
            , out AuthorizationRequestsClass authorization)
        {

            // Shows the authorization window modally and returns its dialog result. Whatever
            // request object the window holds is passed out, even when authorization fails.
            AuthorizationWindow doWin = new PublicForms.AuthorizationWindow(
                 accreditTypeFlag: iAccreditType, vtableno: tablenos
                    , privilegeno: privilegeno, accreditbillType: iAccreditbillType
                    , ibillbackdetailed: ibillbackdetailed, FormTitleString: Application.Current.TryFindResource("str_Authorizedoperation").ToString(), para: para
                    );
            doWin.Topmost = true;
            doWin.ShowInTaskbar = false;

            // The background is fully transparent unless tablenos is "1", which gives it 0.7
            // opacity.
            doWin.Background.Opacity = 0;
            if (tablenos == "1")
            {
                doWin.Background.Opacity = 0.7;
            }
            bool? dBool = doWin.ShowDialog();
            authorization = doWin.AuthorizationRequestsCls;

            return dBool.Value;
        }
        #endregion
    }
}
