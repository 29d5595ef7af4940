namespace WinPrintSrv
{
    /// <summary>
    /// Holds every value a slip can print above and below its dish lines; marked serializable so a
    /// whole slip can be copied or stored as one object graph.
    /// </summary>
    [System.Serializable]
    public class PrintHeadData
    {
        /// <summary>
        /// 打印ID
        /// </summary>
        public string guid
        {
            get;
            set;
        }
        /// <summary>
        /// 台号
        /// </summary>
        public string blname
        {
            get;
            set;
        }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableno
        {
            get;
            set;
        }
        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tablename
        {
            get;
            set;
        }
        /// <summary>
        /// 时间
        /// </summary>
        public string time
        {
            get;
            set;
        }
        /// <summary>
        /// 服务员号
        /// </summary>
        public string epno
        {
            get;
            set;
        }
        /// <summary>
        /// 服务员
        /// </summary>
        public string epname
        {
            get;
            set;
        }
        /// <summary>
        /// 会员
        /// </summary>
        public string member
        {
            get;
            set;
        }
        /// <summary>
        /// 打印任务类型
        /// </summary>
        public string taskname
        {
            get;
            set;
        }
        /// <summary>
        /// 打印岗位
        /// </summary>
        public string postagename
        {
            get;
            set;
        }
        /// <summary>
        /// 订单营收金额
        /// </summary>
        public string businessfactualincome
        {
            get;
            set;
        }
        /// <summary>
        /// 目标台号
        /// </summary>
        public string targettableno
        {
            get;
            set;
        }
        /// <summary>
        /// 目标台名称
        /// </summary>
        public string targettablename
        {
            get;
            set;
        }
        /// <summary>
        /// 打印份数
        /// </summary>
        public int countnum
        {
            // Copy count is an int and defaults to zero when it is never set, so whatever reads it
            // decides what zero means.
            get;
            set;
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string billno
        {
            get;
            set;
        }
        /// <summary>
        /// 班次
        /// </summary>
        public int shift
        {
            // Shift is kept as an int, unlike most fields here, which are preformatted text.
            get;
            set;
        }
        /// <summary>
        /// 挂账人
        /// </summary>
        public string moneyepno
        {
            get;
            set;
        }
        /// <summary>
        /// 挂账人
        /// </summary>
        public string moneyepname
        {
            get;
            set;
        }
        /// <summary>
        /// 挂账人
        /// </summary>
        public string useepno
        {
            get;
            set;
        }
        /// <summary>
        /// 挂账人
        /// </summary>
        public string useepname
        {
            get;
            set;
        }
        /// <summary>
        /// 其他消费
        /// </summary>
        public string otherconsume
        {
            get;
            set;
        }
        /// <summary>
        /// 优惠
        /// </summary>
        public string preferential
        {
            get;
            set;
        }
        /// <summary>
        /// 应收价格
        /// </summary>
        public string receivableprice
        {
            get;
            set;
        }
        /// <summary>
        /// 付款方式
        /// </summary>
        public string payinfo
        {
            get;
            set;
        }
        /// <summary>
        /// 酒店名称
        /// </summary>
        public string hotelname
        {
            get;
            set;
        }
        /// <summary>
        /// 酒店电话
        /// </summary>
        public string hoteltel
        {
            get;
            set;
        }
        /// <summary>
        /// 酒店地址
        /// </summary>
        public string hoteladdress
        {
            get;
            set;
        }
        /// <summary>
        /// 交班信息
        /// </summary>
        public string closeshiftinfo
        {
            get;
            set;
        }
        /// <summary>
        /// 打印图片
        /// </summary>
        public int picdata
        {
            // The picture flag is an int and defaults to zero when unset.
            get;
            set;
        }
        /// <summary>
        /// 会员信息
        /// </summary>
        public string memberinfo
        {
            get;
            set;
        }
        /// <summary>
        /// 界面打印行数
        /// </summary>
        public int printlines
        {
            // Line count for the on-screen print is an int and defaults to zero when unset.
            get;
            set;
        }
        /// <summary>
        /// 厨打备注
        /// </summary>
        public string zdremark
        {
            get;
            set;
        }
        /// <summary>
        /// 最低消费
        /// </summary>
        public double lowestAmount
        {
            // The minimum spend is kept twice: here as a number for arithmetic, and in lowest as
            // the text that is printed. Keep the two in agreement when either one is set.
            get;
            set;
        }
        /// <summary>
        /// 最低消费
        /// </summary>
        public string lowest
        {
            // This is the printed text of the minimum spend; it is not derived from lowestAmount,
            // so the caller sets both.
            get;
            set;
        }
        /// <summary>
        /// 类型备注
        /// </summary>
        public string categoryremark
        {
            get;
            set;
        }
        /// <summary>
        /// 是否无钱箱打印
        /// </summary>
        public int isnocashboxflag
        {
            // The no-cash-drawer flag is an int and defaults to zero when unset.
            get;
            set;
        }
        /// <summary>
        /// 就餐时间
        /// </summary>
        public string diningtime
        {
            get;
            set;
        }
        /// <summary>
        /// 结算或者预结算单号(0存结算单号，1存预结算单号)
        /// </summary>
        public string checkoutorprecode
        {
            // The single field holds the checkout number when the mode is 0 and the pre-checkout
            // number when it is 1, so the reader needs the mode to know which number it has.
            get;
            set;
        }
        /// <summary>
        /// 桌台编码
        /// </summary>
        public string tablecode
        {
            get;
            set;
        }
        /// <summary>
        /// 热敏纸打印帐单付款方式
        /// </summary>
        public string saulpaytext
        {
            get;
            set;
        }
        /// <summary>
        /// 打印发票
        /// </summary>
        public string invoicetext
        {
            get;
            set;
        }
        /// <summary>
        /// 打印发票后变小的
        /// </summary>
        public string invoicetextmini
        {
            // A smaller variant of invoicetext; the two are set separately.
            get;
            set;
        }
        /// <summary>
        /// 关账单、交班单用到的付款汇总
        /// </summary>
        public string payinfoall
        {
            get;
            set;
        }
        /// <summary>
        /// 关账单、交班单发票金额
        /// </summary>
        public string invoicemoney
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode1
        {
            // The invoice codes and picture paths come in numbered pairs from 1 to 20; the code
            // and picture that share a number belong to the same invoice.
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic1
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode2
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic2
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode3
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic3
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode4
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic4
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode5
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic5
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode6
        {
            get;
            set;
        }
        /// <summary>
        /// 发票地址
        /// </summary>
        public string Invoicepic6
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode7
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片
        /// </summary>
        public string Invoicepic7
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode8
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片
        /// </summary>
        public string Invoicepic8
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode9
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片
        /// </summary>
        public string Invoicepic9
        {
            get;
            set;
        }
        /// <summary>
        /// 发票二维码
        /// </summary>
        public string invoicecode10
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图图片
        /// </summary>
        public string Invoicepic10
        {
            get;
            set;
        }
        /// <summary>
        /// 打印评价水单信息
        /// </summary>
        public string evaluatetextmini
        {
            // A smaller variant of evaluatetext; the two are set separately.
            get;
            set;
        }
        /// <summary>
        /// 打印评价水单信息
        /// </summary>
        public string evaluatetext
        {
            get;
            set;
        }
        /// <summary>
        /// 星级评价图片
        /// </summary>
        public string evaluatepic
        {
            get;
            set;
        }

        /// <summary>
        /// 补打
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
        public string strOperationdiscountSummary { get; set; }

        /// <summary>
        /// 营业实收汇总
        /// </summary>
        public string strOperationreceivedamountsummary { get; set; }

        /// <summary>
        /// 充值实收汇总
        /// </summary>
        public string strRechargereceivedamountsummary { get; set; }

        /// <summary>
        /// 付款方式汇总
        /// </summary>
        public string strPaymentmethodsummary { get; set; }

        /// <summary>
        /// The properties from here that start with str are the printed captions for the slip, set
        /// per slip so the wording can change without changing the layout code.
        /// </summary>
        public string strSignatureofthecashier { get; set; }
        public string strOperator { get; set; }
        public string strTime { get; set; }

        /// <summary>
        /// 欢迎光临欢迎再次光临
        /// </summary>
        public string strHaveanicemeal { get; set; }
        public string strPhone { get; set; }
        public string strAddress { get; set; }
        public string strDateofinquiry { get; set; }
        public string strPrintTime { get; set; }
        public string strMemberconsumptionconfirmation { get; set; }

        /// <summary>
        /// 机台号
        /// </summary>
        public string strStationnumber { get; set; }

        /// <summary>
        /// 帐单号
        /// </summary>
        public string strBillnumber { get; set; }
        public string strCashier { get; set; }
        public string strTable { get; set; }

        /// <summary>
        /// //传到
        /// </summary>
        public string strInformationisforwardedto { get; set; }
        public string strNumberofguests { get; set; }
        public string strSerialnumber { get; set; }
        public string strPrinter { get; set; }
        public string strBanknotescollector { get; set; }
        public string strShift { get; set; }
        public string strWithdrawlargesumbanknote { get; set; }

        /// <summary>
        /// 交款人签名
        /// </summary>
        public string strSignatureofbanknotecollector { get; set; }
        public string strReservefund { get; set; }
        public string strMergeinto { get; set; }
        public string strChangeto { get; set; }
        public string strTransferto { get; set; }

        /// <summary>
        /// 结账单
        /// </summary>
        public string strCheckoutbill { get; set; }

        public string strOrdermethod { get; set; }
        public string strOrdernumber { get; set; }

        /// <summary>
        /// 第三方平台订单ID
        /// </summary>
        public string strThirdpartyplatformorderID { get; set; }

        public string strContact { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string strContactnumber { get; set; }

        /// <summary>
        /// 送货地址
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
        /// 期望送达时间
        /// </summary>
        public string strExpectingdeliverytime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string strNotes { get; set; }

        /// <summary>
        /// 合计消费
        /// </summary>
        public string strTotalconsumption { get; set; }
        public string strServiceline { get; set; }
        public string strHoteladdress { get; set; }
        public string strCustomerbill { get; set; }
        public string strDiscount { get; set; }

        /// <summary>
        /// 合计实收
        /// </summary>
        public string strTotalreceivedamount { get; set; }
        public string strPaymentmethod { get; set; }
        public string strDishname { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string strQuantity { get; set; }
        public string strAmount { get; set; }
        public string strNumber { get; set; }
        public string strUnitprice { get; set; }
        public string strDateofstatistics { get; set; }
        public string strShiftreport { get; set; }
        public string strReceivedamountsummary { get; set; }

        /// <summary>
        /// 付款人 //挂账人
        /// </summary>
        public string strPayer { get; set; }

        /// <summary>
        /// 代收人
        /// </summary>
        public string strCollector { get; set; }
        public string strAttandent { get; set; }
        public string strOpentabletime { get; set; }
        public string strCheckouttime { get; set; }

        /// <summary>
        /// 应收款
        /// </summary>
        public string strReceivableamount { get; set; }

        /// <summary>
        /// 总计应收款
        /// </summary>
        public string strTotalreceivables { get; set; }

        public string strScanQRcodeforinvoicing { get; set; }

        public string strOperationDistrict { get; set; }

        public string strMealsection { get; set; }

        public string strPresettlementtime { get; set; }

        public string strTasktypename { get; set; }

        public string strReceiptname { get; set; }

        public string strPrinternumber { get; set; }

        public string strPrintercode { get; set; }

        /// <summary>
        /// 应付款
        /// </summary>
        public string strPayableamounts { get; set; }

        /// <summary>
        /// Unlike the other text fields, the total page count starts as an empty string rather than
        /// null, so it can be joined into slip text before anyone sets it.
        /// </summary>
        private string _pagesum = "";
        /// <summary>
        /// 总页数
        /// </summary>
        public string pagesum
        {
            // The getter and setter do nothing beyond the backing field; they keep the
            // empty-string start that an auto-property without an initializer could not give in
            // this language version.
            get { return _pagesum; }
            set { _pagesum = value; }
        }

        /// <summary>
        /// 商户税务登记号
        /// </summary>
        public string shoptaxno
        {
            get;
            set;
        }

        /// <summary>
        /// 客户税务登记号
        /// </summary>
        public string taxno
        {
            get;
            set;
        }

        /// <summary>
        /// 尾单信息
        /// </summary>
        public string billendinfo
        {
            get;
            set;
        }

        /// <summary>
        /// 到达时间
        /// </summary>
        public string arrivestr
        {
            get;
            set;
        }

        /// <summary>
        /// 到达时间
        /// </summary>
        public string arrivetime
        {
            get;
            set;
        }

        /// <summary>
        /// 交班人
        /// </summary>
        public string handoverMan
        {
            get;
            set;
        }

        /// <summary>
        /// 接班人
        /// </summary>
        public string successor
        {
            get;
            set;
        }

        /// <summary>
        /// 执行总监/店长
        /// </summary>
        public string executiveDirector
        {
            get;
            set;
        }

        /// <summary>
        /// 全单备注显示行
        /// </summary>
        public string wholenoteline
        {
            get;
            set;
        }

        /// <summary>
        /// 当前账单整单备注
        /// </summary>
        public string wholenote
        {
            get;
            set;
        }

        /// <summary>
        /// 一维码条单据号
        /// </summary>
        public string barcode_billno
        {
            get;
            set;
        }

        /// <summary>
        /// 美团聚合码名称
        /// </summary>
        public string meituanAllinPayName
        {
            get;
            set;
        }
        /// <summary>
        /// 美团聚合码Code
        /// </summary>
        public string meituanAllinPayCode
        {
            get;
            set;
        }

        /// <summary>
        /// 删菜信息
        /// </summary>
        public string totaldish
        {
            get;
            set;
        }

        /// <summary>
        /// 删菜数量
        /// </summary>
        public string totaldishcount
        {
            get;
            set;
        }

        /// <summary>
        /// 删菜金额
        /// </summary>
        public string totaldishprice
        {
            get;
            set;
        }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string strStorename
        {
            get;
            set;
        }
        /// <summary>
        /// 贷款码
        /// </summary>
        public string oneDimensionalCode
        {
            get;
            set;
        }

        /// <summary>
        /// 会员桌号
        /// </summary>
        public string title3
        {
            get;
            set;
        }
        
        /// <summary>
        ///会员卡号 
        /// </summary>
        public string memberno
        {
            get;
            set;
        }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string membername
        {
            get;
            set;
        }

        /// <summary>
        /// 会员等级
        /// </summary>
        public string memberlevel
        {
            get;
            set;
        }

        /// <summary>
        /// 顾客主联会员信息行
        /// </summary>
        public string print_customer_member_line
        {
            get;
            set;
        }

        /// <summary>
        /// 服务费别称
        /// </summary>
        public string strServiceFeeAlias
        {
            get;
            set;
        }

        /// <summary>
        /// 茶位费别称
        /// </summary>
        public string StrTeaAlias
        {
            get;
            set;
        }

        /// <summary>
        /// 服务费
        /// </summary>
        public string serviceFee
        {
            get;
            set;
        }

        /// <summary>
        /// 茶位费
        /// </summary>
        public string teaFee
        {
            get;
            set;
        }

        /// <summary>
        /// 实价菜名称
        /// </summary>
        public string realpriceName
        {
            get;
            set;
        }

        /// <summary>
        /// 实价菜信息
        /// </summary>
        public string realprice
        {
            get;
            set;
        }

        /// <summary>
        /// 小程序订单
        /// </summary>
        public int appletOrder
        {
            // The mini-program order marker is an int and defaults to zero when unset.
            get;
            set;
        }

        /// <summary>
        /// 打印类型
        /// </summary>
        public string printtype
        {
            get;
            set;
        }

        /// <summary>
        /// 已付
        /// </summary>
        public string paidamount
        {
            // The paid and owed amounts each have a value field, and a matching str field that
            // holds their printed caption.
            get;
            set;
        }

        /// <summary>
        /// 已付总额
        /// </summary>
        public string strPaidamount
        {
            get;
            set;
        }

        /// <summary>
        /// 欠款
        /// </summary>
        public string owedamount
        {
            get;
            set;
        }

        /// <summary>
        /// 欠款总额
        /// </summary>
        public string strOwedamount
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(11)
        /// </summary>
        public string invoicecode11
        {
            // Pairs 11 to 20 continue the numbered invoice code and picture set begun by
            // invoicecode1.
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic11
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(12)
        /// </summary>
        public string invoicecode12
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic12
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(13)
        /// </summary>
        public string invoicecode13
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic13
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(14)
        /// </summary>
        public string invoicecode14
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic14
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(15)
        /// </summary>
        public string invoicecode15
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic15
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(16)
        /// </summary>
        public string invoicecode16
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic16
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(17)
        /// </summary>
        public string invoicecode17
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic17
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(18)
        /// </summary>
        public string invoicecode18
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic18
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(19)
        /// </summary>
        public string invoicecode19
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic19
        {
            get;
            set;
        }

        /// <summary>
        /// 发票二维码(20)
        /// </summary>
        public string invoicecode20
        {
            get;
            set;
        }
        /// <summary>
        /// 发票图片路径
        /// </summary>
        public string Invoicepic20
        {
            get;
            set;
        }

        /// <summary>
        /// 订单条形码
        /// </summary>
        public string headDataOrderbarcode
        {
            get;
            set;
        }
		
		/// <summary>
        /// 电话
        /// </summary>
        public string hotelphone
		{
			get;
			set;
		}
    }

    /// <summary>
    /// One printed dish line; a slip is made of one PrintHeadData plus any number of these.
    /// </summary>
    [System.Serializable]
    public class PrintDishesData
    {
        /// <summary>
        /// Every string field starts as an empty string and every number as zero, so a dish line
        /// built here and left partly filled formats without null checks on any of its fields.
        /// </summary>
        public PrintDishesData()
        {
            // The detail number starts at zero until the caller gives the line its own number.
            ditailno = 0;
            dishesno = "";
            dishesname = "";
            dnname = "";
            price = "";
            // Quantity is a double, so fractional portions such as 0.5 are kept; zero means no
            // quantity has been set.
            count = 0;
            amount = "";
            detailstatus = "";
            practiceName = "";
            remark = "";
            rcname = "";
            freestatus = "";
            countalias = "";
            // The return type and refund amount are doubles starting at zero, so a line with no
            // return prints as zero rather than failing.
            typeCount = 0;
            // The refund starts at zero, so totals that add it across lines are not thrown off by
            // unset entries.
            withdrawmoney =0;
            packgename = "";
            dishesPraName = "";
            number = "";
            seconddishesname = "";
            dishesdnname = "";
            pracName = "";
            pracSecondName = "";
            toppingName = "";
            reamarkName = "";
            singleamount = "";
            orderbarcode = "";
            // The line count is text and starts empty, not zero; code that needs a number from it
            // has to parse it first.
            lines = "";
        }

        /// <summary>
        /// 单句详细号
        /// </summary>
        public int ditailno
        {
            get;
            set;
        }
        /// <summary>
        /// 菜号
        /// </summary>
        public string dishesno
        {
            get;
            set;
        }
        /// <summary>
        /// 菜名
        /// </summary>
        public string dishesname
        {
            get;
            set;
        }
        /// <summary>
        /// 菜名称
        /// </summary>
        public string dnname
        {
            // Holds a name separate from dishesname; the two are set independently.
            get;
            set;
        }
        /// <summary>
        /// 价格
        /// </summary>
        public string price
        {
            get;
            set;
        }
        /// <summary>
        /// 份数
        /// </summary>
        public double count
        {
            // Quantity for this line; see the constructor for its starting value.
            get;
            set;
        }
        /// <summary>
        /// 金额
        /// </summary>
        public string amount
        {
            get;
            set;
        }
        /// <summary>
        /// 菜肴退菜状态
        /// </summary>
        public string detailstatus
        {
            get;
            set;
        }
        /// <summary>
        /// 做法
        /// </summary>
        public string practiceName
        {
            get;
            set;
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }
        /// <summary>
        /// 菜类别名称
        /// </summary>
        public string rcname
        {
            get;
            set;
        }
        /// <summary>
        /// 免费赠送
        /// </summary>
        public string freestatus
        {
            get;
            set;
        }
        /// <summary>
        /// 份
        /// </summary>
        public string countalias
        {
            get;
            set;
        }
        /// <summary>
        /// 退菜类型
        /// </summary>
        public double typeCount
        {
            // Although it is named as a type, this is stored as a double and defaults to zero.
            get;
            set;
        }
        /// <summary>
        /// 退菜退款
        /// </summary>
        public double withdrawmoney
        {
            get;
            set;
        }
        /// <summary>
        /// 套散菜名称
        /// </summary>
        public string packgename
        {
            get;
            set;
        }
        

        /// <summary>
        /// 菜肴备注
        /// </summary>
        public string dishesPraName
        {
            get;
            set;
        }

        /// <summary>
        /// 序号
        /// </summary>
        public string number
        {
            get;
            set;
        }
        /// <summary>
        /// 第二语言名称
        /// </summary>
        public string seconddishesname
        {
            get;
            set;
        }
        /// <summary>
        /// 菜第二语言
        /// </summary>
        public string dishesdnname
        {
            get;
            set;
        }
        /// <summary>
        /// Holds practice text beside practiceName; the two are set independently.
        /// </summary>
        public string pracName
        {
            get;
            set;
        }
        /// <summary>
        /// Second-language counterpart of pracName.
        /// </summary>
        public string pracSecondName
        {
            get;
            set;
        }
        /// <summary>
        /// 加料信息
        /// </summary>
        public string toppingName
        {
            get;
            set;
        }
        /// <summary>
        /// 做法备注信息
        /// </summary>
        public string reamarkName
        {
            get;
            set;
        }
        /// <summary>
        /// 单品合计(包含做法费和套餐费）smallt
        /// </summary>
        public string singleamount
        {
            // Kept as text; this is the per-item total that includes any practice and set-meal
            // charges.
            get;
            set;
        }

        /// <summary>
        /// 订单条形码
        /// </summary>
        public string orderbarcode
        {
            get;
            set;
        }

        /// <summary>
        /// 行数
        /// </summary>
        public string lines
        {
            get;
            set;
        }
    }
}
