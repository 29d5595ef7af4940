/*
 * Holds the process-wide state of the point-of-sale client as static fields: login, shop and shift
 * data, settings from the server and local configuration, device handles and the list of loaded
 * plug-ins. Nothing here loads or saves values; other code assigns the fields and reads them back,
 * so a value is only current once whatever sets it has run, and every reader sees the same single
 * copy. GetPluginByName and GetPluginByType search Pluggers and build a fresh plug-in per call,
 * and AuthorizationInit returns the three authorisation limits to their starting values.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Config;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 公共信息类: the POS's shared state (login, shop, shift, settings read from the server and
    /// from App.config) and the registry of the loaded plug-ins.
    /// </summary>
    public static class Public
    {
        #region 枚举

        /// <summary>
        /// 后台类型 (Public.backgroundType, from the server's schemaOMP): 0 standard, 1 OMP, 2 the
        /// enterprise back office.
        /// </summary>
        public enum BackgroundType
        {
            /// <summary>
            /// Members carry explicit values so the int in backgroundType can be cast or compared
            /// directly, e.g. backgroundType 2 is BanYouFang.
            /// </summary>
            KFC = 0,
            IA = 1,
            BanYouFang = 2
        }

        /// <summary>
        /// 快捷菜单窗口: ModeSettings is the settings screen (ShortcutMenu.CurrentShortcutMenuWindow
        /// 12), StaffMeal the staff-meal entry of the side menu (SetIconVisible flag 1).
        /// </summary>
        public enum MenuWindow
        {
            /// <summary>
            /// The explicit numbers let a stored int be cast straight to a member; note that 12
            /// does not follow on from 1.
            /// </summary>
            StaffMeal = 1,
            ModeSettings = 12
        }

        /// <summary>
        /// 插件类型 (the PluginType export metadata of a plug-in).
        /// </summary>
        public enum PluginType
        {
            /// <summary>
            /// The only member, with the implicit value 0.
            /// </summary>
            MembershipLabel
        }

        #endregion

        #region 插件

        /// <summary>
        /// 插件列表: plug-in type, plug-in name, plug-in type name (filled by Global.GetPlugins).
        /// </summary>
        public static List<Tuple<Type, string, string>> Pluggers = new List<Tuple<Type, string, string>>();

        /// <summary>
        /// 根据插件名称取得插件: a new instance of the first loaded plug-in of that name; null when
        /// none is loaded.
        /// </summary>
        public static IPlugger GetPluginByName(string pluginName)
        {
            // The name match is an exact, case-sensitive string compare on Item2; with duplicate
            // names the entry added first wins.
            Tuple<Type, string, string> plugger = Pluggers.FirstOrDefault(s => s.Item2 == pluginName);
            if (plugger == null)
                return null;
            // CreateInstance needs a public parameterless constructor and throws without one; a
            // type that does not implement IPlugger gives null through the as cast rather than an
            // exception. No instance is cached, so state held by one returned plug-in is not seen
            // by the next call.
            return Activator.CreateInstance(plugger.Item1) as IPlugger;
        }

        /// <summary>
        /// 根据插件类型取得插件: a new instance of the first loaded plug-in of that type; null when
        /// none is loaded.
        /// </summary>
        public static IPlugger GetPluginByType(string pluginType)
        {
            // Works like GetPluginByName but matches Item3; a null pluginType matches only an
            // entry whose Item3 is null.
            Tuple<Type, string, string> plugger = Pluggers.FirstOrDefault(s => s.Item3 == pluginType);
            if (plugger == null)
                return null;
            // As above, each call returns a new object, so two calls for the same type never share
            // an instance.
            return Activator.CreateInstance(plugger.Item1) as IPlugger;
        }

        #endregion

        #region 授权

        /// <summary>授权人最大折扣 (100 = no discount allowed below full price)</summary>
        public static double AuthorizationMaxdiscount = 100;
        /// <summary>授权人单品赠送上限</summary>
        public static double AuthorizationSinglegivelimit = 0;
        /// <summary>授权人整单赠送上限</summary>
        public static double AuthorizationOrdergivelimit = 0;

        /// <summary>
        /// 授权初始化: drops the limits of a supervisor's authorisation once it has been used.
        /// </summary>
        public static void AuthorizationInit()
        {
            // The values equal the field initialisers above, so after this call the limits are as
            // at start-up: 100 for the maximum discount and 0 for both gift limits.
            AuthorizationMaxdiscount = 100;
            AuthorizationSinglegivelimit = 0;
            AuthorizationOrdergivelimit = 0;
        }

        #endregion

        #region 服务器 / 网络

        /// <summary>门店服务器IP</summary>
        public static string ServerIP = "";
        /// <summary>云服务器IP</summary>
        public static string YunServerIP = "";
        /// <summary>云服务器协议 (http/https)</summary>
        public static string scheme = "";
        /// <summary>本机IP</summary>
        public static string LocalIpV4HostIP = "";
        /// <summary>本机IP列表</summary>
        public static List<string> LocalIpV4HostIPList = new List<string>();
        /// <summary>API连接状态</summary>
        public static bool IsConnectedApi = false;
        /// <summary>是否在监听</summary>
        public static bool IsListener = false;
        /// <summary>接口配置 (Config/System/ApiConfig.json)</summary>
        public static List<ApiConfigViewModel> apiConfig = new List<ApiConfigViewModel>();
        /// <summary>功能控制配置 (Config/User/FunctionControlConfig.json)</summary>
        public static FunctionControlConfigViewModel functionContolConfig;
        /// <summary>后台类型, see BackgroundType</summary>
        public static int backgroundType = 0;
        /// <summary>终端程序是否启动 / 已启动</summary>
        public static bool StartTerminal = false;
        /// <summary>
        /// Started and StartedTerminal are kept as two separate flags, one for each state named in
        /// the summary, and both are false until assigned.
        /// </summary>
        public static bool StartedTerminal = false;
        /// <summary>打印程序是否启动 / 已启动</summary>
        public static bool StartPrint = false;
        public static bool StartedPrint = false;

        #endregion

        #region 门店 / 授权文件

        /// <summary>
        /// Shop identity strings start as "" rather than null, so code that reads them before they
        /// are assigned gets empty text and no null reference.
        /// </summary>
        public static string OgnGuid = "";
        public static string OgnNo = "";
        public static string OgnName = "";
        public static string OgnPosNo = "";
        /// <summary>门店模块, e.g. "1,2" (1 中餐, 2 收银)</summary>
        public static string OgnMudule = "";
        public static string License = "";
        /// <summary>授权剩余天数</summary>
        public static int ExpireDay = 0;
        public static string SnKey = "";
        public static string ognId = "";
        public static string merchantid = "";
        public static string merchantname = "";
        /// <summary>商户编码</summary>
        public static string schema = "";
        public static int yzorwsh = 0;
        public static int shareflag = 0;
        public static string configmonth = "";

        #endregion

        #region 登录人 / 班次

        /// <summary>
        /// Login values start at 0 or "" and stay there until assigned, so a LoginId of 0 is what
        /// code sees before anyone logs in.
        /// </summary>
        public static int LoginId = 0;
        public static string LoginNo = "";
        public static string LoginPwd = "";
        public static string loginName = "";
        public static string loginAvatar = "";
        public static string omp_epid = "";
        public static int UserGrade = 0;
        public static int usermode = 0;
        /// <summary>
        /// Lists are created here so callers can add to or search them without a null check;
        /// assigning a new list replaces it for every reader.
        /// </summary>
        public static List<privilege> PrivilegeList = new List<privilege>();
        public static double MaxChange = 0;
        public static double maxdiscount = 0;
        public static double singlegivelimit = 0;
        public static double ordergivelimit = 0;
        public static int byjflag = 0;
        public static int shiftflag = 0;
        public static int stid = 0;
        public static int chinesemealtype = 0;
        public static int choosepayment = 0;
        public static int ecotype = 0;
        public static int ecoisonline = 0;
        /// <summary>
        /// BillShiftid and Shift have no initialiser and are null until set, while paydate and
        /// dayvalue start as DateTime.MinValue.
        /// </summary>
        public static string BillShiftid;
        public static string Shift;
        public static DateTime paydate;
        public static DateTime dayvalue;
        /// <summary>开班类型</summary>
        public static int OpenShiftType = 0;
        /// <summary>有未交班</summary>
        public static bool ExistShiftToClose = false;

        /// <summary>
        /// The Current objects start as empty instances rather than null, so property reads work
        /// before login but return default values.
        /// </summary>
        public static PosUser CurrentUser = new PosUser();
        public static PosEnt CurrentEnt = new PosEnt();
        public static PosBrand CurrentBrand = new PosBrand();
        public static PosOperator CurrentOperator = new PosOperator();
        public static PosPrinter CurrentPrinter = new PosPrinter();

        #endregion

        #region 语言

        /// <summary>
        /// LanguageId is a string that starts at "1", while the other language fields start empty.
        /// </summary>
        public static string LanguageId = "1";
        public static string Language = "";
        public static string LanguageName = "";
        public static string Contury = "";
        public static string strLoginbyDefault = "";

        #endregion

        #region 系统配置 (getsysconfig)

        /// <summary>
        /// isonline, paymentchannel, alipaymentchannel and takeoutstatus start at -1 and
        /// closeaccountsrefuntBool at 1, so a test for 0 on these is false until real values are
        /// assigned.
        /// </summary>
        public static int id = 0;
        public static int omsid = 0;
        public static int isonline = -1;
        public static int paymentchannel = -1;
        public static int alipaymentchannel = -1;
        public static int takeoutstatus = -1;
        public static int choosedishesflag = 0;
        public static int closeaccountsrefuntBool = 1;
        public static int dailytype = 0;
        public static int defaultOrderer = 0;
        public static int ganyingordertype = 0;
        public static int gratuityflag = 0;
        public static int intelligencetype = 0;
        public static int invoicedefault = 0;
        public static int invoiceflag = 0;
        public static int InvoiceChannel = 0;
        public static bool InvoiceSplit = false;
        public static int jejdvalue = 0;
        public static int chineseFoodJejdValue = 0;
        public static int lengthtime = 0;
        public static int logisticsisopen = 0;
        public static int meituansplit = 0;
        public static int memberCouponReminder = 0;
        public static int multilingual = 0;
        public static bool needPayConfirm = false;
        public static int orglogintype = 0;
        public static int parentchildflag = 0;
        public static int checkprintdefault = 0;
        public static int checkprintlanguage = 0;
        public static int checkprintsecondlanguage = 0;
        public static int checkprinttype = 0;
        public static int preprintdefault = 0;
        public static int preprintlanguage = 0;
        public static int preprintsecondlanguage = 0;
        public static int preprinttype = 0;
        public static string servicename = "";
        public static string teaname = "";
        public static string skillgroup = "";
        public static int smallchangeflag = 0;
        public static int threepartydiscount = 0;
        public static int weighingdishes = 0;
        public static int AutomaticCheckout = 0;
        public static int OpenSshStoreCard = 0;
        public static int IsOpenCustomRemarks = 0;
        public static int IsOpenDeposit = 0;
        public static double DepositAmount = 0;
        public static int DepositType = 0;
        /// <summary>
        /// KcDefaultOrderNumber starts at 1, unlike the surrounding numeric settings, which start
        /// at 0.
        /// </summary>
        public static int KcDefaultOrderNumber = 1;
        public static string LogotypeStr = "";
        public static bool IsRequiredReason = false;
        /// <summary>赠送/免单自定义原因: (0 赠送 / 1 免单, 是否可自定义)</summary>
        public static List<Tuple<int, int>> IsOpentCustomReasonList = new List<Tuple<int, int>>();
        /// <summary>未填原因时发送的原因</summary>
        public static string DefaultReason = "无";
        public static bool IsViewStaffMeal = false;
        public static bool ChineseFoodPopupModifyDishesCount = false;
        public static int RefreshBool = 0;

        #endregion

        #region 基站 / 设备

        /// <summary>
        /// Device fields start at 0 or false, the uninitialised state that the comments on
        /// ElectronicScaleDev and intelligencetypeInit describe.
        /// </summary>
        public static int BLType = 0;
        public static int BLPrePrintOrCustomerFlag = 0;
        public static int KdsStartup = 0;
        /// <summary>IC卡读卡器句柄 (rf_init)</summary>
        public static int Icdev = 0;
        /// <summary>
        /// Starts as an empty list, so code that walks the configured readers does nothing until
        /// entries are added.
        /// </summary>
        public static List<ReadCardDeviceClass> ReadCardDeviceCls = new List<ReadCardDeviceClass>();
        public static bool IsStartFindICCard = false;
        public static bool isWriteRFTagBool = false;
        /// <summary>电子秤状态: 0 未初始化, 1 已初始化</summary>
        public static int ElectronicScaleDev = 0;
        public static List<getElectronicScaleClass> gElectronicScaleCls = new List<getElectronicScaleClass>();
        public static bool IsOpenElectronicScale = false;
        public static List<getIntelligenceTypeClass> intelligenceTypeList = new List<getIntelligenceTypeClass>();
        public static bool IntelligencetypeIsOpenBool = false;
        /// <summary>智能餐盘: 0 未初始化, 1 已初始化</summary>
        public static int intelligencetypeInit = 0;
        public static bool CallingDeviceStart = false;
        public static bool GuestDisplay = false;
        public static int IsOpenExceptionalPrinter = 0;

        #endregion

        #region 本机设置 (App.config)

        /// <summary>
        /// Local settings from App.config start as false, 0 or empty and keep those values if
        /// nothing assigns them.
        /// </summary>
        public static bool isFullKeyboard = false;
        public static bool MultiTouch = false;
        public static bool CornerMarkOnOffBool = false;
        public static bool GuQingOnOffBool = false;
        public static bool OrderNoOnOffBool = false;
        public static bool PaymentOrderOnOffBool = false;
        public static bool PrintdishnotesonbillOnOffBool = false;
        public static bool PriceChangingDishes = false;
        public static bool IsViewAllDishesCategory = false;
        public static bool KcLastStatus = false;
        public static bool TableCardNumberRemind = false;
        public static bool ConfirmScanPaymentBool = false;
        public static bool MobilePaymentVoiceReminderIsOpen = false;
        public static int MobilePaymentVoiceReminderVoiceType = 0;
        public static bool PrintTaskAbnormalVoiceReminderBool = false;
        public static bool KCDoubleCheckOutPaymentMsgBool = false;
        public static bool KCShowTheSameItemInTheSameLineWhenOrderingBool = false;
        public static bool isAutoCOReminding = false;
        public static bool isTakeOutFoodVoice = false;
        public static bool isWXReminding = false;
        /// <summary>选中的区域 (space separated)</summary>
        public static string GetSelectLocs = "";
        /// <summary>导航栏: 一级 / 更多</summary>
        public static List<int> OneNavList = new List<int>();
        /// <summary>
        /// MoreNavList, like OneNavList, starts empty, so both navigation lists show nothing until
        /// filled.
        /// </summary>
        public static List<int> MoreNavList = new List<int>();

        #endregion

        /// <summary>结账提示</summary>
        public static string CheckoutMsg;
    }
}
