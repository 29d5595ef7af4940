using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// View state for one table tile. Flags mix bools and int codes, so check which kind a field is
    /// before comparing.
    /// </summary>
    public class DeskClass
    {
        public int yidingconfirm { get; set; }   //是否预订确认，1标识预订确认，0标识其他

        public int tableid { get; set; }

        public int blid { get; set; }
        public EumState eumState { get; set; }//桌台状态

        /// <summary>
        /// Business state code 0 to 5, kept separate from eumState.
        /// </summary>
        public int TStatus { get; set; }//业务状态 0未开台 1 正常开台 2 预结账 3 隐藏菜品 4预订 5预约
        public bool bMessage { get; set; } //桌台有消息


        public string strMessage { get; set; } //桌台消息


        public bool bYujie { get; set; } //桌台是否已经预结


        public bool bLiantai { get; set; } //是否并台状态


        public double dTea { get; set; }//茶位费金额


        public double dQuotaService { get; set; }//定额服务费金额


        public double dMinimum { get; set; }//最低消费金额


        public string strTableName { get; set; }//桌台分组名称


        public string strTableNo { get; set; }//桌台名称


        public int iPerNo { get; set; }//就餐人数


        public int contain { get; set; }//容纳人数


        public float fFlootNum { get; set; }//楼层数


        public string opentime { get; set; }//开台时间


        public double fBefAccount { get; set; }//已消费金额


        public string resv_order { get; set; }//预约流水号

        public string yudingtime { get; set; }  //预订时间


        public string yudingphone { get; set; }  //预订电话

        public string yudingname { get; set; }  //预订人姓名


        public int yudingtables { get; set; }  //预订桌台数


        public int yudingmembers { get; set; }  //预订人数

        public bool bClock { get; set; }//是否已经催单

        public string servicename { get; set; }  //服务员服务台名

        public string teaname { get; set; }//茶位座位号

        public int value1 { get; set; }  //桌台维度： 自主轮单正式员工

        public int value2 { get; set; }//桌台维度：自主轮单临时员工

        public int value3 { get; set; }//桌台维度：播报规则 随机 默认 网点维度

        public int shareflag { get; set; }   //分菜标志: 1：标识分菜 0：未分菜 -1：不能分菜

        public int openMinute { get; set; } //开台分钟数

        public int islock { get; set; } //锁台标记  1：已锁台  0：未锁台

        public int isweix { get; set; } //微信点单标记  1：已微信点单  0：未微信点单

        public int nobillcount { get; set; } //未出单量

        public int billcount { get; set; } //已出单量


        public int groupno { get; set; }//桌台分组

        /// <summary>
        /// Null until set, even when bLiantai is true.
        /// </summary>
        public List<JoinTablesInfo> jointables { get; set; }

        public int canpanFlag { get; set; }//是否残盘 1已残盘 0未残盘

        public string CanPanIp { get; set; }//FExpect_obj_ip 灶台Id

        /// <summary>
        /// Null until set; readers must check before indexing.
        /// </summary>
        public string[] data { get; set; }

        public double totalconsume { get; set; }

        public double owedamount { get; set; } //总欠款

        public double handlechangeamount { get; set; } //实收
    }
}
