/*
 * Keeps the till's cached basic data (tables, business locations, payment methods, staff, report
 * categories, remark dictionaries, device links and barcode rules) in public static fields that
 * the rest of the UI reads, and refreshes that data from back-office services.
 * SystemBaseDataDetialInitLoad is the refresh entry point. It admits one run at a time through a
 * locked flag, checks connectivity on a background task, and then calls the loaders in a fixed
 * order. Most loaders hash the returned list as JSON with MD5 and replace the cache only when the
 * hash differs from the value kept in the matching *Md5Old field. The class also provides helpers
 * built on those caches: license checks, payment-channel lookup, building and reading back member
 * payment lines, barcode-to-dish matching, popup slot tracking, language switching and shift-name
 * formatting.
 */
using ElectronicEquipment.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.BasicData;
using PelvaVia.Catering.Models.Fingerprint;
using PelvaVia.Catering.Models.Payment;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Payment.WeiShengHuo;
using PelvaVia.Catering.Models.Enum;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.Service.upgrade;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.Service.Store;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.BasicData;
using PelvaVia.Catering.Licenses;
using PelvaVia.Catering.PosInfos;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// Because the class is static, its state lasts for the whole process and every window shares
    /// it. Most loaders assign a new list reference, so a caller that still holds the old reference
    /// keeps the old contents. GetBarcodeList and GetPCByExt2ForPaymentchannel clear the old list
    /// before reassigning it, so for those two an old reference becomes empty.
    /// </summary>
    public static class BasicsStaticInformationClass
    {
        /// <summary>
        /// 账单上的会员类别
        /// </summary>
        public static string BillMemberGrade = "";

        /// <summary>
        /// 报表分类
        /// </summary>
        public static List<reportcategory> reportcategoryLists;

        /// <summary>
        /// 用户列表
        /// </summary>
        public static List<employees> userInfoList;

        /// <summary>
        /// 用户列表-点菜模式使用
        /// </summary>
        public static List<employees> OrderOperationUserInfoList;

        /// <summary>
        /// 营业点列表(特殊-包含B单外卖格式)
        /// </summary>
        public static List<businessloc> businesslocList = new List<businessloc>();

        /// <summary>
        /// 营业点列表(除掉B单外卖格式)
        /// </summary>
        public static List<businessloc> businesslocListAll = new List<businessloc>();

        /// <summary>
        /// 桌位列表
        /// </summary>
        public static List<Tableslist> tableList = new List<Tableslist>();

        /// <summary>
        /// 门店列表
        /// </summary>
        public static List<StoreDisplayClass> sdclist = new List<StoreDisplayClass>();

        /// <summary>
        /// Backing cache for systemConfigList. It stays null until the first read.
        /// </summary>
        private static List<string> systemConfigs;
        /// <summary>
        /// 系统配置: this till's hardware as CommonService.GetSystemConfig reads it (CPU id, CPU model, memory, disk,
        /// OS, board serial, MAC), read once; null when it can't be read.
        /// </summary>
        public static List<string> systemConfigList
        {
            get
            {
                // The null test runs on every read, so if GetSystemConfig returns null the next
                // read calls it again instead of keeping the null.
                if (systemConfigs == null)
                {
                    systemConfigs = new CommonService().GetSystemConfig();
                }
                return systemConfigs;
            }
        }

        /// <summary>
        /// The store and till sent with the hardware to PCPOSInfo.do: store id, store no, store name, POS no.
        /// </summary>
        public static List<string> posInfoList
        {
            // A new list is built on every read from the current Public values, so it reflects any
            // later SetPublicParameter call, for example after CheckLicense has rewritten OgnGuid
            // and OgnName.
            get { return new List<string> { Public.OgnGuid, Public.OgnNo, Public.OgnName, Public.OgnPosNo }; }
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        public static List<payment> PaymentLists;

        /// <summary>
        /// 支付方式：结算用 
        /// </summary>
        public static List<payment> PaymentListsForSettleAccounts = new List<payment>();

        /// <summary>
        /// 支付方式：会充用
        /// </summary>
        public static List<payment> PaymentListsForMemCharge;

        /// <summary>
        /// 广告
        /// </summary>
        public static GetAdvertisingReturnsClass GetAdvertisingReturnsCls;

        /// <summary>
        /// 码牌叫号-叫号附属设备-条件查询
        /// </summary>
        public static List<getCallingDeviceClass> getCallingDeviceCls;

        /// <summary>
        /// 做法分类-码表
        /// </summary>
        public static List<practiceCategoryClass> getpracticeCategoryCls = new List<practiceCategoryClass>();

        /// <summary>
        /// 从总部同步时的条件判断
        /// </summary>
        public static string updatetimeOld = "9999-12-31 00:00:00";

        /// <summary>
        /// Each loader keeps its own hash. The cache is replaced when the new MD5 hex differs, and
        /// the new hash is stored either way. All of these start null and an MD5 hex string is
        /// never null, so the first successful load of each list always replaces the cache.
        /// </summary>
        public static string tableListMd5Old;
        public static string reportcategoryListsMd5Old;
        public static string reportcategoryListsMd5Old_V2;
        public static string PracticeCategoryListMd5Old;
        public static string userInfoListMd5Old;
        public static string OrderOperationUserInfoListMd5Old;
        public static string DictionaryListMd5Old;
        public static string DictionaryTypeListMd5Old;
        public static string AdvertisingMd5Old;
        /// <summary>
        /// These two hold MD5 hashes as well: GetReadingcardVoid and GetElectronicScaleVoid store
        /// the hash of their device lists here.
        /// </summary>
        public static string ReadingcardOld;
        public static string ElectronicscaleOld;
        public static string CallingDeviceMd5Old;
        public static string businesslocListMd5Old;
        public static string PaymentListsMd5Old;
        public static string PaymentListsForSettleAccountsMd5Old;

        /// <summary>
        /// These service instances are shared across sync runs. The other loaders create a new
        /// service object on each call.
        /// </summary>
        private static DishesCategoryService dishesCategoryService = new DishesCategoryService();
        private static UpgradeAndSearchService upgradeAndSearchService = new UpgradeAndSearchService();
        private static OperateService operateService = new OperateService();

        public static bool DeblockingBool = false;
        /// <summary>
        /// RemarkLoad replaces this list as a whole. Each remark property below filters it by
        /// dntype, so all of them change together after a RemarkLoad.
        /// </summary>
        public static List<dictionary> _DictionaryList = new List<dictionary>();
        public static List<dictionary> DictionaryList
        {
            get { return BasicsStaticInformationClass._DictionaryList; }
            set { BasicsStaticInformationClass._DictionaryList = value; }
        }
        /// <summary>
        /// 通用备注
        /// </summary>
        public static List<dictionary> RemarkList
        {
            // Builds a new list on every read. It starts with a synthetic entry (dnid 9999, order
            // 0, remarkid -1, text from the str_Hold resource) and then adds the dntype 3 rows in
            // their stored order. Callers can tell the synthetic row apart by its remarkid of -1.
            get
            {
                List<dictionary> remarks = new List<dictionary>();
                dictionary d = new dictionary();
                d.dnid = 9999;
                d.dnname = Application.Current.TryFindResource("str_Hold").ToString();/*Hold*/
                d.order = 0;
                d.remarkid = -1;
                remarks.Add(d);
                remarks.AddRange(DictionaryList.Where(s => s.dntype == 3).ToList());
                return remarks;
            }
        }
        /// <summary>
        /// Set by RemarkLoad from the same reply as DictionaryList, so the two always come from one
        /// fetch.
        /// </summary>
        public static List<dictionaryTypeClass> RemarkTypeList
        {
            get;
            set;
        }

        /// <summary>
        /// 退菜备注
        /// </summary>
        public static List<dictionary> BackRemarkList
        {
            // Each remark property returns a new filtered List. Callers can therefore add to or
            // remove from it without touching DictionaryList, although the dictionary objects
            // inside are shared.
            get { return DictionaryList.Where(s => s.dntype == 7).ToList(); }
        }

        /// <summary>
        /// 赠送备注·
        /// </summary>
        public static List<dictionary> GiveRemarkList(bool isNeedDefaultReason = false)
        {
            // The default call drops entries whose dnno is "00". RemarkLoad stores that entry's
            // name in Public.DefaultReason. For example, dntype 6 rows numbered 00, 01 and 02 give
            // 01 and 02 by default, and all three when isNeedDefaultReason is true.
            if (isNeedDefaultReason)
            {
                return DictionaryList.Where(s => s.dntype == 6).ToList();
            }
            else
            {
                var reasons = DictionaryList.Where(s => s.dntype == 6).ToList();
                reasons.RemoveAll(s => s.dnno == "00");
                return reasons;
            }
        }
        /// <summary>
        /// 赠送备注·
        /// </summary>
        public static List<dictionary> MaiZengGiveRemarkList
        {
            // Uses dntype 66, a separate set from GiveRemarkList. Any "00" entry is kept here.
            get { return DictionaryList.Where(s => s.dntype == 66).ToList(); }
        }

        /// <summary>
        /// 折扣备注
        /// </summary>
        public static List<dictionary> DiscountRemarkList
        {
            get
            {
                // Removes the "00" default-reason entry in the same way as the default
                // GiveRemarkList call. For example, discount rows 00 and 05 give only 05.
                var discountReasons = DictionaryList.Where(s => s.dntype == 4).ToList();
                discountReasons.RemoveAll(s => s.dnno == "00");
                return discountReasons;
            }
        }
        /// <summary>
        /// 外卖退单原因
        /// </summary>
        public static List<dictionary> TakeOutFoodCancelReasonList
        {
            get { return DictionaryList.Where(s => s.dntype == 11).ToList(); }
        }
        /// <summary>
        /// 统计台查小票备注
        /// </summary>
        public static List<dictionary> CounterCheckRemarkList
        {
            get { return DictionaryList.Where(s => s.dntype == 9).ToList(); }
        }

        /// <summary>
        /// 沽清备注
        /// </summary>
        public static List<dictionary> GuQingRemarkList
        {
            get { return DictionaryList.Where(s => s.dntype == 12).ToList(); }
        }
        /// <summary>
        /// 免单备注
        /// </summary>
        public static List<dictionary> MianDanRemarkList
        {
            get { return DictionaryList.Where(s => s.dntype == 8).ToList(); }
        }
        /// <summary>
        /// 残表拒绝原因
        /// </summary>
        public static List<dictionary> CanBiaoRenQunRemarkList
        {
            get { return DictionaryList.Where(s => s.dntype == 14).ToList(); }
        }
        /// <summary>
        /// 主动下机原因
        /// </summary>
        public static List<dictionary> MoLingRemarkList
        {
            get { return DictionaryList.Where(s => s.dntype == 15).ToList(); }
        }

        /// <summary>
        /// 弹窗控制
        /// </summary>
        public static List<int> PopupList
        {
            // Slot table for stacked popups, used by GetTopFrom and setTopFrom. A value of 0 marks
            // a free slot; any other value is the TypeFlag of the popup in that slot. It must be
            // assigned before either method runs.
            get;
            set;
        }

        /// <summary>
        /// Covers only the test-and-set of SystemBaseDataDetialInitLoadBool. The sync work itself
        /// runs on tasks outside the lock.
        /// </summary>
        private static readonly object syncLoadLock = new object();
        /// <summary>
        /// 同步线程后台最多只允许运行一个线程
        /// 同步内容
        /// </summary>
        /// <param name="state"></param>
        public static void SystemBaseDataDetialInitLoad(object state)
        {
            // Has the WaitCallback shape (state is not used) so it can be queued on the thread
            // pool, as LoadLanguage does. The method returns at once and all loading happens in
            // the task chain below. A call that arrives while a run is active only writes a log
            // line.
            try
            {
                // The busy flag is tested and set in one step, before the online check, so a
                // request arriving while a sync starts is turned away.
                lock (syncLoadLock)
                {
                    if (getfromWindowFlagClass.SystemBaseDataDetialInitLoadBool)
                    {
                        WriteLog("同步进行中，又接到同步指令放弃");
                        return;
                    }
                    getfromWindowFlagClass.SystemBaseDataDetialInitLoadBool = true;
                }

                // The first task writes IsLink and the continuation reads it. A continuation only
                // starts after its antecedent has finished, so the read sees the online result.
                bool IsLink = false;

                // If Global.IsOnLine throws, IsLink stays false. The continuation still runs,
                // loads nothing, and the final continuation still clears the flag.
                Task.Factory.StartNew(() => { IsLink = Global.IsOnLine(); }).ContinueWith(t =>
                {
                    WriteLog("同步开始");

                    if (IsLink)
                    {
                        // CheckPosInfo returns 1 only after it has written a changed license file
                        // and run CheckLicense again. Only then are the terminal and print
                        // services notified through WindowsApiService.
                        if (CheckPosInfo() == 1)
                        {
                            new _AppCode.WindowsApiService().SendMessageToTerminalServiceAndPrintService();
                        }

                        //数据缓存
                        GetSysConfig();
                        // GetSysConfig ran just before this so that later steps see fresh
                        // settings; Public.multilingual, for example, decides the language fetch
                        // below. The loads run one after another on this continuation. Most catch
                        // their own errors, but GetShopShowForPosReport has no catch, so an
                        // exception there skips every load after it.
                        BusinessLocLoad();
                        TableLoad();
                        PaymentListLoad();
                        OrderOperationLoadUserInfo();//用户信息-收银台点菜模式
                        GetShopShowForPosReport();
                        reportcategory_Load(false);
                        reportcategory_Load_V2();
                        PracticeCategoryLoad();//做法-分类
                        // Replaces DictionaryList and RemarkTypeList with the reply for dntype 0.
                        // It has no hash check, so every successful sync replaces them.
                        RemarkLoad(0);
                        LoadUserInfo();//用户

                        // The card reader, scale and fingerprint lookups run only for
                        // backgroundType 0 or 2. For other values those device settings keep what
                        // earlier runs left.
                        if (Public.backgroundType == 0 || Public.backgroundType == 2)
                        {
                            GetReadingcardVoid();
                        }
                        if (Public.backgroundType == 0 || Public.backgroundType == 2)
                        {
                            GetElectronicScaleVoid();
                        }
                        if (Public.backgroundType == 0 || Public.backgroundType == 2)
                        {
                            // GetFingerprintConfig clears or sets
                            // ElectronicEquipmentConfig.FingerprintConfig, and the
                            // fingerprint-list fetch at the end of this block tests that value.
                            // When this call is skipped, the test sees whatever an earlier run
                            // stored.
                            GetFingerprintConfig();
                        }
                        GetCallingDeviceVoid();

                        // Advertising settings are fetched only when more than one screen is
                        // attached.
                        if (System.Windows.Forms.Screen.AllScreens.Length > 1)
                        {
                            BasicsStaticInformationClass.GetAdvertisingsettingsVoid(false);
                        }
                        // GetSysConfig has just refreshed Public.multilingual. If that refresh
                        // failed, CommonsPublicValueFalse set it to 0 and the language download is
                        // skipped.
                        if (Public.multilingual == 1)
                        {
                            GetLanguageForAPI();
                        }
                        // Quick keys are fetched only on full-keyboard tills with someone logged
                        // in, and only while none are cached. UpdateAutoClsAutoUpdate starts the
                        // fetch asynchronously, so this sync does not wait for it, and its errors
                        // do not reach this catch.
                        if (Public.isFullKeyboard && !string.IsNullOrEmpty(Public.LoginNo))
                        {
                            try
                            {
                                if (getfromWindowFlagClass._UserQuickkeys == null || getfromWindowFlagClass._UserQuickkeys.Count() == 0)
                                {
                                    UpdateAutoClsAutoUpdate();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // This fills getfromWindowFlagClass.barcodeList, which GetDishByBarcode
                        // and GetPackDetailsDishByBarcode read. The next call fills the channel
                        // table that getPayChannelVoid searches for getPassages.
                        GetBarcodeList();
                        //获取支付通道
                        GetPCByExt2ForPaymentchannel();

                        try
                        {
                            // Only backgroundType 1 and 2 ask the PromotionControl plugin, when it
                            // is loaded, to run getMarketingbaseinfo. Any plugin exception is
                            // swallowed so the rest of the sync goes on.
                            switch (Public.backgroundType)
                            {
                                case 1:
                                case 2:
                                    IPlugger promotionControlPlugin = Public.GetPluginByName("PromotionControl");
                                    if (promotionControlPlugin != null)
                                    {
                                        promotionControlPlugin.Execute("getMarketingbaseinfo");
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Runs whenever a fingerprint device is configured. Page 1 with a limit of
                        // int.MaxValue - 1 asks for the whole list in a single page.
                        if (ElectronicEquipmentConfig.FingerprintConfig != null)
                        {
                            PublicClass.fingerprintListResponseModel = new EmployeeService().GetUserInfoFingerPrintList(new FingerprintListRequestModel()
                            {
                                page = 1,
                                limit = int.MaxValue - 1,

                            }, true);
                        }
                    }
                }).ContinueWith(t =>
                {
                    // A separate continuation, so the flag is cleared also when a load above throws.
                    getfromWindowFlagClass.SystemBaseDataDetialInitLoadBool = false;
                    WriteLog("同步结束");
                });
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("SystemBaseDataDetialInitLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// Parameterless delegate that runs GetUserQuickkeysVoid through BeginInvoke.
        /// CallbackMethod then calls EndInvoke on the same instance, which completes the call and
        /// rethrows any exception it raised.
        /// </summary>
        public delegate void Asyncdelegate();
        static void CallbackMethod(IAsyncResult ar)
        {
            // AsyncState holds the delegate itself, passed as the second BeginInvoke argument, so
            // EndInvoke is called on the same instance that started the call.
            Asyncdelegate userCard = (Asyncdelegate)ar.AsyncState;
            userCard.EndInvoke(ar);
        }
        /// <summary>
        /// 自动更新总部的快捷按钮数据
        /// (收银台可以不用点击下载按钮的作用)
        /// </summary>
        private static void UpdateAutoClsAutoUpdate()
        {
            // Returns at once. GetUserQuickkeysVoid runs on a pool thread and CallbackMethod
            // finishes it.
            Asyncdelegate userCard = new Asyncdelegate(GetUserQuickkeysVoid);
            userCard.BeginInvoke(new AsyncCallback(CallbackMethod), userCard);
        }
        /// <summary>
        /// 查询用户对应的快捷按钮
        /// </summary>
        private static void GetUserQuickkeysVoid()
        {
            // Replaces the quick-key cache with the API reply. The sync only calls this path while
            // that cache is null or empty.
            getfromWindowFlagClass._UserQuickkeys = SettleAccounts.Api.GetUserQuickkeys(true);
        }

        /// <summary>
        /// 条码列表
        /// </summary>
        public static void GetBarcodeList()
        {
            try
            {

                // The barcode rules decide how the barcode helpers split a 13-digit code into
                // prefix, dish number and unit value. A failed reply keeps the previous rules.
                ApiModel<BarcodeClass> barcodeclasslist = new BasicDataService().GetBarcodeRule(false);
                if (barcodeclasslist != null && barcodeclasslist.code == "0")
                {
                    // Clear empties the old list object itself before the field points at the
                    // reply's list, so any code still holding the old reference sees no rules.
                    getfromWindowFlagClass.barcodeList.Clear();

                    getfromWindowFlagClass.barcodeList = barcodeclasslist.list;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("GetBarcodeList出错:" + barcodeclasslist?.msg);

                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetBarcodeList出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 获取门店参数配置--》配置 普通数据
        /// </summary>
        public static void GetSysConfig()
        {
            try
            {
                // The request carries this till's IPv4 address, which IsSiteIpExit may have set,
                // so the reply holds the settings for this machine.
                LocalComputerIP newIp = new LocalComputerIP();
                newIp.computerip = Public.LocalIpV4HostIP;

                SystemConfigModel systemconfigModel = new BasicDataService().GetSystemConfig(newIp, false);
                // On a "0" code every setting below is copied into Public. On another code, a null
                // reply or an exception, CommonsPublicValueFalse resets its subset of fields
                // instead.
                if (systemconfigModel != null && systemconfigModel.code == "0")
                {
                    Public.memberCouponReminder = systemconfigModel.memberCouponReminder;
                    Public.LogotypeStr = systemconfigModel.logotype;
                    Public.choosedishesflag = systemconfigModel.choosedishesflag;
                    Public.lengthtime = systemconfigModel.lengthtime;
                    Public.logisticsisopen = systemconfigModel.logisticsisopen;
                    Public.invoiceflag = systemconfigModel.invoiceflag;
                    Public.multilingual = systemconfigModel.multilingual;
                    Public.meituansplit = systemconfigModel.meituansplit;

                    Public.dailytype = systemconfigModel.dailytype;

                    Public.id = systemconfigModel.id;
                    Public.jejdvalue = systemconfigModel.jejdvalue;
                    Public.isonline = systemconfigModel.isonline;

                    Public.invoicedefault = systemconfigModel.invoicedefault;
                    Public.checkprintdefault = systemconfigModel.checkprintdefault;
                    Public.preprintdefault = systemconfigModel.preprintdefault;

                    Public.preprinttype = systemconfigModel.preprinttype;
                    Public.preprintlanguage = systemconfigModel.preprintlanguage;
                    Public.preprintsecondlanguage = systemconfigModel.preprintsecondlanguage;

                    Public.checkprinttype = systemconfigModel.checkprinttype;
                    Public.checkprintlanguage = systemconfigModel.checkprintlanguage;
                    Public.checkprintsecondlanguage = systemconfigModel.checkprintsecondlanguage;
                    Public.orglogintype = systemconfigModel.orglogintype;
                    Public.closeaccountsrefuntBool = systemconfigModel.closeaccountsrefunt;

                    Public.gratuityflag = systemconfigModel.gratuityflag;
                    Public.parentchildflag = systemconfigModel.parentchildflag;
                    Public.defaultOrderer = systemconfigModel.defaultorderer;

                    // The channel arrives as text. Empty text or the literal "null" maps to -1,
                    // and any number is parsed; for example "1" gives 1 and "" gives -1. In
                    // getPassages, 0 and 1 pick a fixed channel and -1 falls through to the
                    // channel-table lookup.
                    if (string.IsNullOrEmpty(systemconfigModel.paymentchannel) || systemconfigModel.paymentchannel == "null")
                    {
                        Public.paymentchannel = -1;
                    }
                    else
                    {
                        // Non-numeric text makes int.Parse throw. That lands in the catch below,
                        // so CommonsPublicValueFalse resets its fields while fields it does not
                        // cover keep the values copied above.
                        Public.paymentchannel = int.Parse(systemconfigModel.paymentchannel);
                    }
                    if (string.IsNullOrEmpty(systemconfigModel.alipaymentchannel) || systemconfigModel.alipaymentchannel == "null")
                    {
                        Public.alipaymentchannel = -1;
                    }
                    else
                    {
                        Public.alipaymentchannel = int.Parse(systemconfigModel.alipaymentchannel);
                    }
                    Public.takeoutstatus = systemconfigModel.takeoutstatus;
                    Public.threepartydiscount = systemconfigModel.threepartydiscount;
                    Public.teaname = systemconfigModel.teaname;
                    Public.servicename = systemconfigModel.servicename;
                    Public.omsid = systemconfigModel.omsid;
                    Public.weighingdishes = systemconfigModel.weighingdishes;
                    Public.smallchangeflag = systemconfigModel.smallchangeflag;

                    //赠菜 0   成功传 remarkid   失败传1
                    //退菜 1   成功传 remarkid   失败传1
                    //折扣 3   成功传 remarkid   失败传1

                    Public.IsOpenCustomRemarks = systemconfigModel.remarkcustom;
                    // Each tuple pairs an operation code from the note above (0, 1, 3) with the
                    // flag for that operation from the reply: givecustom, freecustom and
                    // discountcustom in that order. Lookups by code rely on all three entries
                    // being present.
                    Public.IsOpentCustomReasonList = new List<Tuple<int, int>>();
                    Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(0, systemconfigModel.givecustom));
                    Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(1, systemconfigModel.freecustom));
                    Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(3, systemconfigModel.discountcustom));
                    // A reasontype of 0 makes a reason required, and any other value makes it
                    // optional.
                    Public.IsRequiredReason = systemconfigModel.reasontype == 0 ? true : false;
                    //炒菜机相关
                    Public.chineseFoodJejdValue = systemconfigModel.chineseFoodJejdValue;
                    //收银台二次核对付款是否开启
                    Public.needPayConfirm = systemconfigModel.needPayConfirm;
                    // staffmeal, invoiceSplit and change_dishescount each map 0 to false and any
                    // other value to true.
                    Public.IsViewStaffMeal = systemconfigModel.staffmeal == 0 ? false : true;
                    Public.KcDefaultOrderNumber = systemconfigModel.member;//餐标默认数量
                    Public.InvoiceSplit = systemconfigModel.invoiceSplit == 0 ? false : true;
                    Public.ChineseFoodPopupModifyDishesCount = systemconfigModel.change_dishescount == 0 ? false : true;
                    Public.InvoiceChannel = systemconfigModel.invoicechannel;

                    Public.IsOpenDeposit = systemconfigModel.isdepositmanage;
                    Public.DepositType = systemconfigModel.deposittype;
                    Public.DepositAmount = systemconfigModel.depositmoney;

                    Public.AutomaticCheckout = systemconfigModel.automaticcheckout;

                    #region 派单
                    Public.intelligencetype = systemconfigModel.intelligencetype;
                    Public.ganyingordertype = systemconfigModel.ganyingordertype;
                    Public.skillgroup = systemconfigModel.skillgroup;
                    #endregion

                    #region 派单-停用外送设备，启用微生活配送
                    Public.OpenSshStoreCard = systemconfigModel.openwshstorecard;
                    #endregion
                    // Called only on the success path, after every field above is stored. The
                    // failure path does not call it.
                    Global.InitFunctionControlConfig();
                }
                else
                {
                    // The null-conditionals let a null reply still be logged, with an empty code
                    // and message.
                    WriteLog("GetSysConfig返回信息:" + systemconfigModel?.code + "," + systemconfigModel?.msg);
                    CommonsPublicValueFalse();
                }

            }
            catch (Exception e)
            {
                WriteLog("GetSysConfig出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                CommonsPublicValueFalse();
            }
        }

        /// <summary>
        /// 2020-07-09 当出错时，将Commons定义的参数全部变成
        /// 主要是在从总部获取的信息出错是用到
        /// </summary>
        private static void CommonsPublicValueFalse()
        {
            // Fallbacks after a failed settings fetch. isonline, paymentchannel, alipaymentchannel
            // and takeoutstatus become -1, closeaccountsrefuntBool and KcDefaultOrderNumber become
            // 1, and the rest become 0, empty or false. Fields not listed, such as
            // memberCouponReminder, dailytype, the print defaults and the deposit settings, keep
            // their last values.
            Public.LogotypeStr = "";
            Public.logisticsisopen = 0;
            Public.choosedishesflag = 0;
            Public.lengthtime = 0;
            Public.invoiceflag = 0;
            Public.multilingual = 0;
            Public.meituansplit = 0;
            Public.isonline = -1;
            Public.parentchildflag = 0;
            Public.defaultOrderer = 0;

            Public.orglogintype = 0;
            Public.closeaccountsrefuntBool = 1;
            Public.paymentchannel = -1;
            Public.alipaymentchannel = -1;
            Public.takeoutstatus = -1;
            Public.threepartydiscount = 0;
            Public.omsid = 0;
            Public.smallchangeflag = 0;

            Public.IsOpenCustomRemarks = 0;
            // Rebuilt with the same three operation codes as GetSysConfig, each with flag 0, so
            // lookups by code still find an entry.
            Public.IsOpentCustomReasonList = new List<Tuple<int, int>>();
            Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(0, 0));
            Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(1, 0));
            Public.IsOpentCustomReasonList.Add(new Tuple<int, int>(3, 0));

            Public.IsViewStaffMeal = false;
            Public.KcDefaultOrderNumber = 1;
        }

        /// <summary>
        /// Maps a payment id to a channel number. The Alipay and WeChat ids (and 9 and 10) use the
        /// store's channel setting: 0 gives 1, 1 gives 2, and anything else, including -1, is
        /// looked up in the channel table using getfromWindowFlagClass.PayChannel under
        /// "paymentchannel-center". The dalberexPay id looks up the payChannel value from the
        /// Dalberex JSON under "paymentchannel-dalberex". Other ids are looked up only when their
        /// settle-accounts payment has the mobile pmtype. Any exception returns 0.
        /// </summary>
        public static int getPassages(int PmidTmp, string Dalberex = "")
        {
            try
            {
                int PayChannel = 0;
                switch (PmidTmp)
                {
                    //支付宝
                    case (int)PMID.ALIPAY:
                    case 9:
                        switch (Public.alipaymentchannel)
                        {
                            case 0:
                                PayChannel = 1;
                                break;
                            case 1:
                                PayChannel = 2;
                                break;
                            default:
                                PayChannel = getPayChannelVoid(getfromWindowFlagClass.PayChannel.ToString().ToLower(), "paymentchannel-center");
                                break;
                        }
                        break;
                    //微信
                    case (int)PMID.WECHAT:
                    case 10:

                        switch (Public.paymentchannel)
                        {
                            case 0:
                                PayChannel = 1;
                                break;
                            case 1:
                                PayChannel = 2;
                                break;
                            default:
                                PayChannel = getPayChannelVoid(getfromWindowFlagClass.PayChannel.ToString().ToLower(), "paymentchannel-center");
                                break;
                        }
                        break;
                    //三方团购
                    case (int)PMID.dalberexPay:
                        {
                            // An empty Dalberex leaves the channel at 0. JSON without a non-empty
                            // payChannel also leaves 0, and malformed JSON is swallowed with the
                            // same result.
                            if (!string.IsNullOrEmpty(Dalberex))
                            {
                                try
                                {
                                    JsonSerializerSettings setting = new JsonSerializerSettings();
                                    setting.NullValueHandling = NullValueHandling.Ignore;
                                    //反序列化
                                    JObject jo = (JObject)JsonConvert.DeserializeObject(Dalberex, setting);
                                    if (jo["payChannel"] != null && !string.IsNullOrEmpty(jo["payChannel"].ToString()))
                                    {
                                        PayChannel = getPayChannelVoid(jo["payChannel"].ToString().ToLower(), "paymentchannel-dalberex");
                                    }
                                    jo = null;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            break;
                        }
                    //在线支付
                    default:
                        // FirstOrDefault gives null for an id that is not in
                        // PaymentListsForSettleAccounts. Reading pmtype then throws and the outer
                        // catch returns 0, which is also the result for a known id of another
                        // pmtype.
                        if (PaymentListsForSettleAccounts.Where(o => o.pmid == PmidTmp).FirstOrDefault().pmtype == PublicClass.MOBILE_TYPE_ID)
                        {
                            PayChannel = getPayChannelVoid(getfromWindowFlagClass.PayChannel.ToString().ToLower(), "paymentchannel-center");
                        }
                        break;
                }
                return PayChannel;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 从门店获取支付通道信息
        /// </summary>
        /// <returns></returns>
        private static int getPayChannelVoid(string PayChannel, string ext2 = "paymentchannel-center")
        {
            // Returns the key, parsed as an int, of the first channel-table row whose options
            // equals PayChannel and whose ext2 equals ext2, comparing both in lower case; no match
            // gives 0. For example, options "ABC" and ext2 "paymentchannel-center" with key "5"
            // give 5 for the input "abc".
            int PayChannelTmp = 0;
            PCByExt2ForPaymentchannelClass _PCByExt2ForPaymentchannelModel = getfromWindowFlagClass.PCByExt2ForPaymentchannelList.Where(o => o.options.ToLower() == PayChannel.ToLower() && o.ext2.ToLower() == ext2.ToLower()).FirstOrDefault();
            if (_PCByExt2ForPaymentchannelModel != null)
            {
                PayChannelTmp = int.Parse(_PCByExt2ForPaymentchannelModel.key);
            }
            return PayChannelTmp;
        }

        /// <summary>
        /// 桌位列表
        /// </summary>
        public static void TableLoad()
        {
            try
            {
                // The request uses blid 0 and tablestatus 99. It is kept in the static
                // tablerequestclass and rebuilt on every call.
                tablerequestclass = new tableRequestClass();
                tablerequestclass.blid = 0;
                tablerequestclass.tablestatus = 99;

                ApiModel<Tableslist> tablelist = new TableService().GetTableByBusinessLoc(tablerequestclass, false);
                if (tablelist != null && tablelist.code == "0")
                {
                    try
                    {
                        string tableListMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(tablelist.list));
                        // Replaces tableList when the hash has changed. When the hash matches but
                        // tableList is null or empty, the fresh list is still assigned, so an
                        // empty cache is refilled even if the data has not changed.
                        if (tableListMd5Old != tableListMd5Now)
                        {
                            tableList = tablelist.list;
                        }
                        else
                        {
                            if (tableList == null || tableList.Count == 0)//2022-02-22收银台总部相同状态的桌子查询做优化问题
                            {
                                BasicsStaticInformationClass.WriteLog("TableLoad-Md5值相同");
                                tableList = tablelist.list;
                            }
                        }
                        // The hash is stored whether or not the list was replaced, so the next
                        // call compares against this reply.
                        tableListMd5Old = tableListMd5Now;
                    }
                    catch (Exception e)
                    {
                        BasicsStaticInformationClass.WriteLog("TableLoad出错:" + e.ToString() + e.Source + e.InnerException + e.Message + e.StackTrace);
                        return;
                    }
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("TableLoad出错:" + tablelist?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("TableLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 营业点
        /// </summary>
        public static void BusinessLocLoad()
        {
            try
            {
                ApiModel<businessloc> blist = new TableService().GetBusinessLoc(false);
                if (blist == null || blist.code != "0")
                {
                    BasicsStaticInformationClass.WriteLog("BusinessLocLoad出错:" + blist?.msg);
                }
                else
                {
                    // The hash is taken over the list as received, before any sorting, so a change
                    // in server order alone also counts as a change.
                    string businessLocMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(blist.list));
                    if (businesslocListMd5Old != businessLocMd5Now)
                    {
                        // businesslocListAll keeps every location, sorted by order.
                        // businesslocList also drops FastFoodClass.KCtableNo, "00" and "-1". For
                        // example, rows A (order 2), "00" (order 1) and B (order 3) give All = 00,
                        // A, B and List = A, B. Both are rebuilt together, so they stay in step.
                        businesslocListAll = blist.list.OrderBy(o => o.order).ToList();
                        businesslocList = businesslocListAll.Where(o => o.blno != FastFoodClass.KCtableNo //外卖点
                                                                       && o.blno != "00"//免费点
                                                                       && o.blno != "-1"//作废点
                        ).ToList().OrderBy(o => o.order).ToList();
                    }
                    businesslocListMd5Old = businessLocMd5Now;
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("BusinessLocLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Request object reused by TableLoad and reassigned on each call.
        /// </summary>
        private static tableRequestClass tablerequestclass;


        /// <summary>
        /// 报表分类
        /// </summary>
        public static void reportcategory_Load(bool isBlock = true)
        {
            try
            {
                // isBlock is passed straight to the service. The sync calls this method with
                // false.
                ApiModel<reportcategory> rclist = dishesCategoryService.GetMenuCategory(isBlock);
                // A failed or empty reply returns here and leaves the lists and the stored hash as
                // they were, so the next good reply is compared against the last good one.
                if (rclist == null || rclist.code != "0" || rclist.list == null || rclist.list.Count == 0)
                {
                    BasicsStaticInformationClass.WriteLog("reportcategory_Load出错:" + rclist.msg);
                    return;
                }
                //2020-07-14
                string reportcategoryListsMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(rclist.list));
                // On a change the flat list and its split into top-level and child lists are
                // rebuilt together, so reportcategoryYiJiLists and reportcategoryErJiLists stay in
                // step with reportcategoryLists.
                if (reportcategoryListsMd5Now != reportcategoryListsMd5Old)
                {
                    reportcategoryLists = null;
                    reportcategoryLists = new List<reportcategory>();
                    reportcategoryLists = rclist.list;
                    LoadgradeReportCategory(reportcategoryLists);
                }
                reportcategoryListsMd5Old = reportcategoryListsMd5Now;
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("reportcategory_Load出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 分类控制(V2)
        /// </summary>
        public static List<reportcategory> reportcategoryLists_V2 = new List<reportcategory>();

        /// <summary>
        /// Filled by LoadgradeReportCategory: rows with fatherid 0 go to the YiJi list and all
        /// others go to the ErJi list. The _V2 pair is filled the same way from
        /// reportcategoryLists_V2.
        /// </summary>
        public static List<reportcategory> reportcategoryYiJiLists = new List<reportcategory>();
        public static List<reportcategory> reportcategoryYiJiLists_V2 = new List<reportcategory>();

        public static List<reportcategory> reportcategoryErJiLists = new List<reportcategory>();
        public static List<reportcategory> reportcategoryErJiLists_V2 = new List<reportcategory>();
        public static void reportcategory_Load_V2()
        {
            try
            {
                // Same flow as reportcategory_Load, but it uses the v2 service call and keeps its
                // own hash and lists, so the two category sets change independently.
                ApiModel<reportcategory> rclist = dishesCategoryService.getMenuCategory_v2(false);
                if (rclist == null || rclist.code != "0" || rclist.list == null || rclist.list.Count == 0)
                {
                    BasicsStaticInformationClass.WriteLog("reportcategory_Load_V2出错:" + rclist.msg);
                    return;
                }
                //2020-07-14
                string reportcategoryListsMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(rclist.list));
                if (reportcategoryListsMd5Now != reportcategoryListsMd5Old_V2)
                {
                    reportcategoryLists_V2 = new List<reportcategory>();
                    reportcategoryLists_V2 = rclist.list;
                    LoadgradeReportCategory_V2(reportcategoryLists_V2);
                }
                reportcategoryListsMd5Old_V2 = reportcategoryListsMd5Now;
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("reportcategory_Load_V2出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 做法分类-码表
        /// </summary>
        public static void PracticeCategoryLoad()
        {
            try
            {
                ApiModel<practiceCategoryClass> rclist = new DishesPracticeService().GetDishesPracticeCategory(false);
                // A null reply also returns here, because null?.code is null rather than "0".
                // Unlike the other loaders, nothing is logged.
                if (rclist?.code != "0")
                {
                    return;
                }
                //2020-06-22 不进行DB判断，只进行同步判断
                string PracticeCategoryListMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(rclist.list));
                if (PracticeCategoryListMd5Now != PracticeCategoryListMd5Old)
                {
                    getpracticeCategoryCls = rclist.list;
                }
                PracticeCategoryListMd5Old = PracticeCategoryListMd5Now;

            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("PracticeCategoryLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 用户缓存
        /// </summary>
        public static void LoadUserInfo()
        {
            try
            {
                // An empty request object asks for the user list without filters. userInfoList is
                // replaced only when the hash of the reply changes.
                ApiModel<employees> uclist = new EmployeeService().GetUserlist(new getUserListRequestsClass(), false);
                if (uclist != null && uclist.code == "0")
                {
                    string userInfoListMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(uclist.list));
                    if (userInfoListMd5Old != userInfoListMd5Now)
                    {
                        userInfoList = uclist.list;
                    }
                    userInfoListMd5Old = userInfoListMd5Now;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("LoadUserInfo出错:" + uclist?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("LoadUserInfo出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }


        /// <summary>
        /// 点菜模式--使用的缓存，此处增加操作-如果登录人为设置人，则不传密码
        /// 因为点菜模式可以跨门店操作，如果不跨门店也允许点菜模式
        /// 点菜模式未进行 【opno（1收银，2会充，3营业点）】的判断
        /// </summary>
        public static void OrderOperationLoadUserInfo()
        {
            try
            {
                getUserListRequestsClass requestModel = new getUserListRequestsClass();
                // pvno "OrderOperation" selects the order-mode user set. It is kept in its own
                // list and hash, so it never overwrites userInfoList.
                requestModel.pvno = "OrderOperation";
                requestModel.type = 0;//为兼容后续版本升级

                ApiModel<employees> uclist = new EmployeeService().GetUserlist(requestModel, false);
                if (uclist != null && uclist.code == "0")
                {
                    string OrderOperationUserInfoListMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(uclist.list));
                    if (OrderOperationUserInfoListMd5Old != OrderOperationUserInfoListMd5Now)
                    {
                        OrderOperationUserInfoList = uclist.list;
                    }
                    OrderOperationUserInfoListMd5Old = OrderOperationUserInfoListMd5Now;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("OrderOperationLoadUserInfo出错:" + uclist?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("OrderOperationLoadUserInfo出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 开关注点菜分类
        /// </summary>
        /// <param name="JsonModellist"></param>
        private static void LoadgradeReportCategory(List<reportcategory> JsonModellist)
        {
            try
            {
                // New lists are assigned instead of clearing the old ones, so a caller holding an
                // earlier reference keeps the previous split.
                reportcategoryYiJiLists = null;
                reportcategoryYiJiLists = new List<reportcategory>();

                reportcategoryErJiLists = null;
                reportcategoryErJiLists = new List<reportcategory>();

                // A single pass keeps the server order within each list. For example, A (fatherid
                // 0), B (fatherid 5) and C (fatherid 0) give top-level A, C and child B.
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    if (JsonModellist[i].fatherid != 0)
                    {
                        reportcategoryErJiLists.Add(JsonModellist[i]);//2级分类
                    }
                    else
                    {
                        reportcategoryYiJiLists.Add(JsonModellist[i]);//1级分类
                    }
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("LoadgradeReportCategory出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 开关注点菜分类
        /// </summary>
        /// <param name="JsonModellist"></param>
        private static void LoadgradeReportCategory_V2(List<reportcategory> JsonModellist)
        {
            // Same split as LoadgradeReportCategory, writing only the _V2 fields.
            try
            {
                reportcategoryYiJiLists_V2 = null;
                reportcategoryYiJiLists_V2 = new List<reportcategory>();

                reportcategoryErJiLists_V2 = null;
                reportcategoryErJiLists_V2 = new List<reportcategory>();

                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    if (JsonModellist[i].fatherid != 0)
                    {
                        reportcategoryErJiLists_V2.Add(JsonModellist[i]);
                    }
                    else
                    {
                        reportcategoryYiJiLists_V2.Add(JsonModellist[i]);
                    }
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("LoadgradeReportCategory_V2出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// 备注缓存--增加备注类型
        /// </summary>
        public static void RemarkLoad(int dntype)
        {
            try
            {
                // There is no hash check here, so every successful reply replaces DictionaryList
                // and RemarkTypeList. A failed reply leaves both and DefaultReason as they were.
                RemarkRequestsClass requestsClassTmp = new RemarkRequestsClass();
                requestsClassTmp.dntype = dntype;
                DictionaryModel response = new BasicDataService().GetDictionaryData(requestsClassTmp, false);
                if (response != null && response.code == "0")
                {
                    DictionaryList = response.list;
                    RemarkTypeList = response.remarkTypeList;
                    // Reset first so that a reply without a "00" entry clears the old default. The
                    // name of the first "00" entry of any dntype becomes DefaultReason.
                    PelvaVia.Catering.Commons.Public.DefaultReason = "";
                    var defaultReasonTmp = response.list.Where(s => s.dnno == "00").FirstOrDefault();
                    if (defaultReasonTmp != null)
                    {
                        PelvaVia.Catering.Commons.Public.DefaultReason = defaultReasonTmp.dnname;
                    }
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("RemarkLoad出错:" + response?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("RemarkLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }


        /// <summary>
        /// 支付方式
        /// </summary>
        public static void PaymentListLoad()
        {
            try
            {
                getPaymentRequest requestsClassTmp = new getPaymentRequest();
                // The type "1" request fills PaymentLists, which stays null until the first
                // successful load. A failure here is logged and does not stop the second request
                // below.
                requestsClassTmp.type = "1";
                ApiModel<payment> payL = new BasicDataService().GetPayment(requestsClassTmp, true, false);
                if (payL != null && payL.code == "0")
                {
                    string PaymentListsMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(payL.list));
                    if (PaymentListsMd5Now != PaymentListsMd5Old)
                    {
                        PaymentLists = payL.list;
                    }
                    PaymentListsMd5Old = PaymentListsMd5Now;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("PaymentListLoad出错:" + payL?.msg);
                }

                // A null request fetches the list used for settlement and member charge. It has
                // its own hash, and a failed reply is not logged.
                payL = new BasicDataService().GetPayment(null, true, false);
                if (payL != null && payL.code == "0")
                {
                    string PaymentListsForSettleAccountsMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(payL.list));
                    if (PaymentListsForSettleAccountsMd5Now != PaymentListsForSettleAccountsMd5Old)
                    {
                        PaymentListsForMemCharge = payL.list;
                        // Both fields point at the same list object, so a change made through one
                        // shows in the other. PaymentListsForSettleAccounts starts as an empty
                        // list, so lookups made before the first sync find nothing.
                        PaymentListsForSettleAccounts = payL.list;
                    }
                    PaymentListsForSettleAccountsMd5Old = PaymentListsForSettleAccountsMd5Now;
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("PaymentListLoad出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }

        }
        /// <summary>
        /// 本地与总部数据同步
        /// </summary>
        /// <param name="state"></param>
        public static void GetNewData(object state)
        {
            try
            {
                // Thread-pool callback. It asks the operate service to compare the local database
                // with the merchant's and logs any exception.
                operateService.GetCompareDBFromMerchant(false);
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetNewData出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        public static void WriteLog(string content)
        {
            // Every message from this class is written under the same "同步" category through the
            // settle-accounts API.
            SettleAccounts.Api.WriteLog("同步", content);
        }
        /// <summary>
        /// 提示框
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool OpenMsgWindow(string msg, string msgtxt)
        {
            try
            {
                // Modal and topmost. It blocks the calling thread until the window closes, returns
                // the dialog result, and returns false if creating or showing the window throws.
                var _ErrMsgWindow = new ErrMsgWindow(msg, msgtxt);
                // The opacity is set on the Background brush, so only the backdrop becomes
                // translucent and the content stays opaque.
                _ErrMsgWindow.Background.Opacity = 0.7;
                _ErrMsgWindow.Topmost = true; //保持窗口顶在最上层
                _ErrMsgWindow.ShowInTaskbar = false; //不需要在任务栏显示,现实之前先设置该属性
                return (bool)_ErrMsgWindow.ShowDialog();
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("OpenMsgWindow出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 获取门店数据同步状态-由GetClearDataControl进行调用
        /// </summary>
        /// <returns></returns>
        public static OnLineModel ApiTestNet()
        {
            try
            {
                // Any exception becomes a model with code "-1", clear 0 and empty strings, so
                // callers can test the code without a null check.
                return new CommonService().OnLine(false);
            }
            catch (Exception)
            {
                return new OnLineModel()
                {
                    code = "-1",
                    msg = "",
                    clear = 0,
                    cleardataString = ""
                };
            }
        }
        /// <summary>
        /// 所有登陆失效弹窗
        /// </summary>
        /// <param name="content"></param>
        /// <param name="msgboxButton"></param>
        public static void MsgBoxErrLoadingvoid(string title, string content, MsgBoxButton msgboxButton, int ShowType)
        {
            try
            {
                // Shows at most one login-expired box at a time. The first call shows the box.
                // Once the box returns true, the flag is cleared and LodingNum becomes 1. The next
                // calls raise it to 2, 3, 4 and 5 and show nothing, and the call that reaches 6
                // resets it to 0, so the call after that can show a box again. If the box closes
                // with a result other than true, the flag stays set and later calls do nothing.
                if (!getfromWindowFlagClass.MsgBoxLodingFlag)
                {
                    if (getfromWindowFlagClass.LodingNum == 0)
                    {
                        getfromWindowFlagClass.MsgBoxLodingFlag = true;
                        if (MsgBox.MsgBoxLoading == null)
                        {
                            MsgBox.MsgBoxLoading = MsgBox.MsgBoxErrLoading(title, content, msgboxButton, ShowType, 1);
                            if (MsgBox.MsgBoxLoading.ShowDialog().Value)
                            {
                                getfromWindowFlagClass.MsgBoxLodingFlag = false;
                                getfromWindowFlagClass.LodingNum++;
                            }
                        }
                    }
                    else
                    {
                        getfromWindowFlagClass.LodingNum++;
                        if (getfromWindowFlagClass.LodingNum > 5)
                        {
                            getfromWindowFlagClass.LodingNum = 0;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #region 广告
        /// <summary>
        /// 广告
        /// </summary>
        public static void GetAdvertisingsettingsVoid(bool isBlock = true)
        {
            try
            {
                // Caches the whole settings object and replaces it when the JSON hash of the
                // settings changes. The sync calls this with isBlock false, and only when a second
                // screen is attached.
                AdvertisingSettingsModel response = new BasicDataService().GetAdvertisingSettings(isBlock);
                if (response != null && response.code == "0")
                {
                    string AdvertisingMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(response.advertisingsettingsList));
                    if (AdvertisingMd5Old != AdvertisingMd5Now)
                    {
                        GetAdvertisingReturnsCls = response.advertisingsettingsList;
                    }
                    AdvertisingMd5Old = AdvertisingMd5Now;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("GetAdvertisingsettingsVoid出错:" + response?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetAdvertisingsettingsVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region 控制弹窗

        /// <summary>
        /// 取得最上层控件的高度
        /// </summary>
        /// <returns></returns>
        public static double GetTopFrom(int TypeFlag)
        {
            double topFrom = 0;
            // Scans from the last slot down, takes the free slot (value 0) with the highest index,
            // marks it with TypeFlag and returns index × 191 as the offset. For example, PopupList
            // [0, 0, 5] takes slot 1 and returns 191. With no free slot it marks nothing and
            // returns 0, the same value slot 0 would give.
            for (int i = PopupList.Count - 1; i >= 0; i--)
            {
                if (PopupList[i] == 0)
                {
                    topFrom = i * 191;
                    PopupList[i] = TypeFlag;
                    break;
                }
            }
            return topFrom;
        }

        /// <summary>
        /// 设置控件状态
        /// </summary>
        /// <param name="topFrom"></param>
        public static void setTopFrom(double topFrom)
        {
            // Frees the slot whose index × 191 equals topFrom; for example, 382 frees slot 2. A
            // topFrom of exactly 2 is handled separately: every slot holding 2 or 0 is set to 0
            // and the scan covers all slots. 2 is not a multiple of 191, so the offset match never
            // fires in that case.
            for (int i = PopupList.Count - 1; i >= 0; i--)
            {
                if (topFrom == 2)
                {
                    if (PopupList[i] == 2 || PopupList[i] == 0)
                    {
                        PopupList[i] = 0;
                        continue;
                    }
                }

                if (i * 191 == topFrom)
                {
                    PopupList[i] = 0;
                    break;
                }
            }
        }
        #endregion
        #region 授权

        /// <summary>
        /// 检查授权，根据需要进行授权类型修改
        /// </summary>
        /// <returns></returns>
        public static int CheckLicense()
        {
            // Returns 0 for a usable license, 1 when no license exists, 2 when it does not
            // validate (empty ognname) and 3 when it has expired. For backgroundType 1 and 2 any
            // non-zero result is replaced: the store fields are set to the literal values below,
            // ExpireDay to 99999 and the result to 0.
            int flag = 0;
            switch (Public.backgroundType)
            {
                case 0:
                    flag = ChcekGetLincense();
                    break;
                case 1:
                case 2:
                    flag = ChcekGetLincense();
                    if (flag != 0)
                    {
                        SetPublicParameter("", "", "", "license", "127.0.0.1", "http", "1,2");
                        Public.ExpireDay = 99999;
                        flag = 0;
                    }
                    break;
                default:
                    flag = ChcekGetLincense();
                    break;
            }
            return flag;
        }

        /// <summary>
        /// 2020-07-02
        /// </summary>
        /// <returns></returns>
        private static int ChcekGetLincense()
        {
            // Dates are compared as yyyy-MM-dd strings, so the time of day drops out and a license
            // valid through today still returns 0. SetPublicParameter runs for both expired and
            // valid licenses, so Public holds the store fields either way. Missing or invalid
            // licenses do not set them.
            int flag;
            if (!Licenses.Validates.ValidateLicenseExist())
            {
                flag = 1; //license许可证不存在
            }
            else
            {
                Licenses.Validates.ValidateLicense();
                if (Licenses.Licenses.ognname.Equals(""))
                {
                    flag = 2; //license无效
                }
                else
                {
                    WriteLog("Licenses.Licenses.validate内容:" + Licenses.Licenses.validate.ToString("yyyy-MM-dd") + "DateTime.Now:" + DateTime.Now.ToString("yyyy-MM-dd"));
                    if (DateTime.Parse(Licenses.Licenses.validate.ToString("yyyy-MM-dd")) < DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")))
                    {
                        SetPublicParameter(Licenses.Licenses.ognguid, Licenses.Licenses.ognno, Licenses.Licenses.ognname,
                            Licenses.Licenses.license, Licenses.Licenses.serverip, Licenses.Licenses.scheme, Licenses.Licenses.mudule);
                        flag = 3; //许可证过期
                    }
                    else
                    {
                        SetPublicParameter(Licenses.Licenses.ognguid, Licenses.Licenses.ognno, Licenses.Licenses.ognname,
                            Licenses.Licenses.license, Licenses.Licenses.serverip, Licenses.Licenses.scheme, Licenses.Licenses.mudule);
                        flag = 0;
                    }
                }
            }
            // Counts today as a day. A license ending today gives 1, one that ended yesterday
            // gives 0, and one ending in ten days gives 11. It is computed for every outcome,
            // including a missing license, from whatever Licenses.validate holds at that point.
            Public.ExpireDay = (DateTime.Parse(Licenses.Licenses.validate.ToString("yyyy-MM-dd")) - DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))).Days + 1;
            return flag;
        }
        /// <summary>
        /// 设置公共参数
        /// </summary>
        /// <param name="ognguid"></param>
        /// <param name="ognno"></param>
        /// <param name="ognname"></param>
        /// <param name="license"></param>
        /// <param name="serverip"></param>
        /// <param name="scheme"></param>
        /// <param name="mudule"></param>
        private static void SetPublicParameter(string ognguid, string ognno, string ognname, string license,
                                               string serverip, string scheme, string mudule)
        {
            // Copies the license fields into Public. posInfoList reads OgnGuid, OgnNo and OgnName
            // from there.
            Public.OgnGuid = ognguid;
            Public.OgnNo = ognno;
            Public.OgnName = ognname;
            Public.License = license;
            Public.YunServerIP = serverip;
            Public.scheme = scheme;
            Public.OgnMudule = mudule;
        }
        #endregion

        #region 请求posInfo；写本地文件跟新本地本机信息license信息文件，获取本机MAC地址
        /// <summary>
        /// 检查访问POSAPI是否成功
        /// </summary>
        /// <returns></returns>
        public static int CheckPosInfo()
        {
            try
            {
                // Returns 1 only when the server's license text differs from Public.License and
                // has been written and rechecked. Every other case returns 0: a matching license,
                // a non-"0" reply, an exception, or a first item that looks like JSON.
                string msgTmp = "";
                string codeTmp = "";

                LicenseInfoReturn Api = operateService.GetLicenseInfo(false);
                if (Api != null)
                {
                    msgTmp = Api.msg;
                    codeTmp = Api.code;
                }
                if (codeTmp == "0")
                {
                    // Api cannot be null here, because a null reply leaves codeTmp empty. A null
                    // list, or a first item containing "{" or "businessloccdmList", is not license
                    // text, so nothing is written. An empty list throws on list[0] and the catch
                    // returns 0.
                    if (Api.list == null || Api.list[0].Contains("businessloccdmList") || Api.list[0].Contains("{"))
                    {
                        return 0;
                    }
                    //存在license 
                    string TxtStr;
                    if (Public.License != Api.list[0])
                    {
                        // Goes up two directories from the base directory. For example,
                        // C:\App\Pos\bin\ becomes C:\App\Pos\bin after the trim, then C:\App\Pos,
                        // then C:\App, and the file is written to C:\App\license.lic. With fewer
                        // separators it goes up as far as it can.
                        string pathUser = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new char[] { '\\' });//主路径
                        if (pathUser.LastIndexOf('\\') > -1)
                        {
                            pathUser = pathUser.Substring(0, pathUser.LastIndexOf('\\'));
                            if (pathUser.LastIndexOf('\\') > -1)
                            {
                                pathUser = pathUser.Substring(0, pathUser.LastIndexOf('\\'));//往上一层目录
                            }
                        }
                        TxtStr = Api.list[0];
                        // false overwrites any existing file. The writer is flushed and closed
                        // before CheckLicense runs, so the file is complete when licensing is
                        // checked again.
                        StreamWriter sw = new StreamWriter(pathUser + "\\license.lic", false);
                        sw.Write(TxtStr);
                        sw.Flush();
                        sw.Close();
                        TxtStr = "";
                        pathUser = "";

                        BasicsStaticInformationClass.WriteLog("getLicenseInfo写文件完成");
                        BasicsStaticInformationClass.CheckLicense(); //检查授权
                        return 1;
                    }
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("CheckPosInfo出错:" + msgTmp);
                    return 0;
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("CheckPosInfo出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                return 0;
            }
            // Reached when the code is "0" and the server license matches the current one.
            return 0;
        }

        #endregion

        #region 读卡设备，电子称，条码枪，呼叫器设备连接情况-获取与门店连接端口
        /// <summary>
        /// 冲Api获取ICcard设备设备連接信息
        /// </summary>
        public static void GetReadingcardVoid()
        {
            try
            {
                // Only computerip is set on the request, which ties the lookup to this till. A
                // changed, non-empty device list sets IsStartFindICCard, and an empty one leaves
                // that flag as it was.
                printerShiftSummaryRequest _printerShiftSummaryRequest = new printerShiftSummaryRequest();
                _printerShiftSummaryRequest.computerip = Public.LocalIpV4HostIP;

                ReadCardDeviceClassModel response = upgradeAndSearchService.GetReadingcard(_printerShiftSummaryRequest, false);
                if (response == null || response.code != "0" || response.list == null)
                {
                    BasicsStaticInformationClass.WriteLog("GetAdvertisingsettingsVoid出错:" + response.msg);
                    return;
                }
                string ReadingcardNow = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(response.list));
                if (ReadingcardOld != ReadingcardNow)
                {
                    Public.ReadCardDeviceCls = null;
                    Public.ReadCardDeviceCls = new List<ReadCardDeviceClass>();
                    Public.ReadCardDeviceCls = response.list;//连接的端口-门店刷会员使用
                    if (Public.ReadCardDeviceCls != null && Public.ReadCardDeviceCls.Count > 0)
                    {
                        Public.IsStartFindICCard = true; //启动是否使用查询功能
                    }
                }
                ReadingcardOld = ReadingcardNow;
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetAdvertisingsettingsVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 电子称
        /// </summary>
        public static void GetElectronicScaleVoid()
        {
            try
            {
                printerShiftSummaryRequest _printerShiftSummaryRequest = new printerShiftSummaryRequest();
                _printerShiftSummaryRequest.computerip = Public.LocalIpV4HostIP;
                // When the device list changes, IsOpenElectronicScale follows whether the list has
                // entries, and a scale object from ElectronicScaleProvide is created only while
                // ElectronicScaleDev is 0. An unchanged list leaves the flag alone, and any
                // exception turns it off.
                GetElectronicScaleClassModel response = upgradeAndSearchService.GetElectronicscale(_printerShiftSummaryRequest, false);
                if (response == null || response.code != "0" || response.list == null)
                {
                    BasicsStaticInformationClass.WriteLog("GetElectronicScaleVoid出错:" + response.msg);
                    return;
                }
                string ElectronicscaleNow = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(response.list));
                if (ElectronicscaleOld != ElectronicscaleNow)
                {
                    Public.gElectronicScaleCls = null;
                    Public.gElectronicScaleCls = new List<getElectronicScaleClass>();
                    Public.gElectronicScaleCls = response.list;//连接的端口-门店刷会员使用

                    if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0)
                    {
                        WriteLog("存在电子称");
                        Public.IsOpenElectronicScale = true; //启动是否使用查询功能

                        if (Public.ElectronicScaleDev == 0)
                        {
                            PublicClass.ElectronicScaleCls = ElectronicScale.ElectronicScaleProvide.getElectronicScaleClass(); //电子称实体类
                        }
                    }
                    else
                    {
                        WriteLog("不存在电子称");
                        Public.IsOpenElectronicScale = false;
                    }
                }
                ElectronicscaleOld = ElectronicscaleNow;
            }
            catch (Exception e)
            {
                Public.IsOpenElectronicScale = false;
                BasicsStaticInformationClass.WriteLog("GetElectronicScaleVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        public static void GetFingerprintConfig()
        {
            try
            {
                // Cleared first, so a failed or empty reply, or an exception, leaves no
                // fingerprint device configured. When several devices are returned, only the first
                // is used.
                ElectronicEquipmentConfig.FingerprintConfig = null;

                var response = upgradeAndSearchService.GetFingerPrintDevice(Public.LocalIpV4HostIP, true);
                if (response != null && response.code == "0" && response.list != null && response.list.Count > 0)
                {
                    ElectronicEquipmentConfig.FingerprintConfig = new Models.ElectronicEquipment.ElectronicEquipmentModel()
                    {
                        Ip = response.list[0].fingerprintIp,
                        Brand = response.list[0].fingerprintBrand,
                        Model = response.list[0].fingerprintModel
                    };
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 叫号设备连接码表
        /// </summary>
        public static void GetCallingDeviceVoid()
        {
            try
            {
                printerShiftSummaryRequest _printerShiftSummaryRequest = new printerShiftSummaryRequest();
                _printerShiftSummaryRequest.computerip = Public.LocalIpV4HostIP;

                // CallingDeviceStart follows whether a changed list has entries. An unchanged list
                // leaves it as it is, and an exception turns it off.
                GetCallingDeviceClassModel response = upgradeAndSearchService.GetTablecallQueryconfig(_printerShiftSummaryRequest, false);
                if (response == null || response.code != "0" || response.list == null)
                {
                    BasicsStaticInformationClass.WriteLog("GetCallingDeviceVoid出错:" + response.msg);
                    return;
                }
                string CallingDeviceMd5Now = EncodeHelper.MD5EncryptHashHex(Newtonsoft.Json.JsonConvert.SerializeObject(response.list));
                if (CallingDeviceMd5Old != CallingDeviceMd5Now)
                {
                    getCallingDeviceCls = null;
                    getCallingDeviceCls = new List<getCallingDeviceClass>();
                    getCallingDeviceCls = response.list;//对应类型    1, //排队线 //2, //等位线

                    if (getCallingDeviceCls != null && getCallingDeviceCls.Count > 0)
                    {
                        Public.CallingDeviceStart = true; //启动是否使用查询功能
                    }
                    else
                    {
                        Public.CallingDeviceStart = false;
                    }
                }
                CallingDeviceMd5Old = CallingDeviceMd5Now;

            }
            catch (Exception e)
            {
                Public.CallingDeviceStart = false;
                BasicsStaticInformationClass.WriteLog("GetCallingDeviceVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
        #endregion

        #region 多语言判断

        /// <summary>
        /// 加载业务资源
        /// </summary>
        /// <param name="languageName">名字</param>
        /// <param name="languageId">ID</param>
        /// <param name="Language">语言</param>
        /// <param name="Contury">区域</param>
        public static void LoadLanguage(string languageName, string languageId, string Language, string Contury)
        {
            // The name is checked together with the id in this order: 简体中文 or id 1 gives zh-CN,
            // English or id 3 gives en-US, 繁体中文 or id 2 gives zh-TW, any other id of 4 or more
            // gives js-JS, and anything else gives zh-CN. Because the first test wins, ("English",
            // "1") gives zh-CN. A missing name is filled in for the three named languages.
            string langName = "";
            if (languageName == "简体中文" || languageId == "1")
            {
                langName = "zh-CN";
                if (string.IsNullOrEmpty(languageName))
                {
                    languageName = "简体中文";
                }
            }
            else if (languageName == "English" || languageId == "3")
            {
                langName = "en-US";
                if (string.IsNullOrEmpty(languageName))
                {
                    languageName = "English";
                }
            }
            else if (languageName == "繁体中文" || languageId == "2")
            {
                langName = "zh-TW";
                if (string.IsNullOrEmpty(languageName))
                {
                    languageName = "繁体中文";
                }
            }
            else if (Convert.ToInt32(languageId) >= Convert.ToInt32("4"))
            {
                langName = "js-JS";
            }
            else
            {
                langName = "zh-CN";
            }
            ResourceDictionary resource = null;
            try
            {
                // If loading fails, the message is shown and resource stays null. Nothing else
                // then changes: no config save, no dictionary swap and no resync.
                resource = Application.LoadComponent(new Uri("Lang\\" + langName + ".xaml", UriKind.Relative)) as ResourceDictionary;//加载语言包对应的数据

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            if (resource != null)
            {
                Public.LanguageName = languageName;
                Public.LanguageId = languageId;
                Public.Language = Language;
                Public.Contury = Contury;

                try
                {
                    // Saves the four choices to the application's appSettings so the next start
                    // uses them. The keys must already exist; a missing key makes the indexer
                    // return null, and the resulting exception is logged and skips the save.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                    config.AppSettings.Settings["LanguageName"].Value = Public.LanguageName;
                    config.AppSettings.Settings["LanguageId"].Value = Public.LanguageId.ToString();
                    config.AppSettings.Settings["Language"].Value = Public.Language;
                    config.AppSettings.Settings["Contury"].Value = Public.Contury;

                    config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                }
                catch (Exception e)
                {
                    BasicsStaticInformationClass.WriteLog("LoadLanguage出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                }
                // Replaces only the first merged dictionary, so the language dictionary has to sit
                // at index 0. DynamicResource references update to the new texts. Strings already
                // read through TryFindResource keep their old values.
                Application.Current.Resources.MergedDictionaries[0] = resource;//替换语言包里的所有参数内容		
                // Queues a full resync so data that depends on the language is reloaded, then
                // sleeps 500 ms on the calling thread. If a sync is already running, the queued
                // one is turned away by the busy flag.
                ThreadPool.QueueUserWorkItem(new WaitCallback(SystemBaseDataDetialInitLoad));
                Thread.Sleep(500);
            }
        }


        /// <summary>
        /// 基础设置获取语言列表
        /// </summary>
        /// <returns></returns>
        public static List<GetLanguageInfo> GetLanguageList()
        {
            List<GetLanguageInfo> listTmp = new List<GetLanguageInfo>();
            try
            {
                // Returns an empty list rather than null when the reply fails or the call throws.
                ApiModel<GetLanguageInfo> response = new BasicDataService().GetLanguageBase(true);
                if (response != null && response.code == "0")
                {
                    listTmp = response.list;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("language.base出错:" + response?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("language.base出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
            return listTmp;
        }


        /// <summary>
        /// 多语言缓存块
        /// </summary>
        public static List<LanguageAPIClass> GetLanguageForAPI()
        {
            // Returns the list as received, or an empty list on failure. The sync ignores the
            // return value and relies on the file written as a side effect.
            List<LanguageAPIClass> _LanguageAPIClasslist = new List<LanguageAPIClass>();
            LanguageFileClass _LanguageFileClass = new LanguageFileClass();
            _LanguageFileClass.jsonfile = 1; //1.全部语言资源;2：单条资源数据
            try
            {
                string msgTmp = "";
                string codeTmp = "";
                LanguageAPIClassModel response = operateService.GetLanguageJsonfile(_LanguageFileClass, false);
                if (response != null)
                {
                    msgTmp = response.msg;
                    codeTmp = response.code;
                }
                if (codeTmp == "0")
                {
                    _LanguageAPIClasslist = response.list;
                    if (_LanguageAPIClasslist.Count > 0)
                    {
                        // Only the first entry's Updatetime is compared. string.Format with
                        // updatetimeOld as the format string has no placeholders, so it returns
                        // updatetimeOld unchanged. The file is rewritten when the time differs. If
                        // writing throws, the time below is not stored and the next sync tries
                        // again.
                        if (_LanguageAPIClasslist[0].Updatetime.ToString("yyyy-MM-dd HH:mm:ss") != string.Format(updatetimeOld, "yyyy-MM-dd HH:mm:ss"))
                        {
                            if (_LanguageAPIClasslist.Count > 0)
                            {
                                XmlDocSaveToXaml(_LanguageAPIClasslist);
                            }
                            else
                            {
                                BasicsStaticInformationClass.WriteLog("language.jsonfile未获得语言数据:" + msgTmp);
                            }
                        }
                        updatetimeOld = _LanguageAPIClasslist[0].Updatetime.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("language.jsonfile出错:" + msgTmp);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("language.jsonfile出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
            return _LanguageAPIClasslist;
        }

        /// <summary>
        /// 从API获取数据转化为对应语言的XAML文件
        /// </summary>
        /// <param name="GetLanguageForAPI"></param>
        private static void XmlDocSaveToXaml(List<LanguageAPIClass> GetLanguageForAPI)
        {
            //创建XML
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            // Builds a WPF ResourceDictionary in which each Orglist entry of the first list item
            // becomes a sys:String whose text is PropertyValue and whose x:Key is PropertyKey.
            // Only the first item's Orglist, Language and Country are used.
            System.Xml.XmlElement element = xdoc.CreateElement("ResourceDictionary");
            xdoc.AppendChild(element);
            //根据返回的List集合生成相应的XML文件
            foreach (LanguageJsonFile _LanguageJsonFile in GetLanguageForAPI[0].Orglist)
            {
                // The namespace URI is passed with the element and with the Key attribute, so each
                // one is written with its sys or x prefix bound to the right namespace.
                System.Xml.XmlElement xmlelementchilde = xdoc.CreateElement("sys", "String", "clr-namespace:System;assembly=mscorlib");
                xmlelementchilde.InnerText = _LanguageJsonFile.PropertyValue; //PropertyValue对应value
                //生成xml语句键值对字符串
                xmlelementchilde.SetAttribute("Key", "http://schemas.microsoft.com/winfx/2006/xaml", _LanguageJsonFile.PropertyKey); //PropertyKey对应Key
                xdoc.DocumentElement.AppendChild(xmlelementchilde);
            }

            System.Xml.XmlElement elemtExtend = (System.Xml.XmlElement)xdoc.ChildNodes[0];
            // Declares the WPF default namespace plus the x and sys prefixes on the root, so the
            // saved file parses as a XAML ResourceDictionary.
            elemtExtend.SetAttribute("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            elemtExtend.SetAttribute("xmlns:x", "http://schemas.microsoft.com/winfx/2006/xaml");
            elemtExtend.SetAttribute("xmlns:sys", "clr-namespace:System;assembly=mscorlib");

            // Language and Country come from the server and form the file name. The resolved path
            // has to sit directly inside the Lang folder, so values that lead elsewhere, for
            // example through separators or "..", are logged and nothing is saved.
            string langFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang"));
            string filePath = Path.GetFullPath(string.Format(AppDomain.CurrentDomain.BaseDirectory + @"Lang\{0}-{1}.xaml", GetLanguageForAPI[0].Language,
                GetLanguageForAPI[0].Country));
            if (!string.Equals(Path.GetDirectoryName(filePath), langFolder, StringComparison.OrdinalIgnoreCase))
            {
                BasicsStaticInformationClass.WriteLog("language.jsonfile语言文件路径无效:" + GetLanguageForAPI[0].Language + "-" + GetLanguageForAPI[0].Country);
                return;
            }
            xdoc.Save(filePath);
        }
        #endregion
        #region 获取服务器IP信息和登录人信息
        /// <summary>
        /// 获取服务器IP信息
        /// </summary>
        /// <param name="serverType"></param>
        /// <param name="serverIP"></param>
        /// <returns></returns>
        public static bool IsServerIpExit(out string serverIP, out int serverType)
        {
            bool flag = false;
            // Returns true when the pos file exists and has a non-empty PosIP, and in that case
            // sets Public.ServerIP. The out values are always PosInfo's PosIP and PosType, even
            // when the result is false.
            flag = PosInfos.Validates.ValidatePosExist(0); //验证是否存在point.xml

            if (!flag)
            {
                flag = false;
            }
            else
            {
                PosInfos.Validates.ValidatePosInfo(0);
                if (PosInfo.PosIP.Equals(""))
                {
                    flag = false; //相关配置信息无效
                }
                else
                {
                    //只有收银机时，服务器对应的IP为收银机所在的IP
                    if (PosInfo.PosType == 0)
                    {
                        // On a PosType 0 till that has exactly one local IPv4 address, that
                        // address becomes the server address. With several addresses the
                        // configured PosIP is used.
                        if (Public.LocalIpV4HostIPList.Count == 1)
                        {
                            Public.ServerIP = Public.LocalIpV4HostIPList[0];
                        }
                        else
                        {
                            Public.ServerIP = PosInfos.PosInfo.PosIP;
                        }
                    }
                    else
                    {
                        Public.ServerIP = PosInfos.PosInfo.PosIP;
                    }
                    flag = true;
                }
            }
            serverIP = PosInfos.PosInfo.PosIP;
            serverType = PosInfos.PosInfo.PosType;
            return flag;
        }

        /// <summary>
        /// 获取站点IP信息
        /// </summary>
        /// <param name="SiteIP"></param>
        /// <returns></returns>
        public static bool IsSiteIpExit(out string SiteIP)
        {
            // Returns true when the site entry exists and has a non-empty PosSiteIP. It then sets
            // Public.LocalIpV4HostIP, the address that GetSysConfig and the device lookups send as
            // computerip: the single local address if there is exactly one, otherwise the trimmed
            // PosSiteIP.
            bool flag = false;
            flag = PosInfos.Validates.ValidatePosExist(2); //验证是否存在point.xml--0收银机可以修改配置为站点

            if (!flag)
            {
                flag = false;
            }
            else
            {
                PosInfos.Validates.ValidatePosInfo(2);
                if (PosInfos.PosInfo.PosSiteIP.Equals(""))
                {
                    flag = false; //相关配置信息无效
                }
                else
                {
                    //站点时有如下两个判断
                    if (Public.LocalIpV4HostIPList.Count == 1)
                    {
                        Public.LocalIpV4HostIP = Public.LocalIpV4HostIPList[0];
                    }
                    else
                    {
                        Public.LocalIpV4HostIP = PosInfos.PosInfo.PosSiteIP.Trim();
                    }

                    flag = true;
                }
            }
            SiteIP = PosInfos.PosInfo.PosSiteIP;
            return flag;
        }
        #endregion

        #region 账号拼接

        /// <summary>
        /// 获取登陆名拼接
        /// </summary>
        /// <returns></returns>
        public static string GetLoginNameAndWorkType()
        {
            StringBuilder loginname = new StringBuilder();
            loginname.Append(Public.loginName);
            // The shift name is added only when dailytype is 1, shiftflag is at least 1 and stid
            // is 1, 2 or 3. For example, loginName cashier01 with stid 2 gives "cashier01-"
            // followed by the localized middle-shift text. Any other stid returns the bare name.
            if (Public.dailytype == 1 && Public.shiftflag >= 1)
            {
                if (Public.stid == 1)
                {
                    loginname.Append("-");
                    loginname.Append(Application.Current.TryFindResource("str_MorningShift").ToString());/*早班*/
                }
                if (Public.stid == 2)
                {
                    loginname.Append("-");
                    loginname.Append(Application.Current.TryFindResource("str_MiddleShift").ToString());/*中班*/
                }
                if (Public.stid == 3)
                {
                    loginname.Append("-");
                    loginname.Append(Application.Current.TryFindResource("str_NightShift").ToString());/*晚班*/
                }
            }
            return loginname.ToString();
        }

        public static string GetKCTypeNameAndWorkType(string KCTypeName)
        {
            StringBuilder loginname = new StringBuilder();
            // Same conditions as GetLoginNameAndWorkType, but the shift text comes first with the
            // dash after it. For example, stid 1 gives the morning-shift text, "-", then
            // KCTypeName. Outside those conditions KCTypeName is returned alone.
            if (Public.dailytype == 1 && Public.shiftflag >= 1)
            {
                if (Public.stid == 1)
                {
                    loginname.Append(Application.Current.TryFindResource("str_MorningShift").ToString());/*早班*/
                    loginname.Append("-");
                }
                if (Public.stid == 2)
                {
                    loginname.Append(Application.Current.TryFindResource("str_MiddleShift").ToString());/*中班*/
                    loginname.Append("-");
                }
                if (Public.stid == 3)
                {
                    loginname.Append(Application.Current.TryFindResource("str_NightShift").ToString());/*晚班*/
                    loginname.Append("-");
                }
            }
            loginname.Append(KCTypeName);
            return loginname.ToString();
        }
        #endregion
        /// <summary>
        /// 生成会员相关的支付方式列表
        /// </summary>
        /// <param name="checkOutPaymentList"></param>
        /// <param name="mcprpPaySuccessfulResultInfo"></param>
        /// <param name="TYPE_ID">PaymentTransactionType</param>
        public static void MemberPaymentListItemAddVoid(List<PaymentListItem> checkOutPaymentList, PaySuccessfulResultInfo mcprpPaySuccessfulResultInfo, int TYPE_ID)
        {
            // Turns one member payment result into settle-account lines. A stored-value card
            // result (IsStoreCard 1) gives a single Pmid27 line for CashForBalance. Otherwise it
            // builds credit (1001), coupon (1002), balance (1003) and dish-coupon (802) lines,
            // plus an 801 line when CashForGuaZhang is positive, and appends them in the order
            // 801, 1001, 1002, 1003, 802. The four fixed lines are added even when their amount is
            // zero.
            if (mcprpPaySuccessfulResultInfo.IsStoreCard == 1)
            {
                //储值支付仅由一种支付方式
                PaymentListItem _PaymentListItem_27 = new PaymentListItem();
                _PaymentListItem_27.pmid = PublicClass.Pmid27;
                _PaymentListItem_27.price = mcprpPaySuccessfulResultInfo.CashForBalance;
                _PaymentListItem_27.pmtype = TYPE_ID;
                _PaymentListItem_27.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                _PaymentListItem_27.membername = mcprpPaySuccessfulResultInfo.MemberName;
                // yzorwsh 7 uses the member's phone as memberno and any other value uses the card
                // number. Every line below repeats this rule.
                if (Public.yzorwsh == 7)
                {
                    _PaymentListItem_27.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                }
                else
                {
                    _PaymentListItem_27.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                }
                _PaymentListItem_27.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                // DealPreviewBizContent must not be null here, since its biz_id becomes the serial
                // number of every line this method builds.
                _PaymentListItem_27.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                _PaymentListItem_27.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                _PaymentListItem_27.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                // With a non-zero buluflag, the stored amounts come from the price in cents and
                // the free part is zero: price 12.34 gives storedpay 1234, storedsalepay 1234 and
                // freepay 0. Otherwise the result's StoredPay and StoredSalepay are used and
                // freepay is their difference; for example, 1500 and 1200 give 300.
                if (_PaymentListItem_27.buluflag != 0)
                {
                    _PaymentListItem_27.storedpay = Convert.ToInt32(_PaymentListItem_27.price * 100);
                    _PaymentListItem_27.storedsalepay = _PaymentListItem_27.storedpay;
                    _PaymentListItem_27.freepay = _PaymentListItem_27.storedpay - _PaymentListItem_27.storedsalepay;
                }
                else
                {
                    _PaymentListItem_27.storedpay = mcprpPaySuccessfulResultInfo.StoredPay;
                    _PaymentListItem_27.storedsalepay = mcprpPaySuccessfulResultInfo.StoredSalepay;
                    _PaymentListItem_27.freepay = mcprpPaySuccessfulResultInfo.StoredPay - mcprpPaySuccessfulResultInfo.StoredSalepay;
                }

                _PaymentListItem_27.passages = mcprpPaySuccessfulResultInfo.passages;
                _PaymentListItem_27.order_no = mcprpPaySuccessfulResultInfo.order_no;
                _PaymentListItem_27.invoiceprice = mcprpPaySuccessfulResultInfo.invoiceprice;
                if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                {
                    _PaymentListItem_27.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                }
                // pmname is taken from the cached settle-accounts payment with the same pmid. If
                // none is cached, it keeps the PaymentListItem default.
                payment pay = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_27.pmid);
                if (pay != null)
                {
                    _PaymentListItem_27.pmname = pay.pmname;
                }
                checkOutPaymentList.Add(_PaymentListItem_27);
            }
            else
            {
                //积分
                PaymentListItem _PaymentListItem_1001 = new PaymentListItem();
                _PaymentListItem_1001.pmid = PublicClass.Pmid1001;
                _PaymentListItem_1001.price = mcprpPaySuccessfulResultInfo.CashForCredit;
                _PaymentListItem_1001.pmtype = TYPE_ID;
                _PaymentListItem_1001.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                _PaymentListItem_1001.membername = mcprpPaySuccessfulResultInfo.MemberName;
                if (Public.yzorwsh == 7)
                {
                    _PaymentListItem_1001.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                }
                else
                {
                    _PaymentListItem_1001.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                }
                _PaymentListItem_1001.passages = mcprpPaySuccessfulResultInfo.passages;
                _PaymentListItem_1001.order_no = mcprpPaySuccessfulResultInfo.order_no;
                _PaymentListItem_1001.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                _PaymentListItem_1001.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                _PaymentListItem_1001.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                _PaymentListItem_1001.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                {
                    _PaymentListItem_1001.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                }

                payment _payment1001 = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_1001.pmid);
                if (_payment1001 != null)
                {
                    _PaymentListItem_1001.pmname = _payment1001.pmname;
                }

                //积分是否计入实收
                if (_payment1001 != null && _payment1001.isnoshishouflag == 1)
                {
                    // Applies only when the 1001 payment config has isnoshishouflag 1: storedpay =
                    // round(price × round(shishoupercent / 100, 2), 2) × 100, rounding midpoints
                    // away from zero. For example, price 20 with shishoupercent 35 gives 0.35,
                    // then 7.00, then 700. In the else branch storedpay is left unset and only a
                    // log line is written.
                    _PaymentListItem_1001.storedpay = Convert.ToInt32(Math.Round(_PaymentListItem_1001.price * Math.Round(_payment1001.shishoupercent / 100, 2, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero) * 100);
                    try
                    {
                        BasicsStaticInformationClass.WriteLog(string.Format("{0}-i是否计入实收:{1},0比例或1固定值:{2},比例:{3}", _payment1001.pmname, _payment1001.isnoshishouflag, _payment1001.shishoutype, _payment1001.shishoupercent));
                    }
                    catch (Exception) { }
                }
                else
                {
                    try
                    {
                        BasicsStaticInformationClass.WriteLog(string.Format("{0}-付款方式不存在或不适用此门店", "ID1001会员积分"));
                    }
                    catch (Exception) { }


                }
                PaymentListItem _PaymentListItem_1002 = new PaymentListItem();
                _PaymentListItem_1002.pmid = PublicClass.Pmid1002;
                _PaymentListItem_1002.price = mcprpPaySuccessfulResultInfo.CashForCoupons;
                _PaymentListItem_1002.pmtype = TYPE_ID;
                _PaymentListItem_1002.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                _PaymentListItem_1002.membername = mcprpPaySuccessfulResultInfo.MemberName;
                _PaymentListItem_1002.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                if (Public.yzorwsh == 7)
                {
                    _PaymentListItem_1002.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                }
                else
                {
                    _PaymentListItem_1002.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                }
                _PaymentListItem_1002.passages = mcprpPaySuccessfulResultInfo.passages;
                _PaymentListItem_1002.order_no = mcprpPaySuccessfulResultInfo.order_no;
                _PaymentListItem_1002.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                _PaymentListItem_1002.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                _PaymentListItem_1002.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                {
                    _PaymentListItem_1002.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                }
                // The coupon and dish-coupon lines take storedpay directly from the result.
                // setPaySuccessfulResultInfoVoid reads them back into CashForCouponsStoredPay and
                // CashForDishesCouponsStoredPay.
                _PaymentListItem_1002.storedpay = mcprpPaySuccessfulResultInfo.CashForCouponsStoredPay;
                payment _payment1002 = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_1002.pmid);
                if (_payment1002 != null)
                {
                    _PaymentListItem_1002.pmname = _payment1002.pmname;
                }
                PaymentListItem _PaymentListItem_802 = new PaymentListItem();
                _PaymentListItem_802.pmid = PublicClass.Pmid802;
                _PaymentListItem_802.price = mcprpPaySuccessfulResultInfo.CashForDishesCoupons;
                _PaymentListItem_802.pmtype = TYPE_ID;
                _PaymentListItem_802.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                _PaymentListItem_802.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                _PaymentListItem_802.membername = mcprpPaySuccessfulResultInfo.MemberName;
                if (Public.yzorwsh == 7)
                {
                    _PaymentListItem_802.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                }
                else
                {
                    _PaymentListItem_802.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                }
                _PaymentListItem_802.passages = mcprpPaySuccessfulResultInfo.passages;
                _PaymentListItem_802.order_no = mcprpPaySuccessfulResultInfo.order_no;
                _PaymentListItem_802.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                _PaymentListItem_802.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                _PaymentListItem_802.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                {
                    _PaymentListItem_802.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                }
                _PaymentListItem_802.storedpay = mcprpPaySuccessfulResultInfo.CashForDishesCouponsStoredPay;
                payment _payment802 = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_802.pmid);
                if (_payment802 != null)
                {
                    _PaymentListItem_802.pmname = _payment802.pmname;
                }
                PaymentListItem _PaymentListItem_1003 = new PaymentListItem();
                _PaymentListItem_1003.pmid = PublicClass.Pmid1003;
                _PaymentListItem_1003.price = mcprpPaySuccessfulResultInfo.CashForBalance;
                _PaymentListItem_1003.pmtype = TYPE_ID;
                _PaymentListItem_1003.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                _PaymentListItem_1003.membername = mcprpPaySuccessfulResultInfo.MemberName;
                if (Public.yzorwsh == 7)
                {
                    _PaymentListItem_1003.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                }
                else
                {
                    _PaymentListItem_1003.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                }
                _PaymentListItem_1003.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                _PaymentListItem_1003.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                _PaymentListItem_1003.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                _PaymentListItem_1003.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                // Same buluflag rule as the stored-value line: price in cents with no free part,
                // or the result's stored figures and their difference.
                if (_PaymentListItem_1003.buluflag != 0)
                {
                    _PaymentListItem_1003.storedpay = Convert.ToInt32(_PaymentListItem_1003.price * 100);
                    _PaymentListItem_1003.storedsalepay = _PaymentListItem_1003.storedpay;
                    _PaymentListItem_1003.freepay = _PaymentListItem_1003.storedpay - _PaymentListItem_1003.storedsalepay;
                }
                else
                {
                    _PaymentListItem_1003.storedpay = mcprpPaySuccessfulResultInfo.StoredPay;
                    _PaymentListItem_1003.storedsalepay = mcprpPaySuccessfulResultInfo.StoredSalepay;
                    _PaymentListItem_1003.freepay = mcprpPaySuccessfulResultInfo.StoredPay - mcprpPaySuccessfulResultInfo.StoredSalepay;
                }

                _PaymentListItem_1003.passages = mcprpPaySuccessfulResultInfo.passages;
                _PaymentListItem_1003.order_no = mcprpPaySuccessfulResultInfo.order_no;
                _PaymentListItem_1003.invoiceprice = mcprpPaySuccessfulResultInfo.invoiceprice;
                if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                {
                    _PaymentListItem_1003.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                }
                payment _payment1003 = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_1003.pmid);
                if (_payment1003 != null)
                {
                    _PaymentListItem_1003.pmname = _payment1003.pmname;
                }
                //会充才有这两种方式
                if (mcprpPaySuccessfulResultInfo.CashForGuaZhang > 0)
                {
                    // Built only for a positive CashForGuaZhang. Its storedpay follows the
                    // buluflag rule, but it sets neither storedsalepay nor freepay.
                    PaymentListItem _PaymentListItem_801 = new PaymentListItem();
                    _PaymentListItem_801.pmid = PublicClass.Pmid801;
                    _PaymentListItem_801.price = mcprpPaySuccessfulResultInfo.CashForGuaZhang;
                    _PaymentListItem_801.pmtype = TYPE_ID;
                    _PaymentListItem_801.membergrade = mcprpPaySuccessfulResultInfo.MemberGradeName;
                    _PaymentListItem_801.membername = mcprpPaySuccessfulResultInfo.MemberName;
                    if (Public.yzorwsh == 7)
                    {
                        _PaymentListItem_801.memberno = mcprpPaySuccessfulResultInfo.MemberPhone;
                    }
                    else
                    {
                        _PaymentListItem_801.memberno = mcprpPaySuccessfulResultInfo.CardNumber;
                    }
                    _PaymentListItem_801.passages = mcprpPaySuccessfulResultInfo.passages;
                    _PaymentListItem_801.order_no = mcprpPaySuccessfulResultInfo.order_no;
                    _PaymentListItem_801.memberphone = mcprpPaySuccessfulResultInfo.MemberPhone;
                    _PaymentListItem_801.serialno = mcprpPaySuccessfulResultInfo.DealPreviewBizContent.biz_id;
                    _PaymentListItem_801.buluflag = mcprpPaySuccessfulResultInfo.BuluFlag;
                    _PaymentListItem_801.fanjieflag = mcprpPaySuccessfulResultInfo.fanjieflag;
                    if (_PaymentListItem_801.buluflag != 0)
                    {
                        _PaymentListItem_801.storedpay = Convert.ToInt32(_PaymentListItem_801.price * 100);
                    }
                    else
                    {
                        _PaymentListItem_801.storedpay = mcprpPaySuccessfulResultInfo.StoredPay;
                    }
                    _PaymentListItem_801.invoiceprice = mcprpPaySuccessfulResultInfo.invoiceprice;
                    if (mcprpPaySuccessfulResultInfo.DealPreviewResult != null)
                    {
                        _PaymentListItem_801.tcid = mcprpPaySuccessfulResultInfo.DealPreviewResult.tcId;
                    }
                    payment _payment801 = PaymentListsForSettleAccounts.Find(p => p.pmid == _PaymentListItem_801.pmid);
                    if (_payment801 != null)
                    {
                        _PaymentListItem_801.pmname = _payment801.pmname;
                    }
                    checkOutPaymentList.Add(_PaymentListItem_801);
                }
                // The optional 801 line was appended before these four, so when present it comes
                // first in checkOutPaymentList.
                checkOutPaymentList.Add(_PaymentListItem_1001);
                checkOutPaymentList.Add(_PaymentListItem_1002);
                checkOutPaymentList.Add(_PaymentListItem_1003);
                checkOutPaymentList.Add(_PaymentListItem_802);
            }
        }

        #region 分类菜菜做法判断-由菜分类菜中在使用

        /// <summary>
        /// 分类选菜点菜页面中-判断是否可以退菜
        /// </summary>
        public static bool CheckBackDishes()
        {
            // Returns true only in choose-dishes modes 1 or 2, when the first table has status 2,
            // its first ismealmark 1 dish has packageflag 1, and the ismealmark 2 dishes' counts
            // add up to 0. A meal-mark dish without packageflag 1 returns false at once, and every
            // other path also ends with false.
            BasicsStaticInformationClass.WriteLog("点菜模式:" + Public.choosedishesflag);
            if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2)
            {
                if (setRequestsClass.tableInfoList.Count > 0)
                {
                    BasicsStaticInformationClass.WriteLog("账单模式:" + setRequestsClass.tableInfoList[0].status);
                    if (setRequestsClass.tableInfoList[0].status == 2)
                    {
                        //账单中有餐标
                        if (setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.ismealmark == 1).Count() > 0)
                        {
                            BasicsStaticInformationClass.WriteLog("账单中存在餐标菜品");
                            //2021-12-16-》账单（退菜）中有菜品型餐标
                            //如果有套餐标识则必须退完
                            if (setRequestsClass.tableInfoList[0].orderDishesList.Where(o => o.ismealmark == 1).FirstOrDefault().packageflag == 1)
                            {
                                // Only the first ismealmark 1 dish decides this branch. Any later
                                // meal-mark dishes are not checked.
                                BasicsStaticInformationClass.WriteLog("账单中存在餐标菜品，且有套餐标示");
                                // With no ismealmark 2 rows, or only rows whose count is 0, the
                                // sum is 0 and the return is allowed.
                                if (setRequestsClass.tableInfoList[0].orderDishesList.Where(t => t.ismealmark == 2)
                                                               .Sum(t => t.count) == 0)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                //没有套餐标示则无法退
                                BasicsStaticInformationClass.WriteLog("账单中存在餐标菜品,不管理菜品型餐标-不带套餐标识");
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region 支付成功返回实体

        /// <summary>
        /// 支付成功返回实体
        /// </summary>
        /// <param name="PaymentListItemList"></param>
        /// <returns></returns>
        public static PaySuccessfulResultInfo setPaySuccessfulResultInfoVoid(List<PaymentListItem> PaymentListItemList)
        {
            // Reads lines like those MemberPaymentListItemAddVoid builds for the non-card case
            // back into one result. Amounts come from the 1001, 1002, 1003 and 802 lines and add
            // up into PayMoney; for example, 1001 at 5 and 1003 at 20 give CashForCredit 5,
            // CashForBalance 20 and PayMoney 25. Member, flag and id fields are overwritten by
            // each line, so the last line in the list wins. Other pmids add no amount but still
            // set those fields.
            PaySuccessfulResultInfo PaySuccessfulResultInfoTmp = new PaySuccessfulResultInfo();
            foreach (PaymentListItem PaymentListItemTmp in PaymentListItemList)
            {
                switch (PaymentListItemTmp.pmid)
                {
                    case 1001:
                        PaySuccessfulResultInfoTmp.CashForCredit = PaymentListItemTmp.price;
                        PaySuccessfulResultInfoTmp.PayMoney += PaymentListItemTmp.price;
                        break;
                    case 1002:
                        PaySuccessfulResultInfoTmp.CashForCoupons = PaymentListItemTmp.price;
                        PaySuccessfulResultInfoTmp.CashForCouponsStoredPay = PaymentListItemTmp.storedpay;
                        PaySuccessfulResultInfoTmp.PayMoney += PaymentListItemTmp.price;
                        break;
                    case 1003:
                        PaySuccessfulResultInfoTmp.CashForBalance = PaymentListItemTmp.price;
                        PaySuccessfulResultInfoTmp.StoredPay = PaymentListItemTmp.storedpay;
                        PaySuccessfulResultInfoTmp.StoredSalepay = PaymentListItemTmp.storedsalepay;
                        PaySuccessfulResultInfoTmp.invoiceprice = PaymentListItemTmp.invoiceprice;
                        PaySuccessfulResultInfoTmp.PayMoney += PaymentListItemTmp.price;
                        break;
                    case 802:
                        PaySuccessfulResultInfoTmp.CashForDishesCoupons = PaymentListItemTmp.price;
                        PaySuccessfulResultInfoTmp.CashForDishesCouponsStoredPay = PaymentListItemTmp.storedpay;
                        PaySuccessfulResultInfoTmp.PayMoney += PaymentListItemTmp.price;
                        break;
                    default:
                        break;
                }
                PaySuccessfulResultInfoTmp.BuluFlag = PaymentListItemTmp.buluflag;
                PaySuccessfulResultInfoTmp.CardNumber = PaymentListItemTmp.memberno;
                PaySuccessfulResultInfoTmp.MemberPhone = PaymentListItemTmp.memberphone;
                PaySuccessfulResultInfoTmp.MemberGrade = PaymentListItemTmp.membertypeid.ToString();
                PaySuccessfulResultInfoTmp.MemberGradeName = PaymentListItemTmp.membergrade;
                PaySuccessfulResultInfoTmp.MemberName = PaymentListItemTmp.membername;
                PaySuccessfulResultInfoTmp.fanjieflag = PaymentListItemTmp.fanjieflag;
                PaySuccessfulResultInfoTmp.passages = PaymentListItemTmp.passages;
                PaySuccessfulResultInfoTmp.order_no = PaymentListItemTmp.order_no;
                // The preview objects are created on the first line, and after that only their
                // biz_id and tcId are overwritten. An empty input list leaves both preview objects
                // null.
                if (PaySuccessfulResultInfoTmp.DealPreviewBizContent != null)
                {
                    PaySuccessfulResultInfoTmp.DealPreviewBizContent.biz_id = PaymentListItemTmp.serialno;
                }
                else
                {
                    PaySuccessfulResultInfoTmp.DealPreviewBizContent = new DealPreviewRequest();
                    PaySuccessfulResultInfoTmp.DealPreviewBizContent.biz_id = PaymentListItemTmp.serialno;
                }
                if (PaySuccessfulResultInfoTmp.DealPreviewResult != null)
                {
                    PaySuccessfulResultInfoTmp.DealPreviewResult.tcId = PaymentListItemTmp.tcid;
                }
                else
                {
                    PaySuccessfulResultInfoTmp.DealPreviewResult = new DealPreviewReturn();
                    PaySuccessfulResultInfoTmp.DealPreviewResult.tcId = PaymentListItemTmp.tcid;
                }
            }

            // Ensures both coupon lists are non-null, so callers can iterate them without a check.
            if (PaySuccessfulResultInfoTmp.cpqList == null)
            {
                PaySuccessfulResultInfoTmp.cpqList = new List<couponsusedClass>();
            }
            if (PaySuccessfulResultInfoTmp.UseCouponList == null)
            {
                PaySuccessfulResultInfoTmp.UseCouponList = new List<UseCouponModel>();
            }
            return PaySuccessfulResultInfoTmp;
        }



        #endregion

        #region 记录是否退款过信息--用于查看账单时退款
        /// <summary>
        /// 记录是否退款过信息-用于查看账单时退款
        /// </summary>
        /// <returns></returns>
        public static bool PostinsertRefundRecord(List<insertRefundRecorditem> RefundRecorditemlist, string billno, int refundtype, string gzcompany,
            string gzcustom, string gzphone, string membername, string memberno, string memberphone, string membertype, string serialno, string remark)
        {
            try
            {
                // Keeps only lines whose pmtype is MEMBERE_TYPE_ID, MOBILE_TYPE_ID,
                // QITAQUAN_TYPE_ID, GZXF_TYPE_ID, BANK_TYPE_ID or KUAICHONG_TYPE_ID, stamps them
                // with the bill and customer fields, and posts them with the operator number. It
                // returns true only when at least one line remains and the reply code is "0". With
                // no matching lines it returns false without calling the service.
                insertRefundRecordClass _insertRefundRecordClass = new insertRefundRecordClass();
                _insertRefundRecordClass.list = new List<insertRefundRecorditem>();
                _insertRefundRecordClass.list = RefundRecorditemlist.Where(o => o.pmtype == PublicClass.MEMBERE_TYPE_ID || o.pmtype == PublicClass.MOBILE_TYPE_ID || o.pmtype == PublicClass.QITAQUAN_TYPE_ID || o.pmtype == PublicClass.GZXF_TYPE_ID || o.pmtype == PublicClass.BANK_TYPE_ID || o.pmtype == PublicClass.KUAICHONG_TYPE_ID).ToList();
                insertRefundRecorditem _insertRefundRecorditem = new insertRefundRecorditem();
                for (int i = _insertRefundRecordClass.list.Count - 1; i >= 0; i--)
                {
                    _insertRefundRecorditem = new insertRefundRecorditem();
                    // Where returns the caller's own objects, so these assignments also change the
                    // matching items in RefundRecorditemlist.
                    _insertRefundRecorditem = _insertRefundRecordClass.list[i];
                    // A billno of exactly "1-666666" is sent as empty, and any other value is sent
                    // unchanged.
                    _insertRefundRecorditem.billno = (billno == "1-666666") ? "" : billno;
                    _insertRefundRecorditem.refundtype = refundtype;
                    _insertRefundRecorditem.gzcompany = gzcompany;
                    _insertRefundRecorditem.gzcustom = gzcustom;
                    _insertRefundRecorditem.gzphone = gzphone;
                    _insertRefundRecorditem.membername = membername;
                    _insertRefundRecorditem.memberno = memberno;
                    _insertRefundRecorditem.memberphone = memberphone;
                    _insertRefundRecorditem.membertype = membertype;
                    _insertRefundRecorditem.remark = remark;
                    _insertRefundRecorditem.serialno = serialno;
                }
                _insertRefundRecordClass.epno = Public.LoginNo;
                if (_insertRefundRecordClass.list.Count > 0)
                {
                    string codeTmp = "";
                    string msgTmp = "";
                    ApiModel response = new FastFoodService().GetInsertRefundRecords(_insertRefundRecordClass, true);
                    if (response != null)
                    {
                        codeTmp = response.code;
                        msgTmp = response.msg;
                    }
                    if (codeTmp == "0")
                    {
                        return true;
                    }
                    else
                    {
                        BasicsStaticInformationClass.WriteLog("setinsertRefundRecordClass出错:" + msgTmp);
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("setinsertRefundRecordClass出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
                return false;
            }
        }
        #endregion

        #region 获取做法数据-报表
        /// <summary>
        /// 获取做法数据-报表
        /// </summary>
        /// <returns></returns>
        public static List<DishPractice> GetPracticeForPosReport()
        {
            // Returns null rather than an empty list for a failed, null or empty reply. Nothing is
            // cached or logged, and an exception from the service goes to the caller.
            ApiModel<DishPractice> response = new DishesPracticeService().GetAllDishesPractice(true);
            if (response == null || response.code != "0" || response.list == null || response.list.Count == 0)
            {
                return null;
            }
            return response.list;
        }
        #endregion
        /// <summary>
        /// Tracks open Popups by the text of their Tag. AddPop skips a Tag that is already listed,
        /// DeletePop removes the first match, and ClosePop closes and forgets all of them. A null
        /// Tag makes ToString throw, and AddPop and DeletePop log that.
        /// </summary>
        public static List<Popup> popupWindowList = new List<Popup>();
        public static void AddPop(Popup model)
        {
            try
            {
                bool alreadyListed = false;
                if (popupWindowList.Count > 0)
                {
                    for (int i = 0; i < popupWindowList.Count; i++)
                    {
                        // Tags are compared as strings, so popups with Tag 1 and Tag "1" count as
                        // the same and the second is not added.
                        if (model.Tag.ToString() == popupWindowList[i].Tag.ToString())
                        {
                            alreadyListed = true;
                            break;
                        }
                    }
                    if (!alreadyListed)
                    {
                        popupWindowList.Add(model);
                    }
                }
                else
                {
                    popupWindowList.Add(model);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("AddPop出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }

        public static void DeletePop(Popup model)
        {
            try
            {
                if (popupWindowList.Count > 0)
                {
                    for (int i = 0; i < popupWindowList.Count; i++)
                    {
                        if (model.Tag.ToString() == popupWindowList[i].Tag.ToString())
                        {
                            // The break right after Remove stops the loop before it reads indices
                            // that have shifted.
                            popupWindowList.Remove(popupWindowList[i]);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("DeletePop出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }


        public static void ClosePop()
        {

            if (popupWindowList.Count > 0)
            {
                for (int i = 0; i < popupWindowList.Count; i++)
                {
                    // Closes every tracked popup and then empties the list. Popups never passed to
                    // AddPop are not affected.
                    popupWindowList[i].IsOpen = false;
                }
                popupWindowList.Clear();
            }
        }

        #region 获取门店展示配置
        /// <summary>
        /// 获取门店展示配置
        /// </summary>
        /// <returns></returns>
        public static List<StoreDisplayClass> GetShopShowForPosReport()
        {
            // Replaces sdclist on success and returns it. A failed reply returns a new empty list
            // and leaves sdclist as it was. There is no try/catch, so a service exception goes to
            // the caller, which in the sync skips the loads that follow.
            ApiModel<StoreDisplayClass> response = new StoreService().GetAllStore(true);
            if (response == null || response.code != "0")
            {
                return new List<StoreDisplayClass>();
            }
            sdclist = new List<StoreDisplayClass>();
            sdclist = response.list;
            return sdclist;
        }
        #endregion


        #region 商品数据转换
        /// <summary>
        /// 静态资源RPOS用-6代金卷
        /// </summary>
        public static List<goodsdetail> GetGoodsDetail(List<GoodInfo> Goodlist)
        {
            // A null input returns an empty list.
            List<goodsdetail> Goodslist = new List<goodsdetail>();
            if (Goodlist != null)
            {
                goodsdetail _goodsdetail = new goodsdetail();
                foreach (GoodInfo _GoodInfo in Goodlist)
                {
                    _goodsdetail = new goodsdetail();
                    _goodsdetail.goods_id = _GoodInfo.goods_id;
                    _goodsdetail.goods_name = _GoodInfo.goods_name;
                    // The price is rounded to two places and then converted to cents, and the
                    // quantity is floored to whole units. For example, price 12.5 with quantity
                    // 2.7 gives price 1250 and quantity 2.
                    _goodsdetail.price = Convert.ToInt32(Math.Round(_GoodInfo.price, 2) * 100);
                    _goodsdetail.quantity = Convert.ToInt32(Math.Floor(_GoodInfo.quantity));
                    Goodslist.Add(_goodsdetail);
                }
            }
            return Goodslist;
        }
        #endregion

        #region 条码查询

        public static bool CheckBarcodeBool(string barcode)
        {
            // True only for a 13-character code whose bSubstring(0, 2) prefix is one of 20 to 29.
            // A code of any other length returns false without checking the prefix.
            bool TransferDataTypeBool = false;
            if (barcode.Length == 13)
            {
                string newbarcode = PelvaVia.Catering.Commons.bSubstringClass.bSubstring(barcode, 0, 2);
                switch (newbarcode)
                {
                    case "20":
                    case "21":
                    case "22":
                    case "23":
                    case "24":
                    case "25":
                    case "26":
                    case "27":
                    case "28":
                    case "29":
                        TransferDataTypeBool = true;
                        break;
                    default:
                        break;
                }
            }
            return TransferDataTypeBool;
        }
        /// <summary>
        /// 菜品编号转换-数据匹配-总后台调整数据格式
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="dishesNoTmp"></param>
        /// <param name="weightCount"></param>
        /// <param name="unitnoproperty"></param>
        /// <returns></returns>
        public static List<Dishes> GetDishByBarcode(string barcode, out string dishesNoTmp, out double weightCount, out int unitnoproperty)
        {
            // Splits a barcode into a two-character prefix, a five-character dish number starting
            // at index 2, and a unit value. The prefix picks a barcode rule. With no rules, or no
            // rule for the prefix, the whole code is matched against price barcodes with weight 1
            // and unitnoproperty 1. Input shorter than 7 characters throws from Substring.
            BarcodeClass bm = null;
            string dtCode = "";//2位数据类型
            string dishesNo = "";//菜品编号
            string unitno = "";
            dtCode = barcode.Substring(0, 2);
            dishesNo = barcode.Substring(2, 5);
            dishesNoTmp = dishesNo;

            if (getfromWindowFlagClass.barcodeList.Count > 0)
            {
                for (int i = 0; i < getfromWindowFlagClass.barcodeList.Count; i++)
                {
                    if (dtCode == getfromWindowFlagClass.barcodeList[i].prefixcode)
                    {
                        bm = getfromWindowFlagClass.barcodeList[i];
                        break;
                    }
                }
                if (bm != null)
                {
                    unitnoproperty = bm.unitnoproperty;

                    // For example, 2500123012503 with unitnolength 5 gives prefix 25, dish 00123
                    // and unit 01250 when ischeckunitno is 0. When ischeckunitno is non-zero, the
                    // unit is read from index 8 instead, which gives 12503.
                    if (bm.ischeckunitno == 0)
                    {
                        unitno = barcode.Substring(7, bm.unitnolength);
                    }
                    else
                    {
                        unitno = barcode.Substring(8, bm.unitnolength);
                    }

                    List<Dishes> DishesListTmp = setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesNo).ToList();
                    if (DishesListTmp.Count > 0)
                    {
                        // For a weighing dish with a weight-type rule (unitnoproperty 0), weight =
                        // unit ÷ 10^pointdigit × 2. For example, unit 01250 with pointdigit 3
                        // gives 1.25 × 2 = 2.5, and pointdigit 0 gives 1250 × 2. A weighing dish
                        // with any other rule type returns null with weight 1.
                        if (DishesListTmp[0].isnoweighting == 1)
                        {
                            if (bm.unitnoproperty == 0)
                            {
                                int xiaoshuwei = GetXiaoShuWei(bm.pointdigit);
                                if (xiaoshuwei == 0)
                                {
                                    weightCount = Convert.ToDouble(unitno) * 2;
                                }
                                else
                                {
                                    weightCount = (Convert.ToDouble(unitno) / xiaoshuwei) * 2;
                                }
                            }
                            else
                            {
                                weightCount = 1;
                                return null;
                            }
                        }
                        else
                        {
                            // For a dish that is not weighed, the unit value is used as it is, and
                            // a rule type of 0 is reported as 1 to the caller. For example, unit
                            // 00003 gives 3.
                            if (unitnoproperty == 0)
                            {
                                unitnoproperty = 1;
                            }
                            weightCount = Convert.ToDouble(unitno);
                        }
                        return DishesListTmp;
                    }
                    else
                    {
                        // A known prefix whose dish number matches no dish returns null. The
                        // no-rule paths instead return a list, which may be empty.
                        weightCount = 1;
                        return null;
                    }
                }
                else
                {
                    List<Dishes> DishesListTmp = GetDishesEqualVoid(setRequestsClass.dihsesListKd, barcode);
                    weightCount = 1;
                    unitnoproperty = 1;
                    return DishesListTmp;
                }
            }
            else
            {
                List<Dishes> DishesListTmp = GetDishesEqualVoid(setRequestsClass.dihsesListKd, barcode);
                weightCount = 1;
                unitnoproperty = 1;
                return DishesListTmp;
            }
        }

        //直接判断菜品ID是否存在，存在，则直接返回
        public static List<Dishes> GetDishesEqualVoid(List<Dishes> DishesListTmp, string barcode)
        {
            // Adds each dish that has at least one price whose barcode equals the input, ignoring
            // case. A dish is added once even if several of its prices match, and dishes without
            // prices are skipped.
            List<Dishes> DishesListSelectTmp = new List<Dishes>();
            try
            {
                foreach (Dishes dListTmp in DishesListTmp)
                {
                    if (dListTmp.dishesPrices != null)
                    {
                        foreach (MenuDishesPrice mdp in dListTmp.dishesPrices)
                        {
                            if (!string.IsNullOrEmpty(mdp.barcode))
                            {
                                if (mdp.barcode.ToUpper() == barcode.ToUpper())
                                {
                                    DishesListSelectTmp.Add(dListTmp);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetDishesVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
            return DishesListSelectTmp;
        }

        /// <summary>
        /// 如果条码在相应菜品的某个价钱上
        /// 则合并入相应的菜品列表
        /// 对于套餐子菜也支持规格条码
        /// </summary>
        /// <param name="DishesListTmp"></param>
        /// <param name="barcode"></param>
        /// <param name="DishesListSelectTmp"></param>
        /// <returns></returns>
        public static List<Dishes> GetDishesContainsVoid(List<Dishes> DishesListTmp, string barcode, List<Dishes> DishesListSelectTmp)
        {
            // Partial match: adds dishes with a price barcode that contains the input, ignoring
            // case; for example, "123" matches "A1234". Only the new matches are returned, and
            // nothing is merged into DishesListSelectTmp.
            List<Dishes> DishesListSelectTmpNew = new List<Dishes>();
            try
            {
                foreach (Dishes dListTmp in DishesListTmp)
                {
                    if (dListTmp.dishesPrices != null)
                    {
                        /*存在已判断在点菜菜单的菜品，则跳出-Begin*/
                        if (DishesListSelectTmp == null || DishesListSelectTmp.Where(o => o.dishesid == dListTmp.dishesid).Count() > 0)
                        {
                            // Skips dishes already found by the exact match. A null
                            // DishesListSelectTmp skips every dish, so the result is empty.
                            continue;
                        }
                        /*存在已判断在点菜菜单的菜品，则跳出-End*/
                        foreach (MenuDishesPrice mdp in dListTmp.dishesPrices)
                        {
                            if (!string.IsNullOrEmpty(mdp.barcode))
                            {
                                if (mdp.barcode.ToUpper().Contains(barcode.ToUpper()))
                                {
                                    DishesListSelectTmpNew.Add(dListTmp);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetDishesVoid出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
            return DishesListSelectTmpNew;
        }


        /// <summary>
        /// 条码所代表的数据在套餐中进行判断
        /// </summary>
        /// <param name="PackDetailTmpList"></param>
        /// <param name="barcode"></param>
        /// <param name="dishesNoTmp"></param>
        /// <param name="weightCount"></param>
        /// <param name="unitnoproperty"></param>
        /// <returns></returns>
        public static List<getDishesPackReturnsClass> GetPackDetailsDishByBarcode(List<getDishesPackReturnsClass> PackDetailTmpList, string barcode, out string dishesNoTmp, out double weightCount, out int unitnoproperty)
        {
            // Same barcode split, rule choice and weight arithmetic as GetDishByBarcode, applied
            // to package detail rows. The miss cases return empty lists instead of null.
            BarcodeClass bm = null;
            string dtCode = "";//2位数据类型
            string dishesNo = "";//菜品编号
            string unitno = "";//价格部分
            dtCode = barcode.Substring(0, 2);
            dishesNo = barcode.Substring(2, 5);
            dishesNoTmp = dishesNo;
            if (getfromWindowFlagClass.barcodeList.Count > 0)
            {
                for (int i = 0; i < getfromWindowFlagClass.barcodeList.Count; i++)
                {
                    if (dtCode == getfromWindowFlagClass.barcodeList[i].prefixcode)
                    {
                        bm = getfromWindowFlagClass.barcodeList[i];
                        break;
                    }
                }
                if (bm != null)//找到符合的
                {

                    unitnoproperty = bm.unitnoproperty;
                    if (bm.ischeckunitno == 0)
                    {
                        unitno = barcode.Substring(7, bm.unitnolength);
                    }
                    else
                    {
                        unitno = barcode.Substring(8, bm.unitnolength);
                    }
                    //如果用前一种格式，判断是那一类型（0、重量 1、数量 2、金额  3 固价）

                    List<getDishesPackReturnsClass> handleData = PackDetailTmpList.Where(o => o.dishesno == dishesNo).ToList();
                    if (handleData.Count > 0)//能搜到菜品参数
                    {
                        if (handleData[0].isNoWeighing == 1)//能称重
                        {
                            //unitnoproperty 单位类型  0、重量 1、数量 2、金额  3 固价
                            if (bm.unitnoproperty == 0)
                            {
                                int xiaoshuwei = GetXiaoShuWei(bm.pointdigit);
                                if (xiaoshuwei == 0)
                                {
                                    weightCount = Convert.ToDouble(unitno) * 2;
                                }
                                else
                                {
                                    weightCount = (Convert.ToDouble(unitno) / xiaoshuwei) * 2;
                                }
                            }
                            else
                            {
                                weightCount = 1;
                                return new List<getDishesPackReturnsClass>();
                            }
                        }
                        else
                        {
                            if (unitnoproperty == 0)
                            {
                                unitnoproperty = 1;
                            }
                            weightCount = Convert.ToDouble(unitno);
                        }

                        return handleData;
                    }
                    else//没 能搜到菜品参数
                    {
                        weightCount = 1;
                        return new List<getDishesPackReturnsClass>();
                    }

                }
                else//没找到
                {
                    // Without a matching rule, each row's barcode is compared with the
                    // five-character dish number, not with the whole code as GetDishByBarcode
                    // does.
                    List<getDishesPackReturnsClass> handleData = PackDetailTmpList.Where(o => o.barcode == dishesNo).ToList();
                    weightCount = 1;
                    unitnoproperty = 1;
                    return handleData;
                }

            }
            else//没有任何配置
            {
                List<getDishesPackReturnsClass> handleData = PackDetailTmpList.Where(o => o.barcode == dishesNo).ToList();
                weightCount = 1;
                unitnoproperty = 1;
                return handleData;
            }

        }

        /// <summary>
        /// Turns a digit count from 1 to 9 into 10 raised to that count. 0 and any value outside 0
        /// to 9 give 0, which the callers treat as "use the unit value without dividing".
        /// </summary>
        private static int GetXiaoShuWei(int xiaoshuwei)
        {
            switch (xiaoshuwei)
            {
                case 0:
                    return 0;
                case 1:
                    return 10;
                case 2:
                    return 100;
                case 3:
                    return 1000;
                case 4:
                    return 10000;
                case 5:
                    return 100000;
                case 6:
                    return 1000000;
                case 7:
                    return 10000000;
                case 8:
                    return 100000000;
                case 9:
                    return 1000000000;
                default:
                    return 0;
            }
        }
        #endregion

        /// <summary>
        /// 获取星期-跨天则表示当前星期的前一天，其他日期用于判断开市
        /// </summary>
        /// <returns></returns>
        public static int GetWeek()
        {
            // Maps today's DayOfWeek name to 0 for Sunday through 6 for Saturday. It uses the
            // calendar date from DateTime.Today.
            int week = 0;
            string curWeek = DateTime.Today.DayOfWeek.ToString();
            switch (curWeek)
            {
                case "Monday":
                    week = 1;
                    break;
                case "Tuesday":
                    week = 2;
                    break;
                case "Wednesday":
                    week = 3;
                    break;
                case "Thursday":
                    week = 4;
                    break;
                case "Friday":
                    week = 5;
                    break;
                case "Saturday":
                    week = 6;
                    break;
                case "Sunday":
                    week = 0;
                    break;
            }
            return week;
        }
        /// <summary>
        /// 获取时间-判断现在是否在时间,在则返回True
        /// Aaaaa-Bbbbb
        /// </summary>
        /// <returns></returns>
        public static bool GetTime(string[] strTime)
        {
            // Each entry needs a space followed by a start-end range, for example "Mon
            // 09:00-14:00". The range is split on '-' and parsed as TimeSpans. The result is true
            // when the current time lies strictly between the two ends of any range. An entry
            // without a space throws. A range that crosses midnight, such as 22:00-02:00, cannot
            // satisfy start < now < end.
            bool result = false;
            List<string> strings = new List<string>();
            for (int i = 0; i < strTime.Length; i++)
            {
                string[] sptime = strTime[i].Split(' ');
                strings.Add(sptime[1]);
            }
            for (int i = 0; i < strings.Count; i++)
            {
                string[] aptime = strings[i].Split('-');
                if (TimeSpan.Parse(aptime[0]) < DateTime.Now.TimeOfDay)
                {
                    if (TimeSpan.Parse(aptime[1]) > DateTime.Now.TimeOfDay)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        public static int CheckSpellfood(MenuClass menuClass)
        {
            // Returns 1 when spellfooddetailedid is set and packageFlag is 1, 2 when
            // spellfooddetailedid is set and packageZfFlag is non-zero, and 0 otherwise.
            // packageFlag is tested first, so a dish matching both gives 1.
            if (!string.IsNullOrEmpty(menuClass.spellfooddetailedid) && menuClass.packageFlag == 1)//1 套餐 2
            {
                return 1;
            }
            else if (!string.IsNullOrEmpty(menuClass.spellfooddetailedid) && menuClass.packageZfFlag != 0)//1 套餐 2
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same rule as the MenuClass overload, reading the lower-case packageflag and
        /// packagezfflag fields.
        /// </summary>
        public static int CheckSpellfood(getMenuByTableMenuListItem menuClass)
        {
            if (!string.IsNullOrEmpty(menuClass.spellfooddetailedid) && menuClass.packageflag == 1)//1 套餐 2
            {
                return 1;
            }
            else if (!string.IsNullOrEmpty(menuClass.spellfooddetailedid) && menuClass.packagezfflag != 0)//1 套餐 2
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 快餐组装物料组列表数据
        /// </summary>
        /// <param name="menuclass"></param>
        /// <returns></returns>
        public static List<Toppinggroups> GetToppinggroupsList(MenuClass menuclass)
        {
            // Collects the toppings listed in menuclass.tpids from setRequestsClass.toppingslist
            // and returns one Toppinggroups for each distinct remarkid, in ascending order. For
            // backgroundType FastDish and Small only toppings with ismaterial 1 are taken. Errors
            // are swallowed and the groups built so far are returned.
            List<Toppinggroups> toppinggroupslist = new List<Toppinggroups>();
            List<Toppings> oldToppingsList = new List<Toppings>();
            List<Toppings> newToppingsList = new List<Toppings>();
            List<Toppings> newToppingsListTwo = new List<Toppings>();
            #region 物料列表ID对应数据合并
            try
            {
                //menuclass.tpids =ID，数值1必选，数值0非必选
                //Toppingslist =总的物料列表
                //获取物料列表
                for (int i = 0; i < menuclass.tpids.Count; i++)
                {
                    for (int j = 0; j < setRequestsClass.toppingslist.Count; j++)
                    {
                        if (menuclass.tpids[i].tpid == setRequestsClass.toppingslist[j].tpid)
                        {
                            //快餐加入此处判断，传物料，同步至小组件放到对应物料组中
                            //先不考虑捆绑菜中的物料
                            switch (Public.backgroundType)
                            {
                                case (int)BackgroundTypeEnum.FastDish: //快餐2
                                case (int)BackgroundTypeEnum.Small: //小程序
                                    if (setRequestsClass.toppingslist[j].ismaterial == 1)//快餐2的菜中传多个物料id及数量，只需要把物料ID的详情查出来
                                    {
                                        // Writes toppingflag onto the shared cached topping, so
                                        // the value stays for later callers until another menu
                                        // overwrites it.
                                        setRequestsClass.toppingslist[j].toppingflag = menuclass.tpids[i].toppingflag;
                                        newToppingsList.Add(setRequestsClass.toppingslist[j]);
                                    }
                                    // The switch is the last statement in the inner loop, so this
                                    // continue moves to the next j just as break would.
                                    continue;
                                default:
                                    setRequestsClass.toppingslist[j].toppingflag = menuclass.tpids[i].toppingflag;
                                    newToppingsList.Add(setRequestsClass.toppingslist[j]);
                                    break;
                            }
                        }
                    }
                }
                // Sorting by remarkid lets the next loop keep the first topping of each run of
                // equal remarkids. For example, remarkids 5, 3, 5, 7 sort to 3, 5, 5, 7 and give
                // groups 3, 5 and 7.
                newToppingsListTwo = newToppingsList.OrderBy(t => t.remarkid).ToList<Toppings>();
                int remarkid = 0;
                for (int k = 0; k < newToppingsListTwo.Count; k++)
                {
                    if (oldToppingsList.Count == 0)
                    {
                        oldToppingsList.Add(newToppingsListTwo[k]);
                        remarkid = newToppingsListTwo[k].remarkid;
                    }
                    else
                    {
                        if (remarkid != newToppingsListTwo[k].remarkid)
                        {
                            oldToppingsList.Add(newToppingsListTwo[k]);
                            remarkid = newToppingsListTwo[k].remarkid;
                        }
                    }
                }
                for (int j = 0; j < oldToppingsList.Count; j++)
                {
                    Toppinggroups toppinggroupsNew = GetToppinggroups(oldToppingsList[j].remarkid);
                    toppinggroupslist.Add(toppinggroupsNew);
                }
            }
            catch (Exception)
            {
            }
            #endregion
            return toppinggroupslist;
        }


        /// <summary>
        /// 从物料组-得到的物料对应的值
        /// </summary>
        /// <param name="toppinggroupsid"></param>
        /// <returns></returns>
        public static Toppinggroups GetToppinggroups(int toppinggroupsid)
        {
            // Returns the first cached group with that groupid, or a new empty Toppinggroups when
            // none matches, rather than null.
            Toppinggroups toppinggroupsNew = new Toppinggroups();
            for (int i = 0; i < setRequestsClass.toppinggroups.Count; i++)
            {
                if (toppinggroupsid == setRequestsClass.toppinggroups[i].groupid)
                {
                    toppinggroupsNew = setRequestsClass.toppinggroups[i];
                    break;
                }
            }
            return toppinggroupsNew;
        }

        /// <summary>
        /// 从总部获取详情
        /// </summary>
        /// <returns></returns>
        public static void GetPCByExt2ForPaymentchannel()
        {
            try
            {
                // Refreshes the channel table that getPayChannelVoid searches, and a failed reply
                // keeps the old table. The old list is cleared before the new one is assigned, so
                // any code still holding it sees it empty.
                PCByExt2ForPaymentchannel PCByExt2ForPaymentchannel = new BasicDataService().GetPCByExt2ForPaymentchannel(true);
                if (PCByExt2ForPaymentchannel != null && PCByExt2ForPaymentchannel.code == "0")
                {
                    getfromWindowFlagClass.PCByExt2ForPaymentchannelList.Clear();
                    getfromWindowFlagClass.PCByExt2ForPaymentchannelList = PCByExt2ForPaymentchannel.list;
                }
                else
                {
                    BasicsStaticInformationClass.WriteLog("GetPCByExt2ForPaymentchannel出错:" + PCByExt2ForPaymentchannel?.msg);
                }
            }
            catch (Exception e)
            {
                BasicsStaticInformationClass.WriteLog("GetPCByExt2ForPaymentchannel出错:" + e.Source + e.InnerException + e.Message + e.StackTrace);
            }
        }
    }
}
