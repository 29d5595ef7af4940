/*
 * Carries one dining table's state, money totals, merge-group data and booking details as
 * auto-properties, and converts a table into a DeskClass for display. ConvertToDeskClass copies a
 * subset of these properties and replaces a null join list with an empty one. It derives the
 * desk's state enum and message flag from tablestatus and message, and shows billmessage only when
 * that flag is set. The method reads only its parameter, never the instance it is called on, and
 * any exception becomes a null result.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
   public class Tables
    {
        //唯一确认码
        public int yidingconfirm { get; set; }

        /// <summary>
        /// tableid 
        /// </summary>
        public int tableid
        {
            set;
            get;
        }
        /// <summary>
        /// blid 
        /// </summary>
        public int blid
        {
            set;
            get;
        }
        /// <summary>
        /// rtid 
        /// </summary>
        public int rtid
        {
            set;
            get;
        }
        /// <summary>
        /// ognid 
        /// </summary>
        public int ognid
        {
            set;
            get;
        }
        /// <summary>
        /// tableno 
        /// </summary>
        public string tableno
        {
            set;
            get;
        }
        /// <summary>
        /// tablename 
        /// </summary>
        public string tablename
        {
            set;
            get;
        }
        /// <summary>
        /// tablestatus 
        /// </summary>
        public int tablestatus
        {
            // Read by ConvertToDeskClass as the desk's TStatus and matched against EumState values
            // cast to int; a number matching no listed case leaves eumState as DeskClass
            // initialised it.
            set;
            get;
        }
        /// <summary>
        /// minimum 
        /// </summary>
        public double minimum
        {
            set;
            get;
        }
        /// <summary>
        /// quotaservice 
        /// </summary>
        public double quotaservice
        {
            set;
            get;
        }
        /// <summary>
        /// tea 
        /// </summary>
        public double tea
        {
            set;
            get;
        }
        /// <summary>
        /// isnoopentable 
        /// </summary>
        public int isnoopentable
        {
            set;
            get;
        }
        /// <summary>
        /// isnobanquet 
        /// </summary>
        public int isnobanquet
        {
            set;
            get;
        }
        /// <summary>
        /// contain 
        /// </summary>
        public int contain
        {
            set;
            get;
        }
        /// <summary>
        /// member 
        /// </summary>
        public int member
        {
            set;
            get;
        }
        /// <summary>
        /// dishescount 
        /// </summary>
        public int dishescount
        {
            set;
            get;
        }
        /// <summary>
        /// opentime 
        /// </summary>
        public string opentime
        {
            set;
            get;
        }
        /// <summary>
        /// openMinute 
        /// </summary>
        public int openMinute
        {
            set;
            get;
        }
        /// <summary>
        /// islock 
        /// </summary>
        public int islock
        {
            set;
            get;
        }
        /// <summary>
        /// isweix 
        /// </summary>
        public int isweix
        {
            set;
            get;
        }
        /// <summary>
        /// price 
        /// </summary>
        public double price
        {
            set;
            get;
        }
        /// <summary>
        /// message 
        /// </summary>
        public int message
        {
            // Only the value 1 counts in ConvertToDeskClass, and only for Occupy, Recoverlist and
            // Booking tables; any other number, or any other status, leaves the desk's message
            // flag false.
            set;
            get;
        }
        /// <summary>
        /// printflag 
        /// </summary>
        public int printflag
        {
            set;
            get;
        }
        /// <summary>
        /// consume 
        /// </summary>
        public double consume
        {
            set;
            get;
        }
        /// <summary>
        /// servicename 
        /// </summary>
        public string servicename
        {
            set;
            get;
        }
        /// <summary>
        /// teaname 
        /// </summary>
        public string teaname
        {
            set;
            get;
        }
        /// <summary>
        /// value1 
        /// </summary>
        public int value1
        {
            set;
            get;
        }
        /// <summary>
        /// value2
        /// </summary>
        public int value2
        {
            set;
            get;
        }
        /// <summary>
        /// value3 
        /// </summary>
        public int value3
        {
            set;
            get;
        }
        /// <summary>
        /// shareflag 
        /// </summary>
        public int shareflag
        {
            set;
            get;
        }
        /// <summary>
        /// nobillcount
        /// </summary>
        public int nobillcount
        {
            set;
            get;
        }

        /// <summary>
        /// 并单台名称列表
        /// </summary>
        public string tablenames { get; set; }
        /// <summary>
        /// 并单台编码列表
        /// </summary>
        public string tablenos { get; set; }

        /// <summary>
        /// 开并单号(同号的为并共同桌)
        /// </summary>
        public int groupno { get; set; }

        /// <summary>
        /// 并单的台
        /// </summary>
        public List<JoinTablesInfo> jointables { get; set; }

        #region 排序
        /// <summary>
        /// 顺序
        /// </summary>
        public int order { get; set; }
        #endregion
        #region 预订桌台


        /// <summary>
        /// 预定单编号
        /// </summary>
        public string resv_order { set; get; }
        /// <summary>
        /// 预订时间
        /// </summary>
        public string yudingtime { set; get; }
        /// <summary>
        /// 电话
        /// </summary>
        public string yudingphone { set; get; }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string yudingname { set; get; }
        /// <summary>
        /// 预订桌位
        /// </summary>
        public int yudingtables { set; get; }
        /// <summary>
        /// 预订人数
        /// </summary>
        public int yudingmembers { set; get; }
        #endregion
        /// <summary>
        /// tablecardid 
        /// </summary>
        public string tablecardid
        {
            get;
            set;
        }
        /// <summary>
        /// 餐台备注
        /// </summary>
        public string billmessage
        {
            // Copied to the desk's strMessage only when the message flag ends up true; otherwise
            // the desk gets an empty string, not null.
            set;
            get;
        }
        /// <summary>
        /// 账单总金额
        /// </summary>
        public double totalconsume { set; get; }
        /// <summary>
        /// 欠账金额
        /// </summary>
        public double owedamount { set; get; }
        /// <summary>
        /// 账单找零金额
        /// </summary>
        public double handlechangeamount { set; get; }

        #region Class 转换


        /// <summary>
        /// Builds a new DeskClass from the table argument alone; the instance is never read, so
        /// a.ConvertToDeskClass(t) and b.ConvertToDeskClass(t) give the same result.
        /// </summary>
        public DeskClass ConvertToDeskClass(Tables table)
        {

            // A null table throws at the first property read, and that or any other exception is
            // swallowed so the caller receives null; callers must check the result before use.
            try
            {
                // Not every property is copied: yidingconfirm, rtid, ognid, opentime, price,
                // printflag, dishescount, order, tablenames, tablenos, tablecardid, totalconsume,
                // owedamount and handlechangeamount stay behind.
                DeskClass desk = new DeskClass();
                desk.servicename = table.servicename;
                desk.strTableNo = table.tableno;
                desk.strTableName = table.tablename;
                // iPerNo comes from member; the booking head count is copied separately into
                // yudingmembers below.
                desk.iPerNo = table.member;
                desk.openMinute = table.openMinute;
                desk.islock = table.islock;
                desk.isweix = table.isweix;
                // fBefAccount takes consume; totalconsume is a separate property and is not read
                // here.
                desk.fBefAccount = table.consume;//消费
                desk.contain = table.contain;
                desk.tableid = table.tableid;
                desk.blid = table.blid;
                desk.TStatus = table.tablestatus;
                desk.shareflag = table.shareflag;
                desk.nobillcount = table.nobillcount;
                desk.dMinimum = table.minimum;
                desk.teaname = table.teaname;
                desk.dTea = table.tea;
                desk.dQuotaService = table.quotaservice;         //服务费
                desk.value1 = table.value1;
                desk.value2 = table.value2;
                desk.value3 = table.value3;
                desk.groupno = table.groupno;
                // Guarantees a non-null jointables list on the desk: a null source becomes a new
                // empty list, while a non-null list is assigned by reference, so later changes
                // through either object show in both.
                desk.jointables = table.jointables != null ? table.jointables : new List<JoinTablesInfo>();
                #region 预订桌台

                desk.resv_order = table.resv_order;
                desk.yudingmembers = table.yudingmembers;
                desk.yudingname = table.yudingname;
                desk.yudingphone = table.yudingphone;
                desk.yudingtables = table.yudingtables;
                desk.yudingtime = table.yudingtime;
                #endregion
                // Set false before the switch so only the three cases that test message can raise
                // it; Free, Unmade and unmatched statuses always end with bMessage false.
                desk.bMessage = false;
                // Example: TStatus equal to (int)EumState.Occupy with message 1 gives eumState
                // Occupy and bMessage true; the same status with message 0 gives Occupy and false.
                switch (desk.TStatus)
                {
                    case (int)EumState.Free:
                        desk.eumState = EumState.Free;//空闲
                        break;

                    case (int)EumState.Occupy:
                        desk.eumState = EumState.Occupy;//占用
                        if (table.message == 1)
                        {
                            desk.bMessage = true;
                        }

                        break;

                    case (int)EumState.Recoverlist:
                        desk.eumState = EumState.Recoverlist;//预结

                        // Only this status sets bYujie; every other case leaves it as DeskClass
                        // initialised it.
                        desk.bYujie = true;
                        if (table.message == 1)
                        {
                            desk.bMessage = true;
                        }

                        break;

                    case (int)EumState.Booking:

                        desk.eumState = EumState.Booking;//预定
                        if (table.message == 1)
                        {
                            desk.bMessage = true;
                        }

                        break;

                    case (int)EumState.Unmade:
                        desk.eumState = EumState.Unmade;//未使用
                        break;
                    // A status number matching no case does not touch eumState, so the desk keeps
                    // DeskClass's default state while TStatus still holds the raw number.
                    default:

                        break;

                }
                // Example: status Booking, message 1 and billmessage "VIP" give strMessage "VIP";
                // status Free with the same inputs gives "".
                if (desk.bMessage)//台位有信息
                {
                    desk.strMessage = table.billmessage;
                }
                else
                {
                    desk.strMessage = "";
                }
                return desk;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
