using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 全局坐检测是否打开窗体
    /// 用法 静态类.变量
    /// </summary>
   public static class getfromWindowFlagClass
    {

       /// <summary>
       /// 用户快捷键集合
       /// </summary>
       public static List<GetUserQuickKeysReturn> _UserQuickkeys;

       /// <summary>
       /// Process-wide flag for whether the open-table window is shown.
       /// </summary>
       public static bool rb_opneTableFlag { get; set; }

       /// <summary>
       /// 更新批量下菜成功调用OnMessageArrival关闭批量菜单重新查询开团台
       /// </summary>
       public static bool UdpupdatePacksuccessFlag { get; set; }

       /// <summary>
       /// 心跳检测,不能支持外挂exe接受多次推送问题,所以增加检测这样外挂exe接受只会推送一次
       /// </summary>
       public static bool UdpupdateexeFlag { get; set; }
        /// <summary>
        /// Login thread state, shared between threads with no locking.
        /// </summary>
        public static bool setthreaddLogin { get; set; }
        public static int setthreaddding { get; set; }
        
        //微信订单是否异常
        public static Models.SettleAccounts.WeixOrderFindWrongReturns WeixOrderFindWrongRe { get; set; }

        /// <summary>
        /// 刷新已选台位,QueryLocalDatabaseOpenTable()
        /// </summary>
        public static string RefreshSelectTable { get; set; }

        /// <summary>
        /// 是否关闭这个提示框
        /// </summary>
        public static bool MsgBoxLodingFlag { get; set; }

        /// <summary>
        /// 计数
        /// </summary>
        public static int LodingNum { get; set; }

        /// <summary>
        /// 全局变量,保存ECO错误信息
        /// </summary>
        public static int ECOErrNum { get; set; }

        /// <summary>
        /// 扫码支付显示时间控制
        /// </summary>
        public static bool EcoTimeStat { get; set; }
        /// <summary>
        /// 是否开启台位状态自动开关
        /// </summary>
        public static bool autoTableStatusStarOrStop { get; set; }

        /// <summary>
        /// 复评开启/关闭
        /// </summary>
        public static bool FuPingOpenFlag { get; set; }

        /// <summary>
        /// 复评开启/关闭 方便刷新? 因为在 RightSwitchToLeftBackPay() 导致刷新时间按钮显示问题
        /// </summary>
        public static bool FuPingOpenBool { get; set; }

        /// <summary>
        /// 会员超时定时器提醒
        /// </summary>
        public static List<TimeoutReminderClass> timeoutReminderList =new List<TimeoutReminderClass>();
       /// <summary>
       /// 会员超时提醒开启/关闭
       /// </summary>
        public static bool TimeoutReminderBool { get; set; }

        /// <summary>
        /// Set when a member timeout reminder has been confirmed.
        /// </summary>
        public static bool TimeoutReminderSureBool { get; set; }

        /// <summary>
        /// 解决接受消息继续累积
        /// </summary>
        public static bool TimeoutReminderTickBool { get; set; }

        /// <summary>
        /// 当外接U屏后支付过程中需要调助手扫描硬件的时候需要POP窗体，【于是我在这里定义一个变量判断是否已经开启】
        /// </summary>
        public static bool ISOPENEDCKW = false;

        /// <summary>
        /// 支付通道
        /// </summary>
        public static int PayChannel { get; set; }

        //条码集合
        public static List<BarcodeClass> barcodeList = new List<BarcodeClass>();
        //会员动态标签
        public static List<MembershipTagAll> membershipTag = new List<MembershipTagAll>();
        /// <summary>
        /// 异步POST方法OR GET方法 开关
        /// false 是GET方法优先,PUT,DELETE不同或者报错时POST
        /// true  是POST优先,不同或者报错时调GET方法
        /// </summary>
        public static bool PostOrGetSwitchBool { get; set; }
        /// <summary>
        /// Set once base system data has been loaded.
        /// </summary>
        public static bool SystemBaseDataDetialInitLoadBool { get; set; }
        /// <summary>
        /// Fixed tag string sent with a member recharge preview commit.
        /// </summary>
        public static string goods_tag = "pinzhimemberschargepreviewcommit";
        /// <summary>
        /// Minute counter shared process-wide. It starts at 0.
        /// </summary>
        public static int minutes = 0;
        public static List<PCByExt2ForPaymentchannelClass> PCByExt2ForPaymentchannelList
            = new List<PCByExt2ForPaymentchannelClass>();
        /// <summary>
        /// 服务条款 :Detail DateTimeBegin
        /// </summary>
        public static DateTime dateTimeBegin { get; set; }
        /// <summary>
        /// 服务条款 :Detail DateTimeEnd
        /// </summary>
        public static DateTime dateTimeEnd { get; set; }
          /// <summary>
       /// 保存用户添加的打印机
       /// </summary>
        public static string imgdayin { get; set; }
        /// <summary>
        /// 活动单据券静态字典
        /// </summary>
        public static Dictionary<string, List<HighGradeCouponBean>> staticDictionaryCnoCoupon = new Dictionary<string,List<HighGradeCouponBean>>();
        /// <summary>
        /// 添加 staticDictionaryCnoCoupon 静态集合
        /// </summary>
        /// <param name="backgroundType"></param>
        /// <param name="cnoTmp"></param>
        /// <param name="conponListTmp"></param>
        public static void AddstaticDictionaryCnoCoupon(int backgroundType, string cnoTmp, List<Models.Member.Coupon> conponListTmp)
        {
            // Every exception is swallowed. A failure partway through can leave the card's old
            // coupons already removed and no new ones added.
            try
            {
                // Only background types 1 and 2 keep coupons per card. Any other type does
                // nothing.
                if (backgroundType == 1 || backgroundType == 2)
                {
                    // The old entry is removed first so Dictionary.Add below cannot throw on a
                    // duplicate card number. This also means an empty or null list clears the
                    // card's coupons.
                    RemovestaticDictionaryCnoCoupon(backgroundType, cnoTmp);
                    // A card with no coupons gets no entry, not an empty list.
                    if (!string.IsNullOrEmpty(cnoTmp) && conponListTmp != null && conponListTmp.Count > 0)
                    {
                        List<HighGradeCouponBean> listcouponTemp = new List<HighGradeCouponBean>();
                        HighGradeCouponBean highGradeCouponBeanTmp = new HighGradeCouponBean();
                        foreach (Models.Member.Coupon item in conponListTmp)
                        {
                            // A new bean each time, so every list entry is a separate object.
                            highGradeCouponBeanTmp = new HighGradeCouponBean();
                            highGradeCouponBeanTmp.attribute = item.attribute;
                            highGradeCouponBeanTmp.coupon_ids = item.coupon_ids;
                            highGradeCouponBeanTmp.enable_amount = item.enable_amount;
                            highGradeCouponBeanTmp.name = item.title;
                            highGradeCouponBeanTmp.template_id = item.template_id;
                            // No coupon of this template is used yet, so the counter starts at 0.
                            highGradeCouponBeanTmp.use_coupon_ids_count = 0;
                            listcouponTemp.Add(highGradeCouponBeanTmp);
                        }
                        // Cannot throw on a duplicate, because the key was removed above and
                        // nothing runs in between.
                        staticDictionaryCnoCoupon.Add(cnoTmp, listcouponTemp);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 移除 staticDictionaryCnoCoupon 静态集合
        /// </summary>
        /// <param name="backgroundType"></param>
        /// <param name="cnoTmp"></param>
        public static void RemovestaticDictionaryCnoCoupon(int backgroundType, string cnoTmp)
        {
            // Exceptions are swallowed. A missing card number is not an error.
            try
            {
                // Same type filter as the Add and New methods. Entries for other types are never
                // touched.
                if (backgroundType == 1 || backgroundType == 2)
                {
                    // An empty or null card number leaves the dictionary as it is.
                    if (!string.IsNullOrEmpty(cnoTmp) && staticDictionaryCnoCoupon.ContainsKey(cnoTmp))
                    {
                        staticDictionaryCnoCoupon.Remove(cnoTmp);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 初始化化 staticDictionaryCnoCoupon 静态集合
        /// </summary>
        /// <param name="backgroundType"></param>
        public static void NewstaticDictionaryCnoCoupon(int backgroundType)
        {
            // Replaces the dictionary rather than clearing it. Code still holding the old instance
            // keeps its entries.
            try
            {
                // For any other background type the existing coupons stay.
                if (backgroundType == 1 || backgroundType == 2)
                {
                    staticDictionaryCnoCoupon = new Dictionary<string, List<HighGradeCouponBean>>();
                }
            }
            catch (Exception)
            {
            }
        }
    }




    /// <summary>
    /// 本日结转
    /// </summary>
    public class getGetCarryoverReturns
    {
        /// <summary>
        /// 本日结转ID
        /// </summary>
        public int daycarryoverid { get; set; }

        /// <summary>
        /// 本日结转编码
        /// </summary>
        public string daycarryoverno { get; set; }

        /// <summary>
        ///本日结转名称
        /// </summary>
        public string daycarryovername { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime dayvalue { get; set; }

        /// <summary>
        /// 状态:0-未启用 1-启用
        /// </summary> 
        public int status { get; set; }
    }



    /// <summary>
    /// Login response. The list is null when the response has none.
    /// </summary>
    public class getLoginModel : Common.ApiModel
    {
        public List<getLogin> list { get; set; }
    }

    /// <summary>
    /// The operator and store session returned at login. thridognid and merchantcode are fields,
    /// not properties.
    /// </summary>
    public class getLogin
    {
        public string merchantid { get; set; }
        public string merchantname { get; set; }
        /// <summary>
        /// A public field, so code that reads properties only will miss it.
        /// </summary>
        public string thridognid;
        public string merchantcode;
        public int shareflag { get; set; }

        /// <summary>
        /// 营业ID
        /// </summary>
        public string billshiftid { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public string shift { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 工号
        /// </summary>
        public string epno { get; set; }

        /// <summary>
        /// 操作员语言类型
        /// </summary>
        public int languageid { get; set; }
        /// <summary>
        /// 操作员语言类型
        /// </summary>
        public string language { get; set; }

        /// <summary>
        /// 实行时间
        /// </summary>
        public string contury { get; set; }

        /// <summary>
        /// 操作员人员ID
        /// </summary>
        public int epid { get; set; }

        /// <summary>
        /// 权限集合
        /// </summary>
        public List<privilege> privilegeList { get; set; }

        /// <summary>
        /// 找零限额
        /// </summary>
        public double pgmaxchange { get; set; }

        /// <summary>
        /// 账类型
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 消费级别ID
        /// </summary>
        public int grade { get; set; }

        /// <summary>
        /// 格式化后的日期
        /// </summary>
        public System.DateTime datetime { get; set; }

        /// <summary>
        /// 格式化后的日期
        /// </summary>
        public System.DateTime paydate { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        public System.DateTime dayvalue { get; set; }

        /// <summary>
        /// 门店在线状态
        /// </summary>
        public int byjflag { get; set; }

        /// <summary>
        /// 电子收据类型
        /// </summary>
        public int ecotype { get; set; }

        /// <summary>
        /// 1-门店  0-非门店
        /// </summary>
        public int isonline { get; set; }

        /// <summary>
        /// 挂账是否开启
        /// </summary>
        public int choosepayment { get; set; }

        /// <summary>
        /// 点菜方式1-云端全程 2-本地点菜
        /// </summary>
        public int yzorwsh { get; set; }
        /// <summary>
        /// 批菜启动方式0(不需要配置)-本地文件路径（用于启动批菜程序）-URL地址(从云端下载)
        /// </summary>
        public string configmonth { get; set; }

        /// <summary>
        /// 厨打方案 0-批菜 1-APP 2-UB
        /// </summary>
        public int kdsstartup { get; set; }
        /// <summary>
        /// 最大折扣比例
        /// </summary>
        public double maxdiscount { get; set; }
        /// <summary>
        /// 2-只是服务员 1只是店长  0 都是
        /// </summary>
        public int usermode { get; set; }
        /// <summary>
        /// 用户图片地址
        /// </summary>
        public string userPhotoUrl { get; set; }
        /// <summary>
        /// 交班标志
        /// </summary>
        public int shiftflag { get; set; }
        /// <summary>
        /// 绑定班次
        /// </summary>
        public int stid { get; set; }
        /// <summary>
        /// 中式家常乐业模式0-集团模式-1乐业中式（4.3.0返回）
        /// </summary>
        public int chinesemealtype { get; set; }
        /// <summary>
        /// 第三方门店绑定乐业 eop门店工号
        /// </summary>
        public string omp_epid { get; set; }
        /// <summary>
        /// 单次赠送限额，1-2为正向，3-5为负反向
        /// </summary>
        public double singlegivelimit { get; set; }
        /// <summary>
        /// 单据赠送限额，0-2为正向，3-5为负反向
        /// </summary>
        public double ordergivelimit { get; set; }
    }

    /// <summary>
    /// 会员等级类
    /// </summary>
    public class getMemberGrade
    {
        /// <summary>
        /// 度账比例ID
        /// </summary>
        public int mbgid { get; set; }

        /// <summary>
        /// 度账比例名称
        /// </summary>
        public string mbgname { get; set; }

        /// <summary>
        /// 充值比例
        /// </summary>
        public int mbgmode { get; set; }

        /// <summary>
        /// 当月第几天充值
        /// </summary>
        public int mbgnum { get; set; }

        /// <summary>
        /// 优惠券标题(多个券隔逗号)
        /// </summary>
        public string mbgtitle { get; set; }

        /// <summary>
        /// 会员权益提示
        /// </summary>
        public string mbgprivileges { get; set; }

        /// <summary>
        /// 权益摘要话术
        /// </summary>
        public string mbgsummaries { get; set; }

        /// <summary>
        /// 是否允许充值
        /// </summary>
        public int mbgchargeflag { get; set; }

        /// <summary>
        /// 是否允许掌上赊账
        /// </summary>
        public int mbgcreditflag { get; set; }

        /// <summary>
        /// 赊账额度
        /// </summary>
        public int mbgcreditprice { get; set; }

        /// <summary>
        /// 会员折扣
        /// </summary>
        public int mbgmemberdiscount { get; set; }

        /// <summary>
        /// 体验卡充值金额
        /// </summary>
        public int value1 { get; set; }

        /// <summary>
        /// 随机数因子
        /// </summary>
        public string column_13 { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int order { get; set; }

        /// <summary>
        /// 是否已下载
        /// </summary>
        public int isdownload { get; set; }

        /// <summary>
        /// 标示
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// 品牌标识（显示品牌ID）
        /// </summary>
        public int brandid { get; set; }

        /// <summary>
        /// 对应门槛类型、1-储值 2-累充 3-累计消费
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 0 关闭
        /// 1 开启
        /// </summary>
        public int zdydjqflag { get; set; }
        /// <summary>
        /// 0 关闭
        /// 1 开启
        /// </summary>
        public int tgqflag { get; set; }
        /// <summary>
        /// 0 关闭
        /// 1 开启
        /// </summary>
        public int cpqflag { get; set; }

    }
}
