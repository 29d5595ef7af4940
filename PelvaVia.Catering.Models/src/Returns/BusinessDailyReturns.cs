using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Daily report in a flat format. Each row's itemtype picks the kind of line it is.
    /// </summary>
    public class ABBusinessDailyReturnsModel : ApiModel
    {
        public List<ABBusinessDailyReturns> list { get; set; }
    }
    public class ABBusinessDailyReturns
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string itemname { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public string occurcount { get; set; }
        /// <summary>
        /// 菜品金额
        /// </summary>
        public string saleamount { get; set; }
        /// <summary>
        /// 菜品总计
        /// </summary>
        public string saletotalamount { get; set; }
        /// <summary>
        ///菜品占比
        /// </summary>
        public string salepercent { get; set; }
        /// <summary>
        /// 类型：1必填 2可选 3赠送 4特价 5打折 6半价 7减免 8优惠券 9抹零 10会员消费 11会员冲正 13平账 14自定义优惠 15套餐优惠 16低消差价优惠 17赠出金额 18进账平账 19出账平账 20系统冲正
        /// </summary>
        public string itemtype { get; set; }

        /// <summary>
        /// Table and member statistics attached to this row. Usually null unless the row carries
        /// them.
        /// </summary>
        public BusinessIncomeBean2 businessIncomeBean2 { get; set; }
    }

    /// <summary>
    /// Daily report grouped into six lists. ossFileName names the exported file.
    /// </summary>
    public class BusinessDailyReturnsModel : ApiModel
    {
        public List<BusinessDailyReturns> list { get; set; }
        public string ossFileName { get; set; }
    }

    /// <summary>
    /// Six sections of the daily report. Only list4 uses the table and member statistics shape.
    /// </summary>
    public class BusinessDailyReturns
    {
        public List<BusinessIncomeBean1> list1 { get; set; }
        public List<BusinessIncomeBean1> list2 { get; set; }
        public List<BusinessIncomeBean1> list3 { get; set; }
        public List<BusinessIncomeBean2> list4 { get; set; }
        public List<BusinessIncomeBean1> list5 { get; set; }
        public List<BusinessIncomeBean1> list6 { get; set; }
    }

    /// <summary>
    /// One income line. amount and pricediff are preformatted strings, while percent is a number.
    /// </summary>
    public class BusinessIncomeBean1
    {

        /// <summary>
        /// 项目
        /// </summary>
        public string project { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public int frequency { get; set; }
        /// <summary>
        /// 菜品金额
        /// </summary>
        public string amount { get; set; }
        /// <summary>
        /// 菜品占比
        /// </summary>
        public double percent { get; set; }
        /// <summary>
        /// 差价
        /// </summary>
        public string pricediff { get; set; }

    }

    /// <summary>
    /// Table, member and bill-count statistics for the day. Averages and real settled amounts are
    /// strings.
    /// </summary>
    public class BusinessIncomeBean2
    {

        /// <summary>
        /// 桌台数量
        /// </summary>
        public int tablesCount { get; set; }
        /// <summary>
        /// 桌台占比
        /// </summary>
        public double tablesPercent { get; set; }
        /// <summary>
        /// 桌台平均
        /// </summary>
        public string tablesAverage { get; set; }
        /// <summary>
        /// 桌台实结
        /// </summary>
        public string tablesReal { get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public int membersCount { get; set; }
        /// <summary>
        /// 会员占比
        /// </summary>
        public double membersPercent { get; set; }
        /// <summary>
        /// 会员平均
        /// </summary>
        public string membersAverage { get; set; }
        /// <summary>
        /// 会员实结
        /// </summary>
        public string membersReal { get; set; }
        /// <summary>
        /// 上座率
        /// </summary>
        public int payliness { get; set; }
        /// <summary>
        /// 退菜金额
        /// </summary>
        public string backDishesAmount { get; set; }
        /// <summary>
        /// 单数
        /// </summary>
        public int billsCount { get; set; }

    }
}
