/*
 * Shift handover summary returned by the server. Counts such as open tables, members, bills,
 * payment lines, large cash takes, recharges and cancelled recharges are integers, while totals
 * and averages are strings. Non-cash payments and excluded items come as two lists of name and
 * amount pairs, also text.
 */
using System.Collections.Generic;
/// <summary>
/// 获取交班信息
/// </summary>
namespace PelvaVia.Catering.Models.Returns
{
    public class getShiftPaymentInfoReturns
    {
        public int opentables { get; set; }
        public int members { get; set; }
        public int billcounts { get; set; }
        /// <summary>
        /// Amount fields in this class are strings, so any arithmetic or comparison on them needs
        /// parsing first.
        /// </summary>
        public string consumes { get; set; }

        public int payliness { get;set;}
        public string totalconsumes { get; set; }

        public string takelarges { get; set; }//取大钱

        
        public string pettycashs { get; set; }
        public int takelargecounts { get; set; }

        public string recharge { get; set; }

        public int rechargecount { get; set; }

        public string cancelrecharge { get; set; }

        public int cancelrechargecount { get; set; }

        public string memberavg { get; set; }
        public string tableavg { get; set; }
        public string memberpayavg { get; set; }
        public string tablepayavg { get; set; }

        public string totalgathering { get; set; }

        public string excellent { get; set; }
        public string totalamount { get; set; }
        /// <summary>
        /// Non-cash payment totals, one payDetail per payment name.
        /// </summary>
        public List<payDetail> payList { get; set; }
        /// <summary>
        /// Per-name totals for excluded items, one excDetail each.
        /// </summary>
        public List<excDetail> excList { get; set; }
    }
    public class payDetail
    {
        /// <summary>
        /// 非现金类型
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 非现金统计金额
        /// </summary>
        public string amount { get; set; }
    }

    public class excDetail
    {
        /// <summary>
        /// 除菜金类型名称
        /// </summary>
        public string pmname { get; set; }
        /// <summary>
        /// 除菜金统计金额
        /// </summary>
        public string amount { get; set; }
    }          
}
