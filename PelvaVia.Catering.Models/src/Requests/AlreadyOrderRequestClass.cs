/*
 * Plain data classes for a catering point of sale. They hold public properties, or in a few
 * classes public fields, covering tables and orders, dish returns, transfers and discounts, bills
 * and reports, printing, buffet head counts, coupons, members, deposits, refunds and quick keys.
 * Several classes nest others: backDishesRequestsClass holds backDishes lines, dishhandleClass and
 * FreeOrBackOrOrderClass bundle several requests, and checkOutPreviewClass carries a fast-food
 * number, a dish list and a settlement request in one object. Instances share no state except the
 * static dishhandletype. A few fields start at 1 through a constructor or initializer, all others
 * at their type default, so lists stay null until assigned, and the only method besides
 * constructors and property accessors is couponsusedClass.Clone.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    /// <summary>
    /// Holds an order save or submit for one table: the staff number, the discount scheme, the
    /// coupons used, member pricing and the expanded-discount fields.
    /// </summary>
    public class AlreadyOrderRequestClass
    {
        public int couponsusedsave { get; set; }
        /// <summary>
        /// Sets memberconsumeflag to 1. Every other int starts at 0 and every reference, including
        /// couponsused and expanddishs, stays null until a caller assigns it.
        /// </summary>
        public AlreadyOrderRequestClass()
        {
            memberconsumeflag = 1;
        }
        public int savetype { get; set; }
        /// <summary>
        /// 餐台
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 工号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 1快餐,2外卖
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 优惠id
        /// </summary>
        public int dsid { get; set; }
        /// <summary>
        /// 优惠扣率
        /// </summary>
        public int dstype { get; set; }
        /// <summary>
        /// 优惠方案名称
        /// </summary>
        public string dsName { get; set; }
        /// <summary>
        /// 优惠券可用
        /// </summary>
        public List<couponsusedClass> couponsused { get; set; }
        /// <summary>
        ///ip
        /// </summary>
        public string computerIp { get; set; }
        /// <summary>
        /// 保存，提交标志
        /// </summary>
        public int flag { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public int memberpricetype { get; set; }
        public string membergrade { get; set; }
        public string memberno { get; set; }
        public double reservebalance { get; set; }
        /// <summary>
        /// Gets its starting 1 from the constructor, not from an initializer. An object initializer
        /// runs after the constructor, so a value given there replaces the 1.
        /// </summary>
        public int memberconsumeflag { get; set; }
        public string expandid { get; set; }
        public string expandtempletid { get; set; }
        /// <summary>
        /// A list of strings that stays null unless assigned. Readers must tell a null list from an
        /// empty one if they treat the two differently.
        /// </summary>
        public List<string> expanddishs { get; set; }
        public double expanddiscount { get; set; }
        public string couponusedflag { get; set; }
        public int expandscope { get; set; }

        /// <summary>
        /// Typed as object, so any value fits here and nothing is checked at compile time.
        /// Consumers have to inspect or cast it at runtime.
        /// </summary>
        public object discountInfos { get; set; }
    }

    /// <summary>
    /// Describes an authorized operation: the operator (epno), the bill line or table it targets,
    /// the authorizer's number, password and card number, and the discount scheme with its grade.
    /// </summary>
    public class AuthorizationRequestsClass
    {
        public string epno { get; set; }
        public string pvno { get; set; }
        public string tableno { get; set; }
        public string billdetailedid { get; set; }
        public int type { get; set; }
        public string accreditNo { get; set; }
        public string accreditPwd { get; set; }
        public string accreditCardNo { get; set; }
        public int accreditType { get; set; }
        public int billType { get; set; }
        public int dsid { get; set; }
        public int dsidGrade { get; set; }
        public int handleType { get; set; }
        public string dsName { get; set; }
    }
    /// <summary>
    /// One dish return for a table: who returned it, who granted it, a remark, and the per-dish
    /// lines in backDishesList.
    /// </summary>
    public class backDishesRequestsClass
    {
        public int isAll { get; set; }
        public string tableNo { get; set; }
        public string ptid { get; set; }
        public string backUser { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// Reads and writes the public field _packFlag, so the property and the field are two
        /// routes to the same value. It starts at 1, not 0.
        /// </summary>
        public int packFlag { get { return _packFlag; } set { _packFlag = value; } }
        public string grantUser { get; set; }
        public List<backDishes> backDishesList { get; set; }
        /// <summary>
        /// Set to 1 by its initializer before the empty constructor body runs. Because it is
        /// public, code can change it directly and bypass packFlag.
        /// </summary>
        public Int32 _packFlag = 1;
        /// <summary>
        /// Adds nothing to the field initializer, so a new instance has packFlag 1 and a null
        /// backDishesList.
        /// </summary>
        public backDishesRequestsClass()
        {

        }
    }

    /// <summary>
    /// One line of a dish return: billdetailedid names the bill line, and count and czcount are
    /// separate quantities. packageitemid, rpdid, packFlag, packbackall and fatherrcid describe how
    /// the line relates to packages.
    /// </summary>
    public class backDishes
    {
        public int returnnoauthorize { get; set; }
        public string billdetailedid { get; set; }
        public string dishesNo { get; set; }
        /// <summary>
        /// A double, so fractional quantities such as 0.5 fit in count and czcount.
        /// </summary>
        public double count { get; set; }
        public double czcount { get; set; }
        public string remark { get; set; }
        public string packageitemid { get; set; }
        public int rpdid { get; set; }
        /// <summary>
        /// Unlike backDishesRequestsClass.packFlag, this one has no initializer, so it starts at 0.
        /// </summary>
        public int packFlag { get; set; }
        public int packbackall { get; set; }
        public int fatherrcid { get; set; }
    }

    /// <summary>
    /// Carries the same dish-line fields as backDishes, minus returnnoauthorize, rpdid, packFlag,
    /// packbackall and fatherrcid.
    /// </summary>
    public class backDishesDetail
    {
        public string dishesNo { get; set; }
        public double count { get; set; }
        public double czcount { get; set; }
        public string remark { get; set; }
        public string packageitemid { get; set; }
        public string billdetailedid { get; set; }
    }
    /// <summary>
    /// Names the bill line whose repeat order is cancelled, with the cancelling user, the granting
    /// user and a remark. FreeOrBackOrOrderClass nests one as cancleBuyAgainReq.
    /// </summary>
    public class CancleBuyAgain
    {
        public string cancleUser { get; set; }
        public string billdetailedid { get; set; }
        public string remark { get; set; }
        public string grantUser { get; set; }
    }
    /// <summary>
    /// A discount on a single bill line, recorded with who applied it and who granted it.
    /// discountDishesRequestsClass holds the same core fields, but with freeUser instead of
    /// discountUser and without fatherrcid.
    /// </summary>
    public class discountDishesClass
    {
        public string billdetailedId { get; set; }
        public double discount { get; set; }
        public string discountreason { get; set; }
        public string discountUser { get; set; }
        public string grantUser { get; set; }
        public int dicounttype { get; set; }
        public int fatherrcid { get; set; }
    }

    public class backEcoOrderClass
    {
        public string id { get; set; }
        public string orderid { get; set; }
        public int atype { get; set; }
        public string reason { get; set; }
    }
    /// <summary>
    /// Dates in this class and in billQueryRequest are plain strings. Nothing here parses or checks
    /// them, so sender and receiver must agree on the format.
    /// </summary>
    public class billQueryBToUpload
    {
        public int uploadtype { get; set; }
        public int isContinue { get; set; }
        public string startdate { get; set; }
    }
    public class billQueryRequest
    {
        public string startdate { get; set; }
        public string enddate { get; set; }
    }
    /// <summary>
    /// Filters for bill and dish reports. Scalar fields narrow by table, bill, member, time window,
    /// shift and dish. The List&lt;int&gt; fields pmids, blids, shifts, cdids, rcids and ptids each
    /// let one filter take several values.
    /// </summary>
    public class billReportsRequests
    {
        public string StaffMeal { get; set; }
        public string omp_epid { get; set; }
        public int committype { get; set; }
        /// <summary>
        /// 菜品检索类型（0：菜品名称，1：菜品编号）
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public List<int> pmids { get; set; }
        public string tableno { get; set; }
        public string billno { get; set; }
        public string memberno { get; set; }
        /// <summary>
        /// starttime and endtime are strings, not DateTime values, so their format is not enforced
        /// here.
        /// </summary>
        public string starttime { get; set; }
        public string endtime { get; set; }
        public int shift { get; set; }
        public string epno { get; set; }
        public string dishesno { get; set; }
        public string dishesname { get; set; }
        public List<int> blids { get; set; }
        public string dnname { get; set; }
        public int dishesid { get; set; }
        public string practiceid { get; set; }
        public int dnid { get; set; }
        public int changnameflag { get; set; }
        /// <summary>
        /// Independent of the single shift field above. Setting one does not change the other.
        /// </summary>
        public List<int> shifts { get; set; }
        public int source { get; set; }
        public string computerip { get; set; }
        /// <summary>
        /// 营业类型 1.快餐账单 2.外卖账单
        /// </summary>
        public int businesstype { get; set; }
        /// <summary>
        /// 菜品种类
        /// </summary>
        public List<int> cdids { get; set; }
        /// <summary>
        /// ispractice  是否只中才有做法的菜 0：全部 1：只中才有做法
        /// </summary>
        public int ispractice { get; set; }
        /// <summary>
        /// 菜品分类
        /// </summary>
        public List<int> rcids { get; set; }
        /// <summary>
        /// 是否推荐菜（0：全部  1：是  2：否）
        /// </summary>
        public int isrecommend { get; set; }
        /// <summary>
        /// 是否为套餐菜品（0：全部 1：是 2：否）
        /// </summary>
        public int ispackageflag { get; set; }
        /// <summary>
        /// 查询模式（0：全部 1：团体点菜 2：会员点菜）
        /// </summary>
        public int querymode { get; set; }
        /// <summary>
        /// 门店类目
        /// </summary>
        public int storecategoryid { get; set; }
        /// <summary>
        /// 数据来源 0-自己创建
        /// </summary>
        public int datasource { get; set; }
        /// <summary>
        /// 套餐种类
        /// </summary>
        public int packageflag { get; set; }
        /// <summary>
        /// 菜品批次
        /// </summary>
        public List<int> ptids { get; set; }
    }
    public class billReportsDetailsRequests
    {
        public string billno { get; set; }
    }
    /// <summary>
    /// A bill print or preview request. The billtype values in its comment differ from those in
    /// getBillPrintReqClass.billtype.
    /// </summary>
    public class BillPrintRequests
    {
        /// <summary>
        /// 冲红或反结账标识 0-否 1-是
        /// </summary>
        public int invoiceRedOrNo { get; set; }
        public string billId { get; set; }
        public string billno { get; set; }
        public string computerip { get; set; }
        /// <summary>
        /// 0:打印 1:预览
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 0:中餐1:快餐
        /// </summary>
        public int billtype { get; set; }
        public string epno { get; set; }
        /// <summary>
        /// 小票类型 0正常打印 1补打印 2预打印
        /// </summary>
        public int printtype { get; set; }
        public int printlanguageid { get; set; }
        /// <summary>
        /// 手动打印时要求打印账单备注 1-打印 0-不打印
        /// </summary>
        public int printRemarkType { get; set; }

        /// <summary>
        /// 是否开启账单拆分 0-关闭 1-开启
        /// </summary>
        public int invoiceSplit { get; set; }

        /// <summary>
        /// A list of doubles that stays null unless assigned. Nothing in this class keeps it
        /// consistent with invoiceSplit.
        /// </summary>
        public List<double> splitPriceList { get; set; }
    }

    /// <summary>
    /// Bill data for a table: coupons, discount scheme, member details, expanded-discount settings,
    /// print options and deposit settings.
    /// </summary>
    public class billRequestClass
    {
        public List<couponsusedClass> couponsused { get; set; }
        public int savetype { get; set; }
        public string epno { get; set; }
        public string tableno { get; set; }
        public int dsid { get; set; }
        public string computerip { get; set; }
        public string memberphone { get; set; }
        public string memberno { get; set; }
        public string membername { get; set; }
        public string membergrade { get; set; }
        /// <summary>
        /// A long here but an int in checkOutPreviewClass.membertypeid. Copying from here to there
        /// needs an explicit cast, and values above int.MaxValue would not fit.
        /// </summary>
        public long membertypeid { get; set; }
        public string discountreason { get; set; }
        public int dstype { get; set; }
        public int memberpricetype { get; set; }
        public double reservebalance { get; set; }
        public string expandid { get; set; }
        public string expandtempletid { get; set; }
        public List<string> expanddishs { get; set; }
        public double expanddiscount { get; set; }
        public int preprint { get; set; }
        public int printlanguageid { get; set; }
        public int expandscope { get; set; }
        public int printmeituanallinpaycode { get; set; }

        public object discountInfos { get; set; }
        /// <summary>
        /// collect_deposit, deposittype and depositmoney also appear in mealmarkorderdishesClass,
        /// whose comments describe them. deposit_amount is a separate field from depositmoney.
        /// </summary>
        public int collect_deposit { get; set; }
        public double depositmoney { get; set; }
        public double deposit_amount { get; set; }
        public int deposittype { get; set; }


        public string programid { get; set; }
    }

    public class billShiftPrintRequest
    {
        public string epno { get; set; }
        public string billshiftid { get; set; }
        public string computerip { get; set; }
        public int ismang { get; set; }
        /// <summary>
        /// datatype=1历史 datatype=0当班
        /// </summary>
        public int datatype { get; set; }
    }

    /// <summary>
    /// Marks a table as in use by a staff number and a computer. useflag and useFlagNew are two
    /// independent ints.
    /// </summary>
    public class BillTableUsingRequestsClass
    {
        public string tableno { get; set; }

        public string group { get; set; }
        public string useepno { get; set; }
        public string computername { get; set; }
        public int useflag { get; set; }

        public string computerip { get; set; }
        public int useFlagNew { get; set; }
    }
    /// <summary>
    /// An edit of one buffet meal-mark row, identified by crowid, carrying both the new discount
    /// and olddiscount together with the reason and the granting staff number.
    /// </summary>
    public class BuffetMealmarkdishesEditRequestClass
    {
        public string tableno { get; set; }
        public string epno { get; set; }
        public string grantepno { get; set; }
        public string reason { get; set; }
        public int crowid { get; set; }
        public int num { get; set; }
        public double discount { get; set; }
        public int operationstatus { get; set; }
        public double olddiscount { get; set; }
        public int specialoffer { get; set; }
    }
    /// <summary>
    /// Edits a buffet table. Each buffetpeoplesEditClass entry gives one guest category with its
    /// head count and prices.
    /// </summary>
    public class buffetTablebillEditClass
    {
        public int status { get; set; }
        public string epno { get; set; }
        public string grantepno { get; set; }
        public string tableno { get; set; }
        public int member { get; set; }
        public string reason { get; set; }
        public List<buffetpeoplesEditClass> buffetpeoples { get; set; }
        public int iseditmealdishes { get; set; }
    }

    /// <summary>
    /// One guest category in a buffet edit: membernum guests of membertype, with price, pricea,
    /// memberprice and specialprice held as separate doubles.
    /// </summary>
    public class buffetpeoplesEditClass
    {
        public int mealmarkid { get; set; }
        public int membertype { get; set; }
        public int membernum { get; set; }
        public double price { get; set; }
        public double pricea { get; set; }
        public double memberprice { get; set; }
        public string membername { get; set; }
        public double specialprice { get; set; }
        public int specialoffer { get; set; }
    }

    public class buildBillReportB
    {
        public string startdate { get; set; }
        public string enddate { get; set; }
    }
    public class BusinessDailyRequests
    {
        /// <summary>
        /// 显示实收列
        /// </summary>
        public int IsViewReceiptAmount { get; set; }
        public List<int> blids { get; set; }
        public List<int> ptids { get; set; }
        public int querymode { get; set; }
        public int searchType { get; set; }
        public string beginTime { get; set; }
        public string endTime { get; set; }
        public string computerip { get; set; }
        public string ptname { get; set; }
        public string blidname { get; set; }

        public int businesstype { get; set; }
    }
    /// <summary>
    /// Has no members and no access modifier, so it is internal and visible only inside its
    /// assembly.
    /// </summary>
    class businessLocClass
    {

    }
    public class cancleOrderClass
    {
        public string resv_order { get; set; }
        public int status { get; set; }
        public string tableno { get; set; }
        public string epno { get; set; }
    }
    public class changePriceRequestsClass
    {
        public string billdetailedid { get; set; }
        public double price { get; set; }
        public string acceptuser { get; set; }
        public string createuser { get; set; }
    }
    public class ChangePwdRequest
    {
        public string oldPwd { get; set; }
        public string pwd { get; set; }
        public string epno { get; set; }
    }
    /// <summary>
    /// Uses public fields instead of properties, as do cleanTableClass, getCanPanOrderDishesClass
    /// and CouterBill. Code that reflects over properties alone will not see these values.
    /// </summary>
    public class ChangeTableClass
    {
        public string epno;
        public string tableno;
        public string changetableno;
        public int isplot;
    }
    /// <summary>
    /// Used for both pre-checkout and checkout. It bundles three nested objects: opentablereq
    /// (fastfoodnoCls), orderdishesreq (disheslistClass) and checkoutreq (CheckOutRequest). Beside
    /// them sit the discount, coupon, member and expanded-discount fields also found in
    /// billRequestClass.
    /// </summary>
    public class checkOutPreviewClass
    {

        /// <summary>
        /// Backs channels and starts at 1, so a request that never sets channels reports 1, which
        /// the channels comment lists as offline.
        /// </summary>
        private int _channels = 1;
        /// <summary>
        /// 预结账str组装
        /// </summary>
        public string paydate { get; set; }
        /// <summary>
        /// 1:预结账 2:结账
        /// </summary>
        public int previewOrCheckout { get; set; }
        public string tableno { get; set; }
        public string epno { get; set; }
        /// <summary>
        /// 账单id
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }
        public string computerip { get; set; }
        public double packing { get; set; }
        public int menuid { get; set; }
        public string dningtype { get; set; }
        public int dsid { get; set; }
        public int dstype { get; set; }
        public string discountreason { get; set; }
        public List<couponsusedClass> couponsused { get; set; }
        public int memberpricetype { get; set; }
        public string memberno { get; set; }
        public string membername { get; set; }
        public string membergrade { get; set; }
        //[DISP_VIP作业-171] 接口参数增加会员类型表id
        public int membertypeid { get; set; }
        public string memberphone { get; set; }
        public double reservebalance { get; set; }
        public List<string> expanddishs { get; set; }
        public double expanddiscount { get; set; }
        public int expandscope { get; set; }
        public string expandid { get; set; }
        public string expandtempletid { get; set; }

        /// <summary>
        /// notype=1是做法价格变更后的预结账标识
        /// </summary>
        public int notype { get; set; }

        public fastfoodnoCls opentablereq { get; set; }
        public disheslistClass orderdishesreq { get; set; }
        /// <summary>
        /// Fully qualified because CheckOutRequest belongs to the SettleAccounts namespace, not to
        /// Requests.
        /// </summary>
        public PelvaVia.Catering.Models.SettleAccounts.CheckOutRequest checkoutreq { get; set; }
        /// <summary>
        /// 渠道 1.线下 2餐厅外卖
        /// </summary>
        public int channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        /// <summary>
        /// Typed as object here too, the same as in AlreadyOrderRequestClass and billRequestClass.
        /// </summary>
        public object discountInfos { get; set; }
        /// <summary>
        /// mode 1-优先指定 2-权重【暂没使用】
        /// </summary>
        public int operationMode { get; set; }
        /// <summary>
        /// 指定执行顺序【暂没使用】
        /// </summary>
        public List<int> billDiscountlist { get; set; }
    }
    /// <summary>
    /// A dish order: member, the MenuClass entries in dishesList, and wholenote.
    /// checkOutPreviewClass nests it as orderdishesreq.
    /// </summary>
    public class disheslistClass
    {

        public int member { get; set; }
        public List<MenuClass> dishesList { get; set; }
        public string wholenote { get; set; }
    }
    public class fastfoodnoCls
    {
        public string fastfoodno { get; set; }
        /// <summary>
        /// Has no initializer, so it starts at 0, unlike DishesMenuRequestsClass.staffmealflag,
        /// which starts at 1.
        /// </summary>
        public int staffmealflag { get; set; }
        public int member { get; set; }
    }
    public class cleanTableClass
    {
        public string epno;
        public string tableno;
    }
    /// <summary>
    /// changetableno is a list here, so one request names several target tables. ChangeTableClass
    /// takes a single string.
    /// </summary>
    public class CopyTableRequest
    {
        public string epno { get; set; }
        public string tableno { get; set; }
        public List<string> changetableno { get; set; }
        public string grantepno { get; set; }
        public int isprint { get; set; }
    }
    /// <summary>
    /// One coupon applied to a bill: the member, coupon and template, the dish line it applies to
    /// with price, practice and topping, and useid tying it to a member trade.
    /// </summary>
    public class couponsusedClass
    {
        public int backType { get; set; }
        public string memberno { get; set; }
        public string couponid { get; set; }
        public string dishesno { get; set; }
        public double price { get; set; }
        public string practice { get; set; }
        public string topping { get; set; }
        public string billdetailedid { get; set; }
        public string templateid { get; set; }
        /// <summary>
        /// serialno of the member trade that used the coupon
        /// </summary>
        public string useid { get; set; }
        /// <summary>
        /// Returns a shallow copy made by MemberwiseClone. Every field is an int, double or string,
        /// and strings cannot change in place, so editing the copy's properties leaves the original
        /// untouched. The result is typed object, so callers cast it back to couponsusedClass.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    public class CustomerPrintClass
    {
        public string tableno { get; set; }
        public string epno { get; set; }
        public string computerIp { get; set; }
    }
    public class databaseClass
    {
        public string epno { get; set; }
        public string executesql { get; set; }
        /// <summary>
        /// 1查询
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 0排菜默认连接 1跑菜默认连接
        /// </summary>
        public int requesttype { get; set; }
    }
    public class DeleteUserQuickKeysRequest
    {
        public string epno { get; set; }
    }
    /// <summary>
    /// Groups a discount result: the promotions that applied, a price summary, the dishes involved
    /// in promotions_dishs, and discount_obj_pz of type discountobjpzClass.
    /// </summary>
    public class discountInfosClass
    {
        public List<promotions> promotions { get; set; }
        public summary summary { get; set; }
        public discountobjpzClass discount_obj_pz { get; set; }
        public List<promotions_dishs> promotions_dishs { get; set; }
    }
    public class promotions_dishs
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 原始价格
        /// </summary>
        public double orgprice { get; set; }
    }
    public class promotions
    {
        /// <summary>
        /// 子优惠减免后总价
        /// </summary>
        public double promoDiscountPrice { get; set; }
        public string pid { get; set; }
        /// <summary>
        /// 规则名称
        /// </summary>
        public string rule_name { get; set; }
        /// <summary>
        /// 优惠是否可以叠加（允许跟其他优惠同时使用） 1可叠加 0不可叠加
        /// </summary>
        public int operation_mode { get; set; }
    }
    /// <summary>
    /// Three prices as doubles with no link between them. Nothing in the class derives one from
    /// another.
    /// </summary>
    public class summary
    {
        /// <summary>
        /// 原始总价
        /// </summary>
        public double total_price { get; set; }
        /// <summary>
        /// 打折后总价【包含红包】
        /// </summary>
        public double promo_price { get; set; }
        /// <summary>
        /// 折扣优惠总额【不包含红包】
        /// </summary>
        public double promo_discount { get; set; }
    }
    /// <summary>
    /// Bundles a dish transfer, a dish return and a list of free-dish remarks in one object. Each
    /// part is null unless set.
    /// </summary>
    public class dishhandleClass
    {
        public dishesOutRequestsClass transferDishesReq { get; set; }
        public backDishesRequestsClass backDishesReq { get; set; }
        public List<GiveRemarkRequestsClass> freeDishesReqList { get; set; }
    }
    /// <summary>
    /// dishhandletype is static, so one value is shared by every user of the class in the process,
    /// not stored per instance. Each read sees the last write from anywhere.
    /// </summary>
    public class dishhandletypeClass
    {
        public static int dishhandletype { get; set; }
    }
    /// <summary>
    /// Bundles five requests in one object: a dish return, free-dish remarks, a cancelled repeat
    /// order, line discounts and a checkout preview. Each is null unless set.
    /// </summary>
    public class FreeOrBackOrOrderClass
    {
        public backDishesRequestsClass backDishesReq { get; set; }
        public List<GiveRemarkRequestsClass> freeDishesReqList { get; set; }
        public CancleBuyAgain cancleBuyAgainReq { get; set; }
        public List<discountDishesClass> discountDishesReq { get; set; }
        public checkOutPreviewClass checkOutPreviewReq { get; set; }
    }
    /// <summary>
    /// billtype here means new versus old layout, per its comment. BillPrintRequests uses the same
    /// name with different meanings.
    /// </summary>
    public class getBillPrintReqClass
    {
        public string billno { get; set; }
        public string tableno { get; set; }
        public string computerip { get; set; }
        /// <summary>
        /// 类型 0 打印 1预览
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 账单类型 0新版 1老版
        /// </summary>
        public int billtype { get; set; }
        public string epno { get; set; }
    }

    public class getCanPanOrderDishesClass
    {
        public string computerip;
        public string tableno;
    }

    public class getDate
    {
        public int searchtype { get; set; }
        public int uploadtype { get; set; }
    }
    public class GetLanguageInfo
    {
        public int languageid { get; set; }
        public string langname { get; set; }
        /// <summary>
        /// 语种
        /// </summary>
        public string language { get; set; }
        /// <summary>
        /// 国家
        /// </summary>
        public string country { get; set; }
    }
    public class GetMenuRequests
    {
        public int ptid { get; set; }
        public string time { get; set; }
    }
    /// <summary>
    /// Counter checkout for a bill by billid. appPayInAdvanceOrder is a property here but a public
    /// field in fastFoodCounterCheckoutClass.
    /// </summary>
    public class CouCheckoutClass
    {
        /// <summary>
        /// 预点单结账流程标识
        /// </summary>
        public int appPayInAdvanceOrder { get; set; }
        public string epno { get; set; }
        /// <summary>
        /// 账单id
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        public int passages { get; set; }
        public int closeaccountsrefunt { get; set; }
        public string computerip { get; set; }
    }
    /// <summary>
    /// Counter checkout by table and bill number. appPayInAdvanceOrder is declared as a public
    /// field, not a property, so property-only reflection skips it.
    /// </summary>
    public class fastFoodCounterCheckoutClass
    {
        /// <summary>
        /// 预点单结账流程标识
        /// </summary>
        public int appPayInAdvanceOrder;
        public string epno { get; set; }
        public string grantepno { get; set; }
        public int payshift { get; set; }
        public string tableno { get; set; }
        public string billno { get; set; }
        public string computerip { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// 0 内部消费 1外带 2团队
        /// </summary>
        public int dningtype { get; set; }
        public int closeaccountsrefunt { get; set; }
        /// <summary>
        /// The same int name, passages, also appears in CouCheckoutClass and
        /// insertRefundRecorditem.
        /// </summary>
        public int passages { get; set; }//优惠类型
    }

    /// <summary>
    /// Public fields: bill number, jecou as a double, and paydate as a string.
    /// </summary>
    public class CouterBill
    {
        public string billno;
        public double jecou;
        public string paydate;
    }
    public class discountDishesRequestsClass
    {
        public double discount { get; set; }
        public string billdetailedId { get; set; }
        public string discountreason { get; set; }
        public int dicounttype { get; set; }
        public string grantUser { get; set; }
        public string freeUser { get; set; }
    }
    //优惠视图
    public class DiscountSchemeRequest
    {
        //是否是会员点单后的优惠方案
        public int guestflag { get; set; }
        //会员号【当客人端点了会员后的优惠视图，会员此字段有值】
        public string guestno { get; set; }
        //餐台编号
        public string tableno { get; set; }
        //工号
        public string epno { get; set; }
    }
    /// <summary>
    /// orderDishBackFlag is nullable, so null is a state of its own, separate from the 0 (return)
    /// and 1 (add) in its comment. Reading it needs HasValue or a null check.
    /// </summary>
    public class DishesMenuRequestsClass
    {
        public string tableno { get; set; }
        public string computerip { get; set; }
        public string resv_order { get; set; }
        public string epno { get; set; }
        public int dningtype { get; set; }
        /// <summary>
        /// 0 为退菜 1为补菜
        /// </summary>
        public Nullable<Int32> orderDishBackFlag { get; set; }
        /// <summary>
        /// Starts at 1, the normal-menu value in the staffmealflag comment. Only callers that want
        /// the staff menu need to change it, to 4.
        /// </summary>
        private Int32 _staffmealflag = 1;
        /// <summary>
        /// 是否是员工菜谱 1正常 4员工菜
        /// </summary>
        public int staffmealflag { get { return _staffmealflag; } set { _staffmealflag = value; } }
    }
    /// <summary>
    /// Moves dish lines from sourceTableNo to targetTableNo. Each transferDishes entry names a bill
    /// line and the count and czcount to move.
    /// </summary>
    public class dishesOutRequestsClass
    {
        public int isPlot { get; set; }
        public string sourceTableNo { get; set; }
        public string targetTableNo { get; set; }
        public string epNo { get; set; }
        public List<transferDishes> transferdishes { get; set; }
    }

    public class transferDishes
    {
        public string billdetailedid { get; set; }
        public double count { get; set; }
        public double czcount { get; set; }
    }
    /// <summary>
    /// Requests package details by pdid for a table, with sellflag and dningtype values given in
    /// its comments.
    /// </summary>
    public class dishesPackRequestsClass
    {
        public int pdid { get; set; }
        public string tableno { get; set; }
        // 1快餐 2外卖
        public int sellflag { get; set; }
        // 下单类型0 内部 1外带 2团体
        public int dningtype { get; set; }
    }

    public class dishesPracticeRequestsClass
    {
        public string dishesno { get; set; }
    }
    public class dishesRequestClass
    {
        public int rcid { get; set; }
        public int ptid { get; set; }
        public string time { get; set; }
    }
    public class DishestypeRequestsClass
    {
        public int isAll { get; set; }
        public string tableNo { get; set; }
    }
    /// <summary>
    /// Bill search with paging. page and limit have no defaults, so an unset limit is 0. ptids is a
    /// single string here, unlike the List&lt;int&gt; ptids in the report requests.
    /// </summary>
    public class GetBillClass
    {
        public string epno { get; set; }
        public int payshift { get; set; }
        public string paydate { get; set; }
        public string tableno { get; set; }
        public string billno { get; set; }
        public string memberno { get; set; }
        public string paytype { get; set; }
        public string ptids { get; set; }
        public int page { get; set; }
        public int limit { get; set; }
        public string tableName { get; set; }
        /// <summary>
        /// 实收金额查询最小
        /// </summary>
        public double minprice { get; set; }
        /// <summary>
        /// 实收金额查询最大
        /// </summary>
        public double maxprice { get; set; }
    }

    /// <summary>
    /// datatype here uses 1, 0 and 4 as listed in its comment. billShiftPrintRequest.datatype uses
    /// 1 and 0 with other meanings.
    /// </summary>
    public class getShiftPaymentInfoRequest
    {
        public string epno { get; set; }
        public string billshiftid { get; set; }
        /// <summary>
        /// 1 网络 0 本地 4 穿透
        /// </summary>
        public int datatype { get; set; }
    }
    /// <summary>
    /// Holds the same key fields as SetUserQuickKeysRequest, plus epid and pvname. Modifiers and
    /// keys are both plain strings.
    /// </summary>
    public class GetUserQuickKeysResquest
    {
        public string epid { get; set; }
        public string epno { get; set; }
        public string keymodifiers { get; set; }
        public string quickkeys { get; set; }
        public string pvno { get; set; }
        public string pvname { get; set; }
    }
    /// <summary>
    /// A staff number plus a list of refund records. Each record carries payment method, amount,
    /// on-account details, member details and serialno.
    /// </summary>
    public class insertRefundRecordClass
    {
        public string epno { get; set; }
        public List<insertRefundRecorditem> list { get; set; }//优惠信息list
    }
    public class insertRefundRecorditem
    {
        public string billno { get; set; }
        public int refundtype { get; set; }
        public int pmid { get; set; }
        public int pmtype { get; set; }
        /// <summary>
        /// 优惠信息金额
        /// </summary>
        public double amount { get; set; }
        /// <summary>
        /// 挂账公司
        /// </summary>
        public string gzcompany { get; set; }
        /// <summary>
        /// 挂账相关负责人
        /// </summary>
        public string gzcustom { get; set; }
        /// <summary>
        /// 挂账联系人电话
        /// </summary>
        public string gzphone { get; set; }
        public string memberno { get; set; }
        public string memberphone { get; set; }
        public string membername { get; set; }
        /// <summary>
        /// 买单会员类型
        /// </summary>
        public string membertype { get; set; }
        /// <summary>
        /// 优惠编号
        /// </summary>
        public string serialno { get; set; }
        public string remark { get; set; }
        public int passages { get; set; }
    }
    /// <summary>
    /// Joins tables by id in jointableidlist under groupno, with type as an int flag.
    /// </summary>
    public class JoinTableRequests
    {
        public string epno { get; set; }
        public int groupno { get; set; }
        public List<string> jointableidlist { get; set; }
        public int type { get; set; }
    }

    public class deleteDishesList
    {
        public List<KCdeletedishesClass> deleteDishesListReq { get; set; }
    }
    /// <summary>
    /// price, count and packageflag are strings, not numbers, so readers must parse them. For
    /// example, packageflag arrives as the text 1 for a package.
    /// </summary>
    public class KCdeletedishesClass
    {
        public string epno { get; set; }
        public string dishesid { get; set; }
        public string dishesname { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string price { get; set; }
        /// <summary>
        /// 删除数量
        /// </summary>
        public string count { get; set; }
        /// <summary>
        /// 是否是套餐 0为 非套餐 1 为套餐
        /// </summary>
        public string packageflag { get; set; }
        /// <summary>
        /// k厨的机器编号
        /// </summary>
        public string deviceno { get; set; }
    }
    /// <summary>
    /// specialeventsNos is one string of ids joined by commas, so two ids a and b arrive as a,b.
    /// </summary>
    public class logisticsdayendClass
    {
        public string epno { get; set; }
        public int isend { get; set; }
        public string id { get; set; }
        /// <summary>
        /// 特殊事件 uid格式 逗号隔开
        /// </summary>
        public string specialeventsNos { get; set; }
    }

    /// <summary>
    /// Places an order for a buffet table from a device, with the three deposit fields described in
    /// its comments.
    /// </summary>
    public class mealmarkorderdishesClass
    {
        public string epno { get; set; }
        public string tableno { get; set; }
        public int devicetype { get; set; }
        /// <summary>
        /// 是否下单收押
        /// </summary>
        public int collect_deposit { get; set; }
        /// <summary>
        /// 押金类型
        /// </summary>
        public int deposittype { get; set; }
        /// <summary>
        /// 押金实收金额
        /// </summary>
        public double depositmoney { get; set; }
    }

    public class mealmarktablestatusClass
    {
        public string tableno { get; set; }
        public int handletype { get; set; }
    }
    /// <summary>
    /// category takes 0 to 5 as its comment lists. MembershipTagDeleteOrAddClass and
    /// MembershipTagPageClass use the same int field.
    /// </summary>
    public class MembershipTagClass
    {
        public string cno { get; set; }
        /// <summary>
        /// 标签分类：全部0 会员1 入场2 退菜3 预订4 开台5
        /// </summary>
        public int category { get; set; }
    }
    public class MembershipTagDeleteOrAddClass
    {
        public string cno { get; set; }
        public List<string> tags { get; set; }
        /// <summary>
        /// 标签分类：0全部 1会员 2入场 3退菜 4预订 5开台
        /// </summary>
        public int category { get; set; }
    }

    public class MembershipTagPageClass
    {
        public string cno { get; set; }
        public int category { get; set; }
        public int page { get; set; }
    }
    /// <summary>
    /// Preview-print data for a table: dish list, ids, device, computer and staff number, plus the
    /// summed price of added dishes in dishestotalprice.
    /// </summary>
    public class previewlistPrintClass
    {
        public string tableNo { get; set; }
        public string infokey { get; set; }
        public string ptid { get; set; }
        public int menuid { get; set; }
        public int member { get; set; }
        //设备编号
        public string deviceno { get; set; }
        public string orderid { get; set; }
        public List<placeOrderClassList> dishesList { get; set; }
        public int rpdid { get; set; }


        public string computerip { get; set; }
        public string epno { get; set; }
        /// <summary>
        /// 加购菜品总价
        /// 第42个字段
        /// </summary>
        public double dishestotalprice { get; set; }
    }
    public class printDishesSummaryClass
    {
        /// <summary>
        /// 打印菜品汇总
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 工号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 是否打印 0 为不打印 1 为打印
        /// </summary>
        public int isPrint { get; set; }
        /// <summary>
        /// 打印机ip
        /// </summary>
        public string computerIp { get; set; }
    }
    public class PrinterClass
    {
        public List<string> computerip { get; set; }
    }
    public class printerShiftSummaryRequest
    {
        public string epno { get; set; }
        public string computerip { get; set; }
    }
    public class QrPayOrderCancelRequest
    {
        public string billNo { get; set; }
    }
    public class ReportPrintLogRequest
    {
        public string pdguid { get; set; }
        public string pibguid { get; set; }
        public string printerinfoid { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
    }
    /// <summary>
    /// printerinfoid is an int, while printerType is a string even though its comment lists 1 and
    /// 2. printerType therefore compares as text, so "1" is not the number 1.
    /// </summary>
    public class reprintingClass
    {
        /// <summary>
        /// id为0表示收银机器 大于0表示厨房
        /// </summary>
        public int printerinfoid { get; set; }
        /// <summary>
        /// 打印机类型（1=收银机，2=厨房）
        /// </summary>
        public string printerType { get; set; }
    }
    /// <summary>
    /// This is the one class in the file marked [Serializable]. Serializers that require that
    /// attribute, such as BinaryFormatter, reject the other classes here.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 外卖单销单，外卖单退单都走此一个接口
    /// </summary>
    public class ReSendDelivery
    {
        public string orderid { get; set; }
        public int deliveryType { get; set; }
        /// <summary>
        ///  操作类型
        ///  type=3 代表外卖退单
        /// </summary>
        public int type { get; set; }
    }
    /// <summary>
    /// Saves quick keys for a staff number: modifiers and keys as strings, with pvno.
    /// </summary>
    public class SetUserQuickKeysRequest
    {
        public string epno { get; set; }
        public string keymodifiers { get; set; }
        public string quickkeys { get; set; }
        public string pvno { get; set; }
    }
    /// <summary>
    /// Handles a take-out section back operation. atype picks one of the four actions listed in its
    /// comment, and orderid identifies the order.
    /// </summary>
    public class TakeOutFoodSectionBackClass
    {
        /// <summary>
        /// 0：取消会员    1：取消优惠  2：生成取消单餐台号前面+？ 3：生成退单餐台号后面+#
        /// </summary>
        public int atype { get; set; }
        public string orderid { get; set; }
        /// <summary>
        /// operaType = 0、1、3的时候此字段必须为空
        /// </summary>
        public string outorderid { get; set; }
        /// <summary>
        /// fromType = 1的时候有值，其他时候都为空
        /// </summary>
        public string refundId { get; set; }
    }
}
