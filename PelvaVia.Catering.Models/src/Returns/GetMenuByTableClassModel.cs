using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Requests;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 获取账单信息
    /// </summary>
    public class GetMenuByTableModelList : ApiModel
    {/// <summary>
        /// 菜单返回信息
        /// </summary>
        public List<getMenuByTableModel> list { get; set; }
        /// <summary>
        /// Sold-out dishes returned together with the bill lists.
        /// </summary>
        public List<getGqlist> gqlist { get; set; }
    }
    //点此处在线点单用
    public class GetMenuByTableClassModelList : ApiModel
    {/// <summary>
        /// 菜单返回信息
        /// </summary>
        public List<getMenuByTableModel> list { get; set; }
        /// <summary>
        /// Marketing items already applied to the bill. Bill-level copies of these also live on
        /// getMenuByTableModel.
        /// </summary>
        public List<PaymentListItem> paymentlist { get; set; }
        /// <summary>
        /// 账单已使用的券明细
        /// </summary>
        public List<couponsusedClass> couponsused { get; set; }
    }

    /// <summary>
    /// A saved member price preview for a bill. The preview itself is stored as a JSON string in
    /// previewjson.
    /// </summary>
    public class getMenuByTableModel_memberpreviewList
    {
        public string previewid { get; set; }
        public string billid { get; set; }
        public string memberno { get; set; }
        public string previewjson { get; set; }
        /// <summary>
        /// serialno of the member trade the preview belongs to
        /// </summary>
        public string serialno { get; set; }
    }

    /// <summary>
    /// A full table bill: fees, discounts, member data, coupon prices, deposit state and the dish
    /// lines. Clone makes a copy of it.
    /// </summary>
    public class getMenuByTableModel
    {
        /// <summary>
        /// Coupons that came back from an online dish return. Clone does not deep-copy this list,
        /// so the copy shares it.
        /// </summary>
        public List<PelvaVia.Catering.Models.Requests.couponsusedClass> backcouponlist { get; set; } //在线退菜原返回的券
        public List<getMenuByTableMenuListItem> backdisheslist { get; set; }//在线退菜原返回的菜

        public List<getMenuByTableModel_memberpreviewList> memberpreviewList { get; set; }

        /// <summary>
        /// Deposit balance still held for the bill.
        /// </summary>
        public double reservebalance { get; set; }//预付金余额

        public double owedamount { get; set; }//欠款金额

        public int menuid { get; set; }
        /// <summary>
        /// 菜谱名称
        /// </summary>
        public string menuName { get; set; }
        /// <summary>
        /// 桌台号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tablename { get; set; }
        /// <summary>
        /// 茶位费
        /// </summary>
        public double teaamount { get; set; }
        /// <summary>
        /// 茶位费名称
        /// </summary>
        public string teaname { get; set; }
        /// <summary>
        /// 最低消费
        /// </summary>
        public double lowest { get; set; }
        /// <summary>
        /// 服务费名称
        /// </summary>
        public string servicename { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public double serviceamount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public double freeamount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public double discountamount { get; set; }
        /// <summary>
        /// 改价金额
        /// </summary>
        public double changeamount { get; set; }
        /// <summary>
        /// 手动改价
        /// </summary>
        public double handlechangeamount { get; set; }
        /// <summary>
        /// Reason for the small-change rounding adjustment, if any.
        /// </summary>
        public string smallchangereason { get; set; }
        /// <summary>
        /// 是否点过加菜  0为未点过，1已点过
        /// </summary>
        public int orderChangeFlag { get; set; }
        /// <summary>
        /// 会员数
        /// </summary>
        public int member { get; set; }
        /// <summary>
        /// 就餐桌数
        /// </summary>
        public int tables { get; set; }
        /// <summary>
        /// 账单ID
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// 账单号
        /// </summary>
        public string billno { get; set; }

        /// <summary>
        /// 挂账请市表唯一编码 
        /// </summary>
        public int discountid { get; set; }
        /// <summary>
        /// 0 是免单 1 是 挂账 2 自定义折扣 3 免收服务费  //4 市别折扣   //5代客预定  //6享受套餐
        /// </summary>
        public int dstype { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string discountname { get; set; }

        /// <summary>
        /// 折扣 0 是免单 1 是 挂账 //2 是自定义折扣 //3 免收服务费 //4市别折扣  // 5代客预定  // 6享受套餐
        /// </summary>
        public double dicountamount { get; set; }
        /// <summary>
        /// 特价菜折扣
        /// </summary>
        public double specialoffer { get; set; }
        /// <summary>
        /// 整单折扣
        /// </summary>
        public double discountscheme { get; set; }
        /// <summary>
        /// 账单消费金额
        /// </summary>
        public double totalconsume { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public double consume { get; set; }
        /// <summary>
        /// 非消费金额
        /// </summary>
        public double noconsume { get; set; }
        /// <summary>
        /// 服务员ID
        /// </summary>
        public int useepid { get; set; }
        /// <summary>
        /// 服务员名称
        /// </summary>
        public string useepname { get; set; }
        /// <summary>
        /// 服务员编号
        /// </summary>
        public string useepno { get; set; }
        /// <summary>
        /// 服务员电话
        /// </summary>
        public string useepphone { get; set; }
        /// <summary>
        /// 服务员头像
        /// </summary>
        public string useepphoto { get; set; }
        /// <summary>
        /// 0 是未打印  1 是已打印
        /// </summary>
        public int printflag { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>
        public int printlines { get; set; }
        /// <summary>
        /// 付款次数
        /// </summary>
        public int paylines { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 会员价格
        /// </summary>
        public double memberprice { get; set; }
        /// <summary>
        /// 会员编码
        /// </summary>
        public string memberno { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 会员类型id
        /// </summary>
        public long membertypeid { get; set; }
        /// <summary>
        /// 折扣原因
        /// </summary>
        public string discountreason { get; set; }
        /// <summary>
        /// 会员类型
        /// 0 会员
        /// 1 储值
        /// 2 挂账
        /// 3 消费金额
        /// </summary>
        public string membertype { get; set; }
        /// <summary>
        /// 会员价格
        /// </summary>
        public int vippriceflag { get; set; }
        /// <summary>
        /// 菜谱列表
        /// </summary>
        public List<getMenuByTableMenuListItem> list { get; set; }
        /// <summary>
        /// 会员互斥
        /// </summary>
        public string mutualpmid { get; set; }
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string memberphone { get; set; }
        /// <summary>
        /// 会员价格
        /// </summary>
        public int memberpricetype { get; set; }

        /// <summary>
        /// The coupon and marketing prices below default to -1, so -1 means "not set" and 0 is a
        /// real zero. Check for -1 before adding these into totals.
        /// </summary>
        private double _alipayprice = -1;
        /// <summary>
        /// 口碑营销消费总金额？
        /// </summary>
        public double alipayprice {
            // Returns -1 until a value has been assigned.
            get { return this._alipayprice; }
            set { this._alipayprice = value; }
        }
        /// <summary>
        /// Starts at -1 (not set), like alipayprice.
        /// </summary>
        private double _couponsprice = -1;
        /// <summary>
        /// 口碑代金券抵消费用？（口碑营销优惠）
        /// </summary>
        public double couponsprice
        {
            get { return this._couponsprice; }
            set { this._couponsprice = value; }
        }

        /// <summary>
        /// Starts at -1 (not set).
        /// </summary>
        private double _membercouponsprice = -1;
        /// <summary>
        /// 会员优惠券抵消费用？（会员营销优惠）
        /// </summary>
        public double membercouponsprice
        {
            get { return this._membercouponsprice; }
            set { this._membercouponsprice = value; }
        }

        /// <summary>
        /// The field name differs from the property name integralcashprice. Serialization uses the
        /// property name.
        /// </summary>
        private double _memberintegralprice = -1;
        /// <summary>
        /// 会员积分抵消费用（会员积分抵现优惠）
        /// </summary>
        public double integralcashprice
        {
            get { return this._memberintegralprice; }
            set { this._memberintegralprice = value; }
        }

        /// <summary>
        /// Starts at -1 (not set).
        /// </summary>
        private double _papercouponsprice = -1;
        /// <summary>
        /// 纸质优惠券（电子纸质优惠）
        /// </summary>
        public double papercouponsprice
        {
            get { return this._papercouponsprice; }
            set { this._papercouponsprice = value; }
        }

        /// <summary>
        /// Starts at -1 (not set).
        /// </summary>
        private double _otherdiscountprice = -1;
        /// <summary>
        /// 其它折扣
        /// </summary>
        public double otherdiscountprice
        {
            get { return this._otherdiscountprice; }
            set { this._otherdiscountprice = value; }
        }
        /// <summary>
        /// Starts at -1 (not set).
        /// </summary>
        private double _tiktokcouponsprice = -1;
        /// <summary>
        /// 抖音代金券？
        /// </summary>
        public double tiktokcouponsprice
        {
            get { return this._tiktokcouponsprice; }
            set { this._tiktokcouponsprice = value; }
        }

        /// <summary>
        /// 付屏微下单账单消费金额
        /// </summary>
        public double FuPingWeiXiaDanConsumeOld { get; set; }
        /// <summary>
        /// 判断是否是付屏账单数据 1是
        /// </summary>
        public int FuPingDataSource { get; set; }

        /// <summary>
        /// 是否收预付金
        /// </summary>
        public int FuPingIsCollectDeposit { get; set; }

        /// <summary>
        /// 付款项list
        /// </summary>
        public List<setPayMentItem> setPayMentListItem { get; set; }

        /// <summary>
        /// 付款信息
        /// </summary>
        public string payinfo { get; set; }

        /// <summary>
        /// 尚欠金额
        /// </summary>
        public double ShangQianJe { get; set; }

        /// <summary>
        /// 记录是否享受会员优惠用券的优惠
        /// </summary>
        public int memberconsumecouponflag { get; set; }
        /// <summary>
        /// 记录是否享受会员优惠用會員的優惠
        /// </summary>
        public int memberconsumeacreditflag { get; set; }

        /// <summary>
        /// 收款方式ID列表
        /// </summary>
        public List<int> acreditpaymentmethod { get; set; }
        /// <summary>
        /// 记录优惠券比例优惠后的金额
        /// </summary>
        public double memberconsumecouponprice { get; set; }
        /// <summary>
        /// 记录会员积分比例优惠后的金额
        /// </summary>
        public double memberconsumeacreditprice { get; set; }
        /// <summary>
        /// 记录传菜券优惠后是否超限
        /// </summary>
        public int memberconsumecouponoutflag { get; set; }
        /// <summary>
        /// 记录会员积分是否超限
        /// </summary>
        public int memberconsumeacreditoutflag { get; set; }
        /// <summary>
        /// 拓展优惠使用编号
        /// </summary>
        public string expandid { get; set; }
        /// <summary>
        /// 拓展优惠模板编号
        /// </summary>
        public string expandtempletid { get; set; }

        /// <summary>
        /// 拓展优惠折扣
        /// </summary>
        public double expanddiscount { get; set; }

        /// <summary>
        /// 拓展优惠折扣范围0菜品 1整单
        /// </summary>
        public int expandscope { get; set; }

        /// <summary>
        /// 折扣菜品
        /// </summary>
        public List<string> expanddishs { get; set; }
        /// <summary>
        /// 餐盒费
        /// </summary>
        public double packing { get; set; }
        /// <summary>
        /// 差价
        /// </summary>
        public double priceDiff { get; set; }

        /// <summary>
        /// 再来一单优惠　
        /// </summary>
        public double buyagainsale { get; set; }
        /// <summary>
        /// 缺菜退款金额
        /// </summary>
        public double lackamount { get; set; }

        /// <summary>
        /// 账单就餐类型1 堂食，0外卖
        /// </summary>
        public int dningtype { get; set; }

        /// <summary>
        /// 美团快餐编号
        /// </summary>
        public string fastfoodno { get; set; }

        /// <summary>
        /// 账单打印公示
        /// </summary>
        public int notype { get; set; }

        /// <summary>
        /// 新拓展优惠使用总优惠碧
        /// </summary>
        public double expandsale { get; set; }

        /// <summary>
        /// 整张账单免单原因
        /// </summary>
        public string freeremark { get; set; }

        /// <summary>
        ///  已对该账单操作的支付宝营销项列表
        /// </summary>
        public List<PaymentListItem> paymentlist { get; set; }

        /// <summary>
        /// 账单已使用的券明细
        /// </summary>
        public List<couponsusedClass> couponsused { get; set; }
        /// <summary>
        /// 打赏金额
        /// </summary>
        public double gratuity { get; set; }
        /// <summary>
        /// 已产生的冲正积分的抵现金额
        /// </summary>
        public double ticktimeoutprice { get; set; }

        /// <summary>
        /// 出单是否弹框
        /// </summary>
        public int tickdelay { get; set; }
        /// <summary>
        /// 账单是否有会员
        /// </summary>
        public int membershipflag { get; set; }
        /// <summary>
        /// 存储美团赠送的客单价指定会员ID
        /// </summary>
        public long meituanAllinPayId { get; set; }
        /// <summary>
        /// 账单上批量折扣，等于页面个菜品的折扣总和
        /// </summary>
        public string orderBenefitFlag { get; set; }

        /// <summary>
        /// 第三方质量优惠（如表示美团折扣）能否菜品对应折扣类型/折扣原因id
        /// </summary>
        public object discountInfos { get; set; }

        //预付金
        #region  预付金
        /// <summary>
        /// 预付金
        /// </summary>
        public double deposit { get; set; }


        /// <summary>
        /// 支付方式优惠ID（使用于点餐界面查询账单，付款方式优惠）
        /// </summary>
        public List<int> billDiscountlist { get; set; }
        /// <summary>
        /// 预付金状态 2已抵扣 1已收款
        /// </summary>
        public int collect_deposit { get; set; }
        /// <summary>
        /// 桌台设置预付金类型0 不收 1 按桌台收 2按人数收
        /// </summary>
        public int deposittype { get; set; }


        /// <summary>
        /// 预付金
        /// </summary>
        public double depositmoney { get; set; }

        /// <summary>
        /// 预付金金额
        /// </summary>
        public double deposit_amount { get; set; }
        /// <summary>
        /// 需要支付预付金
        /// </summary>
        public int isNeedDeposit { get; set; }


        /// <summary>
        /// 1未开预付金，2已开预付金
        /// </summary>
        public int deposit_status { get; set; }
        #endregion

        /// <summary>
        /// Applied promotion entries. Clone does not deep-copy this list, so the copy shares it
        /// with the original.
        /// </summary>
        public List<benefitList> benefitList { get; set; }

        /// <summary>
        /// Copies the bill. The value fields are copied and four lists get new lists with cloned
        /// items: dishes, set payments, marketing items and coupons used. Every other list or
        /// object (backcouponlist, backdisheslist, memberpreviewList, benefitList,
        /// acreditpaymentmethod, expanddishs, billDiscountlist, discountInfos) stays shared with
        /// the original. This is "new", not an override, so a call through a base reference does
        /// not reach it.
        /// </summary>
        public new object Clone()
        {

            // A shallow copy first, so every field starts out equal and reference fields point at
            // the same objects.
            getMenuByTableModel result = (getMenuByTableModel)this.MemberwiseClone();
            // A null or empty list keeps the shallow reference. An empty list is therefore shared
            // by both bills, and adding to it on one bill also changes the other.
            if (this.list != null && this.list.Count > 0)
            {
                result.list = new List<getMenuByTableMenuListItem>();
                foreach (var item in this.list)
                {
                    // Each dish is cloned, so changes to the copy's dishes leave the original bill
                    // unchanged.
                    result.list.Add((getMenuByTableMenuListItem)item.Clone());
                }
            }
            // Same rule: only non-empty lists are rebuilt.
            if (this.setPayMentListItem != null && this.setPayMentListItem.Count > 0)
            {
                result.setPayMentListItem = new List<setPayMentItem>();
                foreach (var item in this.setPayMentListItem)
                {
                    result.setPayMentListItem.Add((setPayMentItem)item.Clone());
                }
            }
            // Same rule for the marketing items.
            if (this.paymentlist != null && this.paymentlist.Count > 0)
            {
                result.paymentlist = new List<PaymentListItem>();
                foreach (var item in this.paymentlist)
                {
                    result.paymentlist.Add((PaymentListItem)item.Clone());
                }
            }
            // Same rule for the coupons used.
            if (this.couponsused != null && this.couponsused.Count > 0)
            {
                result.couponsused = new List<couponsusedClass>();
                foreach (var item in this.couponsused)
                {
                    result.couponsused.Add((couponsusedClass)item.Clone());
                }
            }
            return result;
        }

        /// <summary>
        /// Promotion id as a string. benefitList.programid is an int, so compare them only after
        /// converting.
        /// </summary>
        public string programid { get; set; }

        /// <summary>
        /// Save mode code. Its values are not defined in this class.
        /// </summary>
        public int savetype { get; set; }
    }

    /// <summary>
    /// A promotion applied to one dish under one price plan (dnid).
    /// </summary>
    public class benefitList
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesId { get; set; }

        /// <summary>
        /// 优惠活动ID
        /// </summary>
        public int programid { get; set; }

        /// <summary>
        /// 优惠活动名称
        /// </summary>
        public string programname { get; set; }

        /// <summary>
        /// 免费菜的互斥活动
        /// </summary>
        public string mutualpmid { get; set; }

        /// <summary>
        /// 优惠活动类型：0放场 1买赠 2特惠 3加价赠送 4买赠加折 5买赠(外卖) 6组合优惠
        /// </summary>
        public int programtype { get; set; }

        /// <summary>
        /// 价格方案Id
        /// </summary>
        public int dnid { get; set; }

        /// <summary>
        /// 折扣后的价格
        /// </summary>
        public double discountprice { get; set; }

        /// <summary>
        /// Template id for the promotion. Its format is not defined here.
        /// </summary>
        public string templateid { get; set; }

        /// <summary>
        /// 是否需要解放一次能力，0不需要解封，1需要解封一次，2需要解封多次
        /// </summary>
        public string fanjieflag { get; set; }
    }

    /// <summary>
    /// Reply wrapper holding only the dish lines.
    /// </summary>
    public class getMenuByTableMenuList : ApiModel
    {
        /// <summary>
        /// 菜品列表
        /// </summary>
        public List<getMenuByTableMenuListItem> list { get; set; }
    }

    /// <summary>
    /// One dish line on a bill. count and czcount are doubles so that weighed portions can be
    /// fractional.
    /// </summary>
    public class getMenuByTableMenuListItem
    {
        /// <summary>
        /// 退菜时归还的授权份数
        /// </summary>
        public int returnnoauthorize { get; set; }
        /// <summary>
        /// 消费时下发的授权份数
        /// </summary>
        public int givenoauthorize { get; set; }
        /// <summary>
        /// 优惠券id
        /// </summary>
        public string couponid { get; set; }

        /// <summary>
        /// A flag stored as an int, paired with cases_number and meal_box_money for meal box
        /// charges.
        /// </summary>
        public int more_to_only_meal_box_money { get; set; }
        public int cases_number { get; set; }
        public double meal_box_money { get; set; }
        public string packid { get; set; }
        public int isfreegift { get; set; }
        public int weighdnid { get; set; }
        public string weighdnname { get; set; }
        /// <summary>
        /// Null while the dish has not been called. A DateTime value would not allow that empty
        /// state.
        /// </summary>
        public Nullable<System.DateTime> callend { get; set; }
        public int urgedishcount { get; set; }
        public string dishesno { get; set; }
        public string mnemonic { get; set; }
        public string dishesname { get; set; }
        /// <summary>
        /// Portion count. It can be fractional for weighed dishes.
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// Kept separate from price and originalprice, so the line keeps several price values side
        /// by side.
        /// </summary>
        public double pricea { get; set; }
        public double originalprice { get; set; }
        public double price { get; set; }
        public string ognname { get; set; }
        public int freeflag { get; set; }
        public string freememo { get; set; }
        public string grantUser { get; set; }
        public string remark { get; set; }
        public int detailstatus { get; set; }
        public int isnoweighing { get; set; }
        public double czcount { get; set; }
        public string packageitemid { get; set; }
        public string packagedetailedid { get; set; }
        public int packageflag { get; set; }
        public int packagezfflag { get; set; }
        /// <summary>
        /// 入串结算抹零金额累加
        /// </summary>
        public double rpjiajiaamount { get; set; }
        /// <summary>
        /// Unique id of this dish line within the bill. Returns and merges refer to it.
        /// </summary>
        public string billdetailedid { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 是否多单位 
        /// </summary>
        public bool isduodanwei { get; set; }

        /// <summary>
        /// Price plan (unit) id. A dish with several units has one dnid for each unit.
        /// </summary>
        public int dnid { get; set; }
        public string dnname { get; set; }

        /// <summary>
        /// 发送时间 
        /// </summary>
        public DateTime sendtime { get; set; }

        /// <summary>
        /// 是否改折
        /// </summary>
        public int discountflag { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public double discount { get; set; }

        /// <summary>
        /// 是否单品折扣
        /// </summary>
        public int dandiscountflag { get; set; }

        /// <summary>
        ///  口味做法 规格 方式 ，目前使用是清别
        /// </summary>
        public List<disheprice> orderPractices { get; set; }

        /// <summary>
        /// The rc fields are kept as they come from the server.
        /// </summary>
        public int rcid { get; set; }
        public string rcno { get; set; }
        public int rcfid { get; set; }

        /// <summary>
        /// 0 正常点菜 1 餐券套餐退菜 
        /// </summary>
        public int cpqflag { get; set; }

        /// <summary>
        /// 餐券套餐退菜原账单号
        /// </summary>
        public string backbilldetailedid { get; set; }

        /// <summary>
        /// 商品改名字  0不允许 1允许
        /// </summary>
        public int changenameflag { get; set; }

        /// <summary>
        /// 加菜是否计算最低 0不计算2计算
        /// </summary>
        public int lowestflag { get; set; }

        /// <summary>
        /// 0 不赠送服务费 1赠送
        /// </summary>
        public int serviceflag { get; set; }

        /// <summary>
        /// 堂食售价
        /// </summary>
        public double orderprice { get; set; }

        /// <summary>
        /// 外卖售价
        /// </summary>
        public double deliveryprice { get; set; }

        /// <summary>
        /// 外带已经付售价
        /// </summary>
        public double takeawayprice { get; set; }
        /// <summary>
        /// 厨竃售价
        /// </summary>
        public double chefprice { get; set; }

        /// <summary>
        /// 称斤价
        /// </summary>
        public double ratedcost { get; set; }

        /// <summary>
        /// 用餐时长
        /// </summary>
        public int lengthtime { get; set; }

        /// <summary>
        /// 价格是否被改价
        /// </summary>
        public int changepirceflag { get; set; }

        /// <summary>
        /// 外带的菜品打包费用
        /// </summary>
        public double packing { get; set; }

        /// <summary>
        /// 厨师员ID
        /// </summary>
        public int chefepid { get; set; }

        /// <summary>
        /// 菜谱
        /// </summary>
        public int menuid { get; set; }

        /// <summary>
        /// 厨房打印机方案
        /// </summary>
        public int rpdid { get; set; }

        /// <summary>
        /// 设备唯一标识码
        /// </summary>
        public string deviceno { get; set; }

        /// <summary>
        /// 打印人
        /// </summary>
        public string useepname { get; set; }

        /// <summary>
        /// 变更时间
        /// </summary>
        public DateTime detailstatustime { get; set; }

        /// <summary>
        /// 声部时间 
        /// </summary>
        public DateTime hurrytime { get; set; }

        /// <summary>
        /// 服务员名称
        /// </summary>
        public string waiterepname { get; set; }

        /// <summary>
        /// 是否计算菜品出品数量  1 不计算出品数量 0计算出品数量
        /// </summary>
        public int isNoCzCountFlag { get; set; }

        /// <summary>
        /// 特价菜标识0非特价菜 2特价菜
        /// </summary>
        public int specialOffer { get; set; }

        /// <summary>
        /// 赠送给谁ID
        /// </summary>
        public int byDishesId { get; set; }

        /// <summary>
        /// 赠送给谁编号
        /// </summary>
        public string byDishesNo { get; set; }

        /// <summary>
        /// //原桌台号
        /// </summary>
        public string sourcetableno { get; set; }

        /// <summary>
        /// 是否已经出单
        /// </summary>
        public int? isCheckout { get; set; }

        /// <summary>
        /// 出单状态
        /// </summary>
        public string paytime { get; set; }

        /// <summary>
        /// 是否不参加支付宝券优惠活动
        /// </summary>
        public int alipaycouponflag { get; set; }

        /// <summary>
        /// 是否参加第三方优惠活动如美团、饿了么  1不参加二次改价券优惠使用 0 参加优惠
        /// </summary>
        public int isthirddiscount { get; set; }

        /// <summary>
        /// 是否是用餐券重新点的菜
        /// </summary>
        public int ismealmark { get; set; }

        /// <summary>
        /// 1已点过该菜，0未点过的原已有菜品
        /// </summary>
        public int payflag { get; set; }

        /// <summary>
        /// 单品折扣原因
        /// </summary>
        public string dandiscountreason { get; set; }

        /// <summary>
        /// 1没点过该菜，0已点过的原已有菜品
        /// </summary>
        public int alreadyorderdishes { get; set; }

        /// <summary>
        /// 会员价格
        /// </summary>
        public double memberprice { get; set; }

        /// <summary>
        /// 再来一单操作0是再来一单在拍摄过程中，1是标记菜品已再来一单成功 2是不显示再来一单
        /// </summary>
        public int buyagainflag { get; set; }
        /// <summary>
        /// 再来一单菜品优惠类型0买赠退 1买赠     2买赠退加价 3买赠 4加价      0,1,2,3
        /// </summary>
        public int buyAgainBeneFit { get; set; }
        /// <summary>
        /// 再来一单优惠唯一标识0退菜时原单优惠记录ID，未退0；2未退菜享受加价替赠优惠后
        /// </summary>
        public string buyAgainID { get; set; }
        /// <summary>
        /// Counterpart of buyAgainB. It is a string, so parse it before any math.
        /// </summary>
        public string buyAgainA { get; set; }
        /// <summary>
        /// 替赠价格
        /// </summary>
        public string buyAgainB { get; set; }
        /// <summary>
        /// 再来一单优惠金额
        /// </summary>
        public double buyagaindiscount { get; set; }

        /// <summary>
        /// 是否只包含主菜０不是　１是
        /// </summary>
        public bool dishesPackageOnlyZhuCaiBool { get; set; }
        /// <summary>
        ///  是否包含菜品配料只包含主菜０不是　１是 为false时只显示打印图链ID为1的菜品
        /// </summary>
        public bool dishesPackageDetailToppingbool { get; set; }
        /// <summary>
        /// 原始菜品备注 
        /// </summary>
        public string remarkZheng { get; set; }

        /// <summary>
        /// 特价菜折扣等级
        /// </summary>
        public string specialGrade { get; set; }
        /// <summary>
        /// Nullable: null means no standard package-detail count was sent.
        /// </summary>
        public double? TaoCanDetailBiaoZhunCount { get; set; }
        /// <summary>
        /// 同一个菜品不同编号标识
        /// </summary>
        public int dsid { get; set; }
        /// <summary>
        /// 是否换菜品退菜标示１退菜０没有退菜
        /// </summary>
        public int byfreeflag { get; set; }

        /// <summary>
        /// 做法ID
        /// </summary>
        public string practiceid { get; set; }
        /// <summary>
        /// 配料集合
        /// </summary>
        public List<Toppings> toppings { get; set; }
        /// <summary>
        /// 配料集合IDs
        /// </summary>
        public string tpids { get; set; }

        /// <summary>
        /// Flag that stays alongside cpqflag. Its values are not defined here.
        /// </summary>
        public int istopcpq { get; set; }
        /// <summary>
        /// 拼菜账单菜品唯一编码
        /// </summary>
        public string spellfooddetailedid { get; set; }
        /// <summary>
        /// 拼菜菜品信息
        /// </summary>
        public PelvaVia.Catering.Models.DishesModel.Spellfood spellfooddetailed { get; set; }

        /// <summary>
        /// 是否可以全单优惠1可以0不可以
        /// </summary>
        public int fullcutflag { get; set; }

        /// <summary>
        /// 合并账单赠送菜品对应多个账单IDS
        /// </summary>
        private string _mergebilldetailedids = "";
        /// <summary>
        /// Never null by default: it starts as an empty string, not null. A null can still be set
        /// explicitly.
        /// </summary>
        public string mergebilldetailedids
        {
            get { return this._mergebilldetailedids; }
            set { this._mergebilldetailedids = value; }
        }

        /// <summary>
        /// 是否随时打包1是
        /// </summary>
        public int isatwillpack { get; set; }
        /// <summary>
        /// 是否称重菜品称重菜品用到实际份数总份数,
        /// </summary>
        public double sumnum { get; set; }
        /// <summary>
        /// 起点数
        /// </summary>
        public double startnum { get; set; }

        /// <summary>
        /// 特价菜的起点份数
        /// </summary>
        public double specialOfferCount { get; set; }

        /// <summary>
        /// 菜组ID，定义加菜时，加菜分组合并问题
        /// </summary>
        public int mkGroupId { get; set; }

        /// <summary>
        /// Copies the dish line. Practices and toppings get new lists with cloned items, while
        /// spellfooddetailed and the other references stay shared. A null list stays null on the
        /// copy.
        /// </summary>
        public new object Clone()
        {

            // Shallow copy first. The value fields and strings are then final.
            getMenuByTableMenuListItem result = (getMenuByTableMenuListItem)this.MemberwiseClone();
            if (this.orderPractices != null)
            {
                result.orderPractices = new List<disheprice>();
                foreach (var item in this.orderPractices)
                {
                    result.orderPractices.Add((disheprice)item.Clone());
                }
            }
            // Toppings are rebuilt whenever the list is set, the same as the practices above.
            if (this.toppings!=null)
            {
                result.toppings = new List<Toppings>();
                foreach (var item in this.toppings)
                {
                    result.toppings.Add((Toppings)item.Clone());
                }
            }
            return result;
        }
    }


    /// <summary>
    /// One payment entry shown on the bill, with a name and an amount.
    /// </summary>
    public class setPayMentItem
    {
        //支付方式名称
        public string paymentName { get; set; }

        //支付方式金额
        public double paymentAmount { get; set; }

        /// <summary>
        /// Shallow copy is enough here because both fields are immutable, a string and a double.
        /// </summary>
        public new object Clone()
        {

            return (setPayMentItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// 估清菜品
    /// </summary>
    public class getGqlist
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string dishesNo { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品id
        /// </summary>
        public int dishesId { get; set; }
        /// <summary>
        /// 菜谱id
        /// </summary>
        public int dnId { get; set; }
        /// <summary>
        /// 是否估清 1有效 2过期
        /// </summary>
        public int sellOffFlag { get; set; }
        /// <summary>
        /// Portions still left for this sold-out entry.
        /// </summary>
        public double surpluscount { get; set; }
        public string billdetailedid { get; set; }
    }
}
