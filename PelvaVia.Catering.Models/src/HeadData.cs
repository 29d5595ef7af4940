using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 抬头内容
    /// </summary>
    [Serializable]
    public class HeadData
    {
        /// <summary>
        /// Most header values are kept as strings ready for printing. Only countnum, shift,
        /// picdata, printlines, isnocashboxflag and lowestAmount are numeric, and an unset numeric
        /// field reads as 0.
        /// </summary>
        public string guid { get; set; }
        public string blname { get; set; }
        public string tableno { get; set; }
        public string tablename { get; set; }
        public string time { get; set; }
        public string epno { get; set; }
        public string epname { get; set; }
        public string member { get; set; }
        public string taskname { get; set; }
        public string postagename { get; set; }
        public string businessfactualincome { get; set; }
        public string targettableno { get; set; }
        public string targettablename { get; set; }
        public int countnum { get; set; }
        public string billno { get; set; }
        public int shift { get; set; }
        public string moneyepno { get; set; }
        public string moneyepname { get; set; }
        public string useepno { get; set; }
        public string useepname { get; set; }
        public string otherconsume { get; set; }
        public string preferential { get; set; }
        public string receivableprice { get; set; }
        public string payinfo { get; set; }
        public string hotelname { get; set; }
        public string hoteltel { get; set; }
        public string hoteladdress { get; set; }
        public string closeshiftinfo { get; set; }
        public int picdata { get; set; }
        public string memberinfo { get; set; }
        public int printlines { get; set; }
        public string zdremark { get; set; }
        /// <summary>
        /// This is the only double in the header. A value of 0 cannot be told apart from "not set".
        /// </summary>
        public double lowestAmount { get; set; }
        public string lowest { get; set; }
        public string categoryremark { get; set; }
        public int isnocashboxflag { get; set; }
        public string diningtime { get; set; }
        public string checkoutorprecode { get; set; }
        public string tablecode { get; set; }
        public string saulpaytext { get; set; }
        public string invoicetext { get; set; }
        public string invoicetextmini { get; set; }
        public string payinfoall { get; set; }
        public string invoicemoney { get; set; }
        public string invoicecode1 { get; set; }
        public string Invoicepic1 { get; set; }
        public string invoicecode2 { get; set; }
        public string Invoicepic2 { get; set; }
        public string invoicecode3 { get; set; }
        public string Invoicepic3 { get; set; }
        public string invoicecode4 { get; set; }
        public string Invoicepic4 { get; set; }
        public string invoicecode5 { get; set; }
        public string Invoicepic5 { get; set; }
        public string invoicecode6 { get; set; }
        public string Invoicepic6 { get; set; }
        public string invoicecode7 { get; set; }
        public string Invoicepic7 { get; set; }
        public string invoicecode8 { get; set; }
        public string Invoicepic8 { get; set; }
        public string invoicecode9 { get; set; }
        public string Invoicepic9 { get; set; }
        public string invoicecode10 { get; set; }
        public string Invoicepic10 { get; set; }
        public string evaluatetextmini { get; set; }
        public string evaluatetext { get; set; }
        public string evaluatepic { get; set; }

        /// <summary>
        /// 1 为补单
        /// </summary>
        public string strReissue { get; set; }

        /// <summary>
        /// 交班汇总
        /// </summary>
        public string strHandoversummary { get; set; }

        /// <summary>
        /// 营业收入汇总
        /// </summary>
        public string strOperationincomesummary { get; set; }

        /// <summary>
        /// 营业折扣汇总
        /// </summary>
        public string strOperationdiscountsummary { get; set; }

        /// <summary>
        /// 营业实收款项汇总
        /// </summary>
        public string strOperationreceivedamountsummary { get; set; }

        /// <summary>
        /// 充值实收款项汇总
        /// </summary>
        public string strRechargereceivedamountsummary { get; set; }

        /// <summary>
        /// 支付方式汇总
        /// </summary>
        public string strPaymentmethodsummary { get; set; }

        /// <summary>
        /// 收银员签字:
        /// </summary>
        public string strsignatureofthecashier { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string strOperator { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string strTime { get; set; }

        /// <summary>
        /// 欢迎您来用餐
        /// </summary>
        public string strHaveanicemeal { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string strPhone { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string strAddress { get; set; }

        /// <summary>
        /// 查询日期
        /// </summary>
        public string strDateofinquiry { get; set; }

        /// <summary>
        /// 打印时间
        /// </summary>
        public string strPrintTime { get; set; }

        /// <summary>
        /// 会员消费确认单
        /// </summary>
        public string strMemberconsumptionconfirmation { get; set; }

        /// <summary>
        /// 工位号
        /// </summary>
        public string strstationnumber { get; set; }

        /// <summary>
        /// 账单号
        /// </summary>
        public string strBillnumber { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public string strCashier { get; set; }

        /// <summary>
        /// 台号
        /// </summary>
        public string strTable { get; set; }

        /// <summary>
        /// 信息已转至
        /// </summary>
        public string strInformationisforwardedto { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        public string strNumberofguests { get; set; }

        /// <summary>
        /// 顺序号
        /// </summary>
        public string strserialnumber { get; set; }

        /// <summary>
        /// 打印机
        /// </summary>
        public string strPrinter { get; set; }

        /// <summary>
        /// 收钞员
        /// </summary>
        public string strBanknotescollector { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public string strshift { get; set; }

        /// <summary>
        /// 提
        /// </summary>
        public string strWithdrawlargesumbanknote { get; set; }

        /// <summary>
        /// 收钞员签字
        /// </summary>
        public string strsignatureofbanknotecollector { get; set; }

        /// <summary>
        /// 备用金
        /// </summary>
        public string strReservefund { get; set; }

        /// <summary>
        /// 并入
        /// </summary>
        public string strMergeinto { get; set; }

        /// <summary>
        /// 更换至
        /// </summary>
        public string strChangeto { get; set; }

        /// <summary>
        /// 转入
        /// </summary>
        public string strTransferto { get; set; }

        /// <summary>
        /// 结账单
        /// </summary>
        public string strCheckoutbill { get; set; }

        /// <summary>
        /// 点单方式
        /// </summary>
        public string strOrdermethod { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string strOrdernumber { get; set; }

        /// <summary>
        /// 第三方平台订单ID
        /// </summary>
        public string strThirdpartyplatformorderID { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string strContact { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string strContactnumber { get; set; }

        /// <summary>
        /// 配送地址
        /// </summary>
        public string strDeliveryaddress { get; set; }

        /// <summary>
        /// 发票信息
        /// </summary>
        public string strInvoiceInformation { get; set; }

        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string strTaxpayerIdentificationNumber { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public string strOrdertime { get; set; }

        /// <summary>
        /// 预计送达时间
        /// </summary>
        public string strExpectingdeliverytime { get; set; }

        /// <summary>
        /// 备注:
        /// </summary>
        public string strNotes { get; set; }

        /// <summary>
        /// 消费合计
        /// </summary>
        public string strTotalconsumption { get; set; }

        /// <summary>
        /// 服务线
        /// </summary>
        public string strserviceline { get; set; }

        public string strHoteladdress { get; set; }

        /// <summary>
        /// 客户账单
        /// </summary>
        public string strCustomerbill { get; set; }

        /// <summary>
        /// 优惠
        /// </summary>
        public string strDiscount { get; set; }

        /// <summary>
        /// 实收合计
        /// </summary>
        public string strTotalreceivedamount { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string strPaymentmethod { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string strDishname { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string strQuantity { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public string strAmount { get; set; }
        public string strNumber { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public string strUnitprice { get; set; }

        /// <summary>
        /// 统计日期
        /// </summary>
        public string strDateofstatistics { get; set; }
        /// <summary>
        /// 交班报表
        /// </summary>
        public string strshiftreport { get; set; }

        /// <summary>
        /// 实收款项汇总
        /// </summary>
        public string strReceivedamountsummary { get; set; }

        /// <summary>
        /// 付款人
        /// </summary>
        public string strPayer { get; set; }

        /// <summary>
        /// 收款方
        /// </summary>
        public string strCollector { get; set; }

        /// <summary>
        /// 服务人员
        /// </summary>
        public string strAttandent { get; set; }

        /// <summary>
        /// 开台时间
        /// </summary>
        public string strOpentabletime { get; set; }

        /// <summary>
        /// 结账时间
        /// </summary>
        public string strCheckouttime { get; set; }

        /// <summary>
        /// 应收款项
        /// </summary>
        public string strReceivableamount { get; set; }

        /// <summary>
        /// 应收合计
        /// </summary>
        public string strTotalreceivables { get; set; }

        /// <summary>
        /// 扫描二维码开发票
        /// </summary>
        public string strscanQRcodeforinvoicing { get; set; }

        /// <summary>
        /// 运营地区
        /// </summary>
        public string strOperationDistrict { get; set; }

        /// <summary>
        /// 用餐时段
        /// </summary>
        public string strMealsection { get; set; }

        /// <summary>
        /// 预结时间
        /// </summary>
        public string strPresettlementtime { get; set; }

        /// <summary>
        /// 任务类型名称
        /// </summary>
        public string strTasktypename { get; set; }
        
        /// <summary>
        /// 小票名称
        /// </summary>
        public string strReceiptname { get; set; }
        
        /// <summary>
        /// 打印员 编码
        /// </summary>
        public string strPrinternumber { get; set; }

        
        /// <summary>
        /// 打印机 编码
        /// </summary>
        public string strPrintercode { get; set; }

        
        /// <summary>
        /// 应付金额
        /// </summary>
        public string strPayableamounts { get; set; }

    }
    /// <summary>
    /// 高级券实体类
    /// </summary>
    public class HighGradeCouponBean
    {
        /// <summary>
        /// 模版ID
        /// </summary>
        public string template_id { get; set; }

        /// <summary>
        /// 高级券ID
        /// </summary>
        public string[] coupon_ids { get; set; }

        /// <summary>
        /// 模版ID
        /// </summary>
        public string getTemplate_id()
        {
            // These Java-style accessors just read and write the public auto-properties. Either
            // form changes the same value.
            return template_id;
        }

        /// <summary>
        /// 模版ID
        /// </summary>
        public void setTemplate_id(string template_id)
        {
            this.template_id = template_id;
        }

        /// <summary>
        /// 高级券ID
        /// </summary>
        public string[] getCoupon_ids()
        {
            return coupon_ids;
        }

        /// <summary>
        /// 高级券ID
        /// </summary>
        public void setCoupon_ids(string[] coupon_ids)
        {
            this.coupon_ids = coupon_ids;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 券属性
        /// </summary>
        public int attribute { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string getName()
        {
            return name;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public void setName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 券属性
        /// </summary>
        public int getAttribute()
        {
            return attribute;
        }

        /// <summary>
        /// 券属性
        /// </summary>
        public void setAttribute(int attribute)
        {
            this.attribute = attribute;
        }

        /// <summary>
        /// 券张数
        /// </summary>
        public int use_coupon_ids_count { get; set; }

        /// <summary>
        /// 券张数
        /// </summary>
        public int getUse_coupon_ids_count()
        {
            return use_coupon_ids_count;
        }

        /// <summary>
        /// 券张数
        /// </summary>
        public void setUse_coupon_ids_count(int use_coupon_ids_count)
        {
            this.use_coupon_ids_count = use_coupon_ids_count;
        }

        /// <summary>
        /// 使用金额
        /// </summary>
        public double enable_amount { get; set; }

        /// <summary>
        /// 使用金额
        /// </summary>
        public double getEnable_amount()
        {
            return enable_amount;
        }

        /// <summary>
        /// 使用金额
        /// </summary>
        public void setEnable_amount(double enable_amount)
        {
            this.enable_amount = enable_amount;
        }
    }
    /// <summary>
    /// 工行扫码查询实体类
    /// </summary>
    public class ICBCPayModel : Common.ApiModel
    {
        /// <summary>
        /// This may be null when the response carries no icbcpay body. Check it before reading
        /// pay_status or return_code.
        /// </summary>
        public ICBCPay icbcpay { get; set; }
    }

    /// <summary>
    /// 工行扫码支付查询
    /// </summary>
    public class ICBCPay
    {
        /// <summary>
        /// 支付状态
        /// </summary>
        public string pay_status { get; set; }
        /// <summary>
        /// 支付错误码
        /// </summary>
        public string return_code { get; set; }
    }
    /// <summary>
    /// KCModelsClass has no members of its own. It only serves as an outer scope, so the nested
    /// type is referred to as KCModelsClass.KC_GuaDan.
    /// </summary>
    public class KCModelsClass
    {
        #region 挂单
        /// <summary>
        /// 挂单
        /// </summary>
        public class KC_GuaDan
        {
            /// <summary>
            /// 是否存在 定金 0： 不操作， 1： 存在
            /// </summary>
            public int isHasDeposit { get; set; }
            /// <summary>
            /// 记录用户选择的 第几个张定金 选择操作
            /// </summary>
            public int GuaDanInt { get; set; }
            /// <summary>
            /// 最晚到店时间
            /// </summary>
            public string OrderTime { get; set; }
            /// <summary>
            /// 订座时的台卡号
            /// </summary>
            public string txtbTablecardnumber { get; set; }
            /// <summary>
            /// 餐牌ID
            /// </summary>
            public int menuid { get; set; }
            /// <summary>
            /// 点单类型
            /// </summary>
            public int dningtype { get; set; }
            /// <summary>
            /// 菜品列表
            /// </summary>
            public List<MenuClass> OrderList { get; set; }
            /// <summary>
            /// 整单备注
            /// </summary>
            public string wholenote { get; set; }
        }
        #endregion
    }
    /// <summary>
    /// 本地语言设置-菜牌 返回类
    /// </summary>
    public class LanguageAPIClassModel : Common.ApiModel
    {
        /// <summary>
        /// 本地语言设置-菜牌 实体类
        /// </summary>
        public List<LanguageAPIClass> list { get; set; }
    }
    /// <summary>
    /// 本地语言设置-菜牌 实体类
    /// </summary>
    [Serializable]
    public class LanguageAPIClass
    {
        /// <summary>
        /// These private fields back the properties below. Binary serialization of this
        /// [Serializable] class stores them under these field names, so renaming a field breaks
        /// data that was serialized before the rename.
        /// </summary>
        private int languageid;
        private string langname;
        private string language;
        private string country;
        private int isdefined;
        private string orgFile;
        private DateTime updatetime;
        /// <summary>
        /// List&lt;LanguageJsonFile&gt; is inside a [Serializable] class, but LanguageJsonFile has
        /// no [Serializable] attribute. BinaryFormatter throws on a non-null list of them, while
        /// JSON serializers are not affected.
        /// </summary>
        private List<LanguageJsonFile> orglist;

        /// <summary>
        /// 语言编号
        /// </summary>
        public int Languageid
        {
            get { return this.languageid; }
            set { this.languageid = value; }
        }
        /// <summary>
        /// 语言项
        /// </summary>
        public string Langname
        {
            get { return this.langname; }
            set { this.langname = value; }
        }
        /// <summary>
        /// 语言
        /// </summary>
        public string Language
        {
            get { return this.language; }
            set { this.language = value; }
        }
        /// <summary>
        /// 地区
        /// </summary>
        public string Country
        {
            get { return this.country; }
            set { this.country = value; }
        }
        /// <summary>
        /// 是否默认语言
        /// </summary>
        public int Isdefined
        {
            get { return this.isdefined; }
            set { this.isdefined = value; }
        }
        /// <summary>
        /// 原文件
        /// </summary>
        public string OrgFile
        {
            get { return this.orgFile; }
            set { this.orgFile = value; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime Updatetime
        {
            get { return this.updatetime; }
            set { this.updatetime = value; }
        }
        /// <summary>
        /// json 文件列表
        /// </summary>
        public List<LanguageJsonFile> Orglist
        {
            get { return this.orglist; }
            set { this.orglist = value; }
        }
    }
    public class LanguageJsonFile
    {
        private string propertyKey;
        private string propertyValue;

        /// <summary>
        /// 原文
        /// </summary>
        public string PropertyKey
        {
            get { return this.propertyKey; }
            set { this.propertyKey = value; }
        }
        /// <summary>
        /// 翻译
        /// </summary>
        public string PropertyValue
        {
            get { return this.propertyValue; }
            set { this.propertyValue = value; }
        }
    }
    /// <summary>
    /// The attribute is placed before the XML doc comment, so the summary below is not attached to
    /// the class in generated documentation.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 语言文件实体类
    /// </summary>
    public class LanguageFileClass
    {
        private int _jsonfile;

        public int jsonfile
        {
            get { return this._jsonfile; }
            set { this._jsonfile = value; }
        }
    }
    public class LicenseInfoReturn : Common.ApiModel
    {
        /// <summary>
        /// License值集合
        /// </summary>
        public List<string> list { get; set; }
    }
    /// <summary>
    /// 电脑IP
    /// </summary>
    [Serializable]
    public class LocalComputerIP
    {
        public string computerip { get; set; }
    }
    /// <summary>
    /// 日志
    /// </summary>
    [Serializable]
    public class log
    {
        /// <summary>
        /// These are backing fields of a [Serializable] class. BinaryFormatter stores the field
        /// names, so renaming any of them breaks existing serialized data.
        /// </summary>
        private int _logid;
        private string _tablename;
        private string _operationtype;
        /// <summary>
        /// This is nullable, so a log entry can have no operation time. Readers have to handle null
        /// rather than assume DateTime.MinValue.
        /// </summary>
        private DateTime? _operationtime;
        private int _operationperson;
        private string _personcomputer;
        private string _remark;
        public log()
        {

        }

        public int logid
        {
            get { return this._logid; }
            set { this._logid = value; }
        }

        public string tablename
        {
            get { return this._tablename; }
            set { this._tablename = value; }
        }

        public string operationtype
        {
            get { return this._operationtype; }
            set { this._operationtype = value; }
        }

        public DateTime? operationtime
        {
            get { return this._operationtime; }
            set { this._operationtime = value; }
        }

        public int operationperson
        {
            get { return this._operationperson; }
            set { this._operationperson = value; }
        }

        public string personcomputer
        {
            get { return this._personcomputer; }
            set { this._personcomputer = value; }
        }

        public string remark
        {
            get { return this._remark; }
            set { this._remark = value; }
        }
    }
    /// <summary>
    /// 物流机支付请求参数实体类
    /// </summary>
    public class LogisticsdayendModel : Common.ApiModel
    {
        /// <summary>
        /// 支付日期
        /// </summary>
        public string paydate { get; set; }
        /// <summary>
        /// 总笔数
        /// </summary>
        public int billcount { get; set; }

    }
    /// <summary>
    /// 人工促销实体类
    /// </summary>
    public class ManualPromotionBean
    {
        /// <summary>
        /// ID
        /// </summary>
        public int pid { get; set; }

        /// <summary>
        /// 规则/券名
        /// </summary>
        public string rule_name { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int grade { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int getPid()
        {
            // These accessor methods just read and write the public properties above. Both forms
            // act on the same storage.
            return pid;
        }

        /// <summary>
        /// ID
        /// </summary>
        public void setPid(int pid)
        {
            this.pid = pid;
        }

        /// <summary>
        /// 规则/券名
        /// </summary>
        public string getRule_name()
        {
            return rule_name;
        }

        /// <summary>
        /// 规则/券名
        /// </summary>
        public void setRule_name(string rule_name)
        {
            this.rule_name = rule_name;
        }

        /// <summary>
        /// 等级
        /// </summary>
        public int getGrade()
        {
            return grade;
        }

        /// <summary>
        /// 等级
        /// </summary>
        public void setGrade(int grade)
        {
            this.grade = grade;
        }

    }

    //--------------叫起实体类
    [Serializable]
    public class mealorder
    {
        public int basestationid { get; set; }
        public string basestationno { get; set; }
        public string basestationdeviceno { get; set; }
        public string kdsparameters { get; set; }
        public string zdtype { get; set; }
    }

    /// <summary>
    /// 会员级别
    /// </summary>
    public class MemberLevelModel : Common.ApiModel
    {
        /// <summary>
        /// 会员级别 实体类
        /// </summary>
        public List<MemberLevel> list { get; set; }
    }
    /// <summary>
    /// 会员级别 实体类
    /// </summary>
    public class MemberLevel
    {
        /// <summary>
        /// 会员数量
        /// </summary>
        public int num { get; set; }
        /// <summary>
        /// 会员等级
        /// </summary>
        public string membertype { get; set; }
        /// <summary>
        /// 会员等级ID
        /// </summary>
        public string membertypeid { get; set; }
    }
    /// <summary>
    /// 开台信息(会员)
    /// </summary>
    public class MemberLevelTableInfoModel : Common.ApiModel
    {
        /// <summary>
        /// 开台信息(会员) 实体类
        /// </summary>
        public List<MemberLevelTableInfo> list { get; set; }
    }
    /// <summary>
    /// 开台信息(会员) 实体类
    /// </summary>
    public class MemberLevelTableInfo
    {
        /// <summary>
        /// 台号
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 台名
        /// </summary>
        public string tablename { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string membername { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string memberno { get; set; }
    }
    /// <summary>
    /// 菜品属性分类
    /// </summary>
    [Serializable]
    public class memnudishespractice
    {
        private int _mdid;
        /// <summary>
        /// Unlike mdid, these are nullable, so each of them can be absent. Callers have to check
        /// HasValue before reading.
        /// </summary>
        private int? _mpid;
        private int? _dpid;
        private int? _practicetype;
        private double? _price;

        public memnudishespractice()
        { }

        public int mdid
        {
            get { return this._mdid; }
            set { this._mdid = value; }
        }

        public int? mpid
        {
            get { return this._mpid; }
            set { this._mpid = value; }
        }

        public int? dpid
        {
            get { return this._dpid; }
            set { this._dpid = value; }
        }

        public int? practicetype
        {
            get { return this._practicetype; }
            set { this._practicetype = value; }
        }

        public double? price
        {
            get { return this._price; }
            set { this._price = value; }
        }
    }
    #region 菜牌
    /// <summary>
    /// 菜牌
    /// </summary>
    [Serializable]
    public class menu
    {
        /// <summary>
        /// These are backing fields for binary serialization. Renaming any of them breaks data
        /// serialized with the old names.
        /// </summary>
        private int _menuid;
        private int? _brandid;
        private int? _ptid;
        private string _menuno;
        private string _menuname;
        private int _status;
        private DateTime _menustarttime;
        private int _order;
        public menu()
        {

        }

        public int menuid
        {
            get { return this._menuid; }
            set { this._menuid = value; }
        }

        public int? brandid
        {
            get { return this._brandid; }
            set { this._brandid = value; }
        }

        public int? ptid
        {
            get { return this._ptid; }
            set { this._ptid = value; }
        }

        public string menuno
        {
            get { return this._menuno; }
            set { this._menuno = value; }
        }

        public string menuname
        {
            get { return this._menuname; }
            set { this._menuname = value; }
        }

        public int status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        public DateTime menustarttime
        {
            get { return this._menustarttime; }
            set { this._menustarttime = value; }
        }

        public int order
        {
            get { return this._order; }
            set { this._order = value; }
        }
    }
    #endregion
    #region 菜牌类目
    /// <summary>
    /// 菜牌类目
    /// </summary>
    [Serializable]
    public class menucategory
    {
        /// <summary>
        /// These are backing fields for binary serialization. Renaming any of them breaks data
        /// serialized with the old names.
        /// </summary>
        private int _mcid;
        private int? _brandid;
        private string _mcno;
        private string _mcname;
        private int _status;
        private int? _isnodownload;
        private int _order;
        public menucategory()
        {

        }

        public int mcid
        {
            get { return this._mcid; }
            set { this._mcid = value; }
        }

        public int? brandid
        {
            get { return this._brandid; }
            set { this._brandid = value; }
        }

        public string mcno
        {
            get { return this._mcno; }
            set { this._mcno = value; }
        }

        public string mcname
        {
            get { return this._mcname; }
            set { this._mcname = value; }
        }

        public int status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        public int? isnodownload
        {
            get { return this._isnodownload; }
            set { this._isnodownload = value; }
        }

        public int order
        {
            get { return this._order; }
            set { this._order = value; }
        }
    }
    #endregion
    #region 点单菜品实体类

    /// <summary>
    /// 点单菜品实体类
    /// </summary>
    public class MenuClass : ICloneable
    {
        /// <summary>
        /// This is a public field rather than a property, unlike the other members. Serializers and
        /// binders that only look at properties will skip it. MemberwiseClone still copies it.
        /// </summary>
        public double maxcount;
        public int returnnoauthorize { get; set; }
        public int givenoauthorize { get; set; }
        public int more_to_only_meal_box_money { get; set; }
        public int cases_number { get; set; }
        public double meal_box_money { get; set; }
        public double limitcznum { get; set; }
        public string packname { get; set; }
        public string packid { get; set; }
        public int isfreegift { get; set; }
        public int weighdnid { get; set; }
        public string weighdnname { get; set; }
        /// <summary>
        /// This is nullable, unlike sendtime, hurrytime and detailstatustime, which default to
        /// DateTime.MinValue when they are never set.
        /// </summary>
        public DateTime? callend { get; set; }
        public int urgedishcount { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesId { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesNo { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        public string mnemonic { get; set; }
        public bool isduodanwei { get; set; }
        public int dnId { get; set; }
        public string dnname { get; set; }
        public double price { get; set; }
        public double pricea { get; set; }
        public double originalprice { get; set; }
        /// <summary>
        /// All the price fields default to 0.0. A value of 0 is indistinguishable from a price that
        /// was never set.
        /// </summary>
        public double memberprice { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 点单菜品属性集合
        /// </summary>
        public List<disheprice> orderPractices { get; set; }
        /// <summary>
        /// 做法ID（套餐明细的单个做法）
        /// </summary>
        public int practiceId { get; set; }
        /// <summary>
        /// 做法加价
        /// </summary>
        public double practiceAmount { get; set; }
        /// <summary>
        /// 做法加价类型
        /// </summary>
        public int practicetype { get; set; }
        /// <summary>
        /// 做法名称
        /// </summary>
        public string practicename { get; set; }
        /// <summary>
        /// 菜品备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 榨汁沥汁（暂时不清楚用意）
        /// </summary>
        public string remarkTemp { get; set; }
        /// <summary>
        /// 正常状态的菜品备注
        /// </summary>
        public string remarkZheng { get; set; }
        /// <summary>
        /// 暂存状态的菜品备注
        /// </summary>
        public string remarkZhengTemp { get; set; }
        /// <summary>
        /// 套餐备注
        /// </summary>
        public string TaoCanRemark { get; set; }
        /// <summary>
        /// 已加入的套餐备注
        /// </summary>
        public string TaoCanRemarkTemp { get; set; }
        /// <summary>
        /// 厨师备注（暂时不清楚）
        /// </summary>
        public string remarkCL { get; set; }
        /// <summary>
        /// 厨师备注（暂时不清楚）
        /// </summary>
        public string remarkCLTemp { get; set; }
        /// <summary>
        /// 不参与称重
        /// </summary>
        public int isNoWeighing { get; set; }
        /// <summary>
        /// 称重数量
        /// </summary>
        public double czCount { get; set; }
        /// <summary>
        /// 落单状态 0或null 暂存, 1正常下单（暂时不清楚细节）
        /// </summary>
        public int detailStatus { get; set; }
        /// <summary>
        /// 加菜明细ID
        /// </summary>
        public int rcId { get; set; }
        /// <summary>
        /// 次要菜品父ID
        /// </summary>
        public int fatherrcid { get; set; }
        /// <summary>
        /// 是否服务费菜品
        /// </summary>
        public int serviceFlag { get; set; }
        /// <summary>
        /// 是否 最低消费菜品
        /// </summary>
        public int lowestFlag { get; set; }
        /// <summary>
        /// 是否修改菜品价格
        /// </summary>
        public int changpriceflag { get; set; }
        /// <summary>
        /// 是否修改菜品名称
        /// </summary>
        public int changnameFlag { get; set; }
        /// <summary>
        /// 修改后的菜品名称
        /// </summary>
        public string changDishesName { get; set; }
        /// <summary>
        /// 菜品等待时间
        /// </summary>
        public int lengthtime { get; set; }
        /// <summary>
        /// 毛利成本 总价计算用到
        /// </summary>
        public double ratedcost { get; set; }
        /// <summary>
        /// 0 普通 ｜1 套内按金额 ｜2 套内按折扣 ｜ 3 加价购（套内）
        /// </summary>
        public int packageFlag { get; set; }
        /// <summary>
        /// 0 未转菜 ｜1 转菜      (暂且理解为是否以及开启换菜)
        /// </summary>
        public int packageZfFlag { get; set; }
        /// <summary>
        /// 价加购 价加购的钱数(？？？ 理解不透)
        /// </summary>
        public double rpjiajiaAmount { get; set; }
        /// <summary>
        /// 是否上架外卖 0 不是（可以点）|1 是（上架了，已加入外卖中）（暂时不知道什么意思）
        /// </summary>
        public int isnotakeaway { get; set; }
        /// <summary>
        /// 打包费用
        /// </summary>
        public double packing { get; set; }
        /// <summary>
        /// 基本售价【获取菜品价格用到】
        /// </summary>
        public double orderPrice { get; set; }
        /// <summary>
        /// 配送外卖价格【获取菜品价格用到】
        /// </summary>
        public double deliveryPrice { get; set; }
        /// <summary>
        /// 自提外卖价格（自取）【获取菜品价格用到】
        /// </summary>
        public double takeawayPrice { get; set; }
        /// <summary>
        /// 估清负责人
        /// </summary>
        public int cdId { get; set; }
        /// <summary>
        /// 厨师ID
        /// </summary>
        public int chefEpId { get; set; }
        /// <summary>
        /// 厨师价格提成
        /// </summary>
        public double chefPrice { get; set; }
        /// <summary>
        /// 服务员编号
        /// </summary>
        public string epNo { get; set; }
        /// <summary>
        /// 服务员名称
        /// </summary>
        public string waiterepname { get; set; }
        /// <summary>
        /// 操作人编号
        /// </summary>
        public string useEpNo { get; set; }
        /// <summary>
        /// 退菜详情记录ID
        /// </summary>
        public string backbilldetailedid { get; set; }
        /// <summary>
        /// 菜品详情ID（唯一ID）
        /// </summary>
        public string billdetailedid { get; set; }
        /// <summary>
        /// 切菜时间
        /// </summary>
        public DateTime sendtime { get; set; }
        /// <summary>
        /// 单品折扣。【分摊折扣计算中用到】
        /// </summary>
        public double discount { get; set; }
        /// <summary>
        /// 单品折扣原因ID
        /// </summary>
        public string dandiscountreason { get; set; }
        /// <summary>
        /// 套餐菜品详情ID
        /// </summary>
        public string packagedetailedid { get; set; }
        /// <summary>
        /// 套餐菜品组id（同一套产生的数据有相同值）
        /// </summary>
        public string packageitemid { get; set; }
        /// <summary>
        /// 退菜数量
        /// </summary>
        public double TuiCount { get; set; }
        /// <summary>
        /// 打印标识【未实际用到】
        /// </summary>
        public int printFlags { get; set; }
        /// <summary>
        /// 菜牌ID
        /// </summary>
        public int menuid { get; set; }
        /// <summary>
        /// 菜品规格ID
        /// </summary>
        public int rpdid { get; set; }
        /// <summary>
        /// 是否使用单品折扣
        /// </summary>
        public int dandiscountflag { get; set; }
        /// <summary>
        /// 单品折扣原因
        /// </summary>
        public string singlediscountreason { get; set; }
        /// <summary>
        /// 点单方式ID
        /// </summary>
        public int dsid { get; set; }
        /// <summary>
        /// 再来一份折扣/优惠
        /// </summary>
        public double buyagaindiscount { get; set; }
        /// <summary>
        /// 授权操作人
        /// </summary>
        public string grantUser { get; set; }
        /// <summary>
        /// 套餐菜退菜 [价格/数量改变时有值]
        /// </summary>
        public double packageDetailTuicount { get; set; }
        /// <summary>
        /// 操作的电脑IP地址
        /// </summary>
        public string deviceno { get; set; }
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string useepname { get; set; }
        /// <summary>
        /// 退菜时间
        /// </summary>
        public DateTime detailstatustime { get; set; }
        /// <summary>
        /// 催菜时间
        /// </summary>
        public DateTime hurrytime { get; set; }
        /// <summary>
        /// 赠送明细分摊顺序
        /// </summary>
        public bool AlreadydishesFuFlag { get; set; }
        /// <summary>
        /// 不参与称重数量是否已经乘自定义角色里面对应的权限值
        /// </summary>
        public int isNoCzCountFlag { get; set; }
        /// <summary>
        /// 菜品是否为特价菜 0:不 1:是 【打印时赋值】
        /// </summary>
        public int specialOffer { get; set; }
        /// <summary>
        ///  限制点份数
        /// </summary>
        public double limitnum { get; set; }
        /// <summary>
        /// 确定套餐/临时菜
        /// </summary>
        public int byDishesId { get; set; }
        /// <summary>
        /// 确定套餐/临时菜 单位
        /// </summary>
        public string byDishesNo { get; set; }
        /// <summary>
        /// 免单标识 0，免 1，非
        /// </summary>
        public int freeflag { get; set; }
        /// <summary>
        /// 免单原因
        /// </summary>
        public string freememo { get; set; }
        /// <summary>
        /// 来源台
        /// </summary>
        public string sourcetableno { get; set; }
        /// <summary>
        /// 判断菜品是否为套餐搭配的主菜
        /// </summary>
        public bool dishesPackageOnlyZhuCaiBool { get; set; }
        /// <summary>
        /// 明细打开后，是否发生套餐搭配里面菜品的改变了  
        /// （ 关闭页面时候或者保存明细的时候检验一次）
        /// </summary>
        public bool dishesPackageDetailToppingbool { get; set; }
        /// <summary>
        /// 菜品支付时间
        /// </summary>
        public string paytime { get; set; }
        /// <summary>
        ///  数据库里面的表id 初始值为0
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// Uuid 编辑修改菜品价格后备份的id
        /// </summary>
        public string uuid { get; set; }
        /// <summary>
        /// 价格修改编辑标识
        /// </summary>
        public bool editflag { get; set; }
        /// <summary>
        /// 是否为点份数 空 非, 不为空
        /// </summary>
        public int mealmarkflag { get; set; }
        /// <summary>
        /// 点份数数量
        /// </summary>
        public double mealmarkmax { get; set; }
        /// <summary>
        /// 点份数取值类型
        /// </summary>
        public int mealmarkmaxtype { get; set; }
        /// <summary>
        /// 已点次数
        /// </summary>
        public double alreadyordernum { get; set; }
        /// <summary>
        /// 点份菜品的标记
        /// </summary>
        public int ismealmark { get; set; }
        /// <summary>
        /// 菜品付款状态(场景：并台)
        /// </summary>
        public int payflag { get; set; }
        /// <summary>
        /// 套餐标准
        /// </summary>
        public double? TaoCanDetailBiaoZhunCount { get; set; }
        /// <summary>
        /// 点此菜牌菜品数量
        /// </summary>
        public int alreadyorderdishes { get; set; }
        /// <summary>
        /// 再来一份
        /// </summary>
        public int buyagainflag { get; set; }
        /// <summary>
        /// 再来一份的优惠类型 0 为百分比优惠  1 为金额优惠 2 为固定价格
        /// </summary>
        public int buyAgainBeneFit { get; set; }
        /// <summary>
        /// 再来一份的菜品ID
        /// </summary>
        public string buyAgainID { get; set; }
        /// <summary>
        /// 再来一份
        /// </summary>
        public string buyAgainA { get; set; }
        /// <summary>
        /// 再来一份
        /// </summary>
        public string buyAgainB { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string programName { get; set; }
        /// <summary>
        /// 菜品是否为估清菜
        /// </summary>
        public int guqingflag { get; set; }
        /// <summary>
        /// 厨师特点
        /// </summary>
        public string specialGrade { get; set; }
        /// <summary>
        /// 是否为加价购
        /// </summary>
        public int byfreeflag { get; set; }
        /// <summary>
        /// 菜品超出此标准退菜
        /// </summary>
        public double TaoCanMaxTuiCount { get; set; }
        /// <summary>
        /// 套餐菜品超出此标准，不再分摊
        /// </summary>
        public double TaoCanDetailMaxTuiCount { get; set; }
        /// <summary>
        /// 菜品数据类
        /// </summary>
        public List<Toppings> toppingsList { get; set; }
        /// <summary>
        /// 所属菜品集合
        /// </summary>
        public List<DishesTpid> tpids { get; set; }
        /// <summary>
        /// 退菜用 菜品数据类
        /// </summary>
        public List<Toppings> toppingorders { get; set; }
        /// <summary>
        /// 点份数优惠实体类
        /// </summary>
        public BeneFitClass BeneFitCls { get; set; }
        /// <summary>
        /// 是否是标签菜品
        /// </summary>
        public int istick { get; set; }
        /// <summary>
        /// 菜品条码值
        /// </summary>
        public string barcode { get; set; }
        /// <summary>
        /// 是否为下单打包菜品
        /// </summary>
        public int isatwillpack { get; set; }

        /// <summary>
        /// 菜品数量 退菜
        /// </summary>
        public double sumnum { get; set; }
        /// <summary>
        /// 退菜起始数
        /// </summary>
        public double startnum { get; set; }

        public int mkGroupId { get; set; }

        /// <summary>
        /// This is a reference type that MenuClass.Clone does not deep-copy. A cloned dish points
        /// at the same mkGroups instance as its source.
        /// </summary>
        public PelvaVia.Catering.Models.DishesModel.mkGroupsClass mkGroups { get; set; }
        
        /// <summary>
        /// 拼off
        /// </summary>
        public PelvaVia.Catering.Models.DishesModel.Spellfood Spellfood { get; set; }

        /// <summary>
        /// 实现ICloneable接口的Clone方法
        /// 深拷贝对象，实现ICloneable接口的Clone方法
        /// </summary>
        /// <returns>克隆的对象</returns>
        public object Clone()
        {
            // MemberwiseClone copies every field as is, so the copy starts out sharing its
            // reference members (lists, mkGroups, Spellfood, BeneFitCls, tpids, toppingorders,
            // spellfoodDetailList) with this instance. Only the three lists rebuilt below are
            // detached from the source; a change through any other reference member shows up on
            // both objects.
            var disheCopy = (MenuClass)this.MemberwiseClone();//克隆的对象
            //深拷贝引用类型
            if (this.orderPractices != null)
            {
                // A new list is made so that adding or removing items on the copy leaves the
                // source's list alone. This branch runs whenever the source list is not null,
                // even when it is empty. A null list is skipped, so null stays null on the copy.
                disheCopy.orderPractices = new List<disheprice>();//创建集合
                //循环克隆集合中的引用
                foreach (var item in orderPractices)
                {
                    // Each item is cloned with its own Clone. The "as" cast puts null in the list
                    // if Clone returns something that is not a disheprice, and an item that is
                    // itself null throws here. Keep this loop in step with any reference fields
                    // added to disheprice.
                    disheCopy.orderPractices.Add(item.Clone() as disheprice);
                }
            }
            //菜品属性实体赋值
            if (this.toppingsList != null)
            {
                // The same rule as orderPractices applies here. The list is rebuilt whenever it
                // is not null, so only a null toppingsList stays null on the copy.
                // toppingorders holds the same element type but is not rebuilt, so the
                // copy and the source share it.
                disheCopy.toppingsList = new List<Toppings>();//创建集合
                //循环克隆集合中的引用
                foreach (var item in toppingsList)
                {
                    // Each Toppings item is cloned on its own. A clone that is not a Toppings goes
                    // in as null, and a null item throws.
                    disheCopy.toppingsList.Add(item.Clone() as Toppings);
                }
            }
            // dishesPrices is declared further down the class, but it is cloned here like the
            // other two lists. If a new list of objects is added to MenuClass and the copy must be
            // independent, it needs its own block in this method, because MemberwiseClone alone
            // leaves it shared.
            if (this.dishesPrices != null)
            {
                disheCopy.dishesPrices = new List<MenuDishesPrice>();//创建集合
                //循环克隆集合中的引用
                foreach (var item in dishesPrices)
                {
                    // MenuDishesPrice.Clone is itself a MemberwiseClone. Its fields are all value
                    // types or strings, so each copied price is fully separate from the source
                    // price.
                    disheCopy.dishesPrices.Add(item.Clone() as MenuDishesPrice);
                }
            }
            // spellfoodDetailList holds MenuClass objects, but it is not rebuilt, so the nested
            // detail dishes are shared between the copy and the source.
            return disheCopy;
        }
        /// <summary>
        /// 有效的批次ID与餐段ID 追加餐段用
        /// </summary>
        public string BatchId { get; set; }

        /// <summary>
        /// 是否可以选择菜品属性（0：以下门店 零售 外卖 扫码点餐可配置，我这起始值是0  ，1： 堂食  就是 只有堂食不能选择菜品属性）
        /// </summary>
        public int IsChoiceDishesPractice { get; set; }

        /// <summary>
        /// 整单折扣
        /// </summary>
        public int IsGive { get; set; }

        /// <summary>
        /// 菜品价格body
        /// </summary>
        public List<MenuDishesPrice> dishesPrices { get; set; }

        public string spellfooddetailedid { get; set; }

        public int SpellfoodType { get; set; }

        public List<MenuClass> spellfoodDetailList { get; set; }
    }
    #endregion
    #region 菜牌菜品
    /// <summary>
    /// 菜牌菜品
    /// </summary>
    [Serializable]
    public class MenuDishes
    {
        /// <summary>
        /// Every field here is nullable, so a record may leave any of them empty. Compare values
        /// with that in mind, since null is never equal to 0.
        /// </summary>
        private int? _dishesid;
        private int? _menuid;
        private int? _dnid;
        private double? _ordercommission;
        private double? _deliverycommission;
        private double? _cookcommission;
        private double? _takeawaycommission;
        private int? _order;
        public MenuDishes()
        {

        }

        public int? dishesid
        {
            get { return this._dishesid; }
            set { this._dishesid = value; }
        }

        public int? menuid
        {
            get { return this._menuid; }
            set { this._menuid = value; }
        }

        public int? dnid
        {
            get { return this._dnid; }
            set { this._dnid = value; }
        }

        public double? ordercommission
        {
            get { return this._ordercommission; }
            set { this._ordercommission = value; }
        }

        public double? deliverycommission
        {
            get { return this._deliverycommission; }
            set { this._deliverycommission = value; }
        }

        public double? cookcommission
        {
            get { return this._cookcommission; }
            set { this._cookcommission = value; }
        }

        public double? Takeawaycommission
        {
            get { return this._takeawaycommission; }
            set { this._takeawaycommission = value; }
        }

        public int? order
        {
            get { return this._order; }
            set { this._order = value; }
        }
    }
    #endregion
    #region 菜牌菜品规格价格
    /// <summary>
    /// 菜牌菜品规格价格
    /// </summary>
    [Serializable]
    public class MenuDishesPrice : ICloneable
    {
        /// <summary>
        /// MenuDishesPrice is [Serializable] and is cloned with MemberwiseClone. The
        /// auto-properties after Clone also get compiler backing fields that are serialized and
        /// copied along with these.
        /// </summary>
        private int _dishesid;
        private int _dnid;
        private string _dnname;
        private int _menuid;
        private double _price;
        private double _pricea;
        private double _memberprice;
        private double _radecost;
        private double _ordercommission;
        private double _deliverycommission;
        private double _cookcommission;
        private double _takeawaycommission;
        private int _order;

        private int _specialOffer;

        private int _guqingflag;

        private double _limitnum;

        private int _type;

        private int _salenum;

        private double _packing;

        private string _barcode;
        public MenuDishesPrice()
        { }

        public int dishesid
        {
            get { return this._dishesid; }
            set { this._dishesid = value; }
        }

        public int dnid
        {
            get { return this._dnid; }
            set { this._dnid = value; }
        }

        public string dnname
        {
            get { return this._dnname; }
            set { this._dnname = value; }
        }

        public int menuid
        {
            get { return this._menuid; }
            set { this._menuid = value; }
        }

        public double price
        {
            get { return this._price; }
            set { this._price = value; }
        }

        public double pricea
        {
            get { return this._pricea; }
            set { this._pricea = value; }
        }

        public double memberprice
        {
            get { return this._memberprice; }
            set { this._memberprice = value; }
        }

        public double radecost
        {
            get { return this._radecost; }
            set { this._radecost = value; }
        }

        public double ordercommission
        {
            get { return this._ordercommission; }
            set { this._ordercommission = value; }
        }

        public double deliverycommission
        {
            get { return this._deliverycommission; }
            set { this._deliverycommission = value; }
        }

        public double cookcommission
        {
            get { return this._cookcommission; }
            set { this._cookcommission = value; }
        }

        public double takeawaycommission
        {
            get { return this._takeawaycommission; }
            set { this._takeawaycommission = value; }
        }
        public int order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        public int specialOffer
        {
            get { return this._specialOffer; }
            set { this._specialOffer = value; }
        }

        public int guqingflag
        {
            get { return this._guqingflag; }
            set { this._guqingflag = value; }
        }

        public double limitnum
        {
            get { return this._limitnum; }
            set { this._limitnum = value; }
        }

        public int type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public int salenum
        {
            get { return this._salenum; }
            set { this._salenum = value; }
        }

        public double packing
        {
            get { return this._packing; }
            set { this._packing = value; }
        }

        public string barcode
        {
            get { return this._barcode; }
            set { this._barcode = value; }
        }

        /// <summary>
        /// A shallow copy is enough for this class because every field is a value type or an
        /// immutable string. If a mutable reference field is added, it has to be copied by hand
        /// here, or clones made through MenuClass.Clone will share it.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();//克隆的对象
        }
        /// <summary>
        /// 点份数标记 0，不是 1，是 
        /// </summary>
        public int more_to_only_meal_box_money { get; set; }
        /// <summary>
        /// 可操作点份数 0，不是 1，是 
        /// </summary>
        public int cases_number { get; set; }
        /// <summary>
        /// 已点份数
        /// </summary>
        public double meal_box_money { get; set; }
        /// <summary>
        /// 可操作点份数
        /// </summary>
        public double limitcznum { get; set; }
        /// <summary>
        /// 是否是预定菜
        /// </summary>
        public int isyudingdishes { get; set; }
        /// <summary>
        /// 预定菜数量
        /// </summary>
        public double yudingcount { get; set; }
        /// <summary>
        /// 菜品备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 预定菜属性
        /// </summary>
        public string yudingpracticeids { get; set; }
    }
    #endregion
}
