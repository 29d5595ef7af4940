/*
 * Data-only types for a daily operating report response, with no methods and no shared state. The
 * root holds four sections and two tax blocks. dishesinfo and payinfo share one section type: four
 * numbered project/frequency/amount/percent slots plus a Detail_Collection list. discountinfo uses
 * a second type with six slots. Efficiency holds a list of total rows. Nothing is set by default,
 * so every reference member, lists included, is null and every number is 0 until the code that
 * fills the model sets it.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// OMP.运营日报 返回参数模型
    /// </summary>
    public class Omp_Yyrb_Report_ResponseModel
    {
        /// <summary>
        /// 明细gaiyao
        /// </summary>
        public Omp_Yyrb_Report_ResponseItemModel dishesinfo { get; set; }

        /// <summary>
        /// 优惠减免
        /// </summary>
        public Omp_Yyrb_Report_ResponseItemModel2 discountinfo { get; set; }

        /// <summary>
        /// 其中账单实收的来源渠道实收统计
        /// </summary>
        public Omp_Yyrb_Report_ResponseItemModel payinfo { get; set; }

        /// <summary>
        /// 运营效率
        /// </summary>
        public Omp_Yyrb_Report_Efficiency efficiency { get; set; }
        /// <summary>
        /// The Tax block is a flat set of label, Value and Percent groups rather than a list.
        /// Adding a category therefore means adding properties, not rows.
        /// </summary>
        public Omp_Yyrb_Report_Tax Tax { get; set; }

        /// <summary>
        /// TaxMonth repeats most of Tax's groups but has no shuilv group and adds a shishou group,
        /// so the two blocks are not interchangeable.
        /// </summary>
        public Omp_Yyrb_Report_TaxMonth TaxMonth { get; set; }
    }
    /// <summary>
    /// Each category here is a triple: a label string, a Value string and a Percent double. The
    /// type does not link a Value to its Percent, so a caller that needs to add Values must parse
    /// the strings itself.
    /// </summary>
    public class Omp_Yyrb_Report_Tax
    {
        /// <summary>
        /// 堂食
        /// </summary>
        public string tangshi { get; set; }
        /// <summary>
        /// Value is a string, so an unset Value is null, while an unset Percent reads 0, the same
        /// as a real zero.
        /// </summary>
        public string tangshiValue { get; set; }
        public double tangshiPercent { get; set; }
        /// <summary>
        /// 外卖
        /// </summary>
        public string waimai { get; set; }
        public string waimaiValue { get; set; }
        public double waimaiPercent { get; set; }
        /// <summary>
        /// 外带
        /// </summary>
        public string waidai { get; set; }
        public string waidaiValue { get; set; }
        public double waidaiPercent { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public string shuilv  { get; set; }
        /// <summary>
        /// shuilv is the only group with a label and a Percent but no Value string.
        /// </summary>
        public double shuilvPercent { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public string shuie { get; set; }
        public string shuieValue { get; set; }
        public double shuiePercent { get; set; }
        /// <summary>
        /// 税后
        /// </summary>
        public string shuihou { get; set; }
        public string shuihouValue { get; set; }
        public double shuihouPercent { get; set; }

        /// <summary>
        /// 堂食
        /// </summary>
        public string tangshis { get; set; }
        /// <summary>
        /// The groups with the trailing s repeat the three categories as a second, separate set of
        /// triples. Writing to one set leaves the other untouched.
        /// </summary>
        public string tangshisValue { get; set; }
        public double tangshisPercent { get; set; }
        /// <summary>
        /// 外卖
        /// </summary>
        public string waimais { get; set; }
        public string waimaisValue { get; set; }
        public double waimaisPercent { get; set; }
        /// <summary>
        /// 外带
        /// </summary>
        public string waidais { get; set; }
        public string waidaisValue { get; set; }
        public double waidaisPercent { get; set; }
    }


    /// <summary>
    /// TaxMonth keeps the same triple pattern of label string, Value string and Percent double.
    /// </summary>
    public class Omp_Yyrb_Report_TaxMonth
    {
        /// <summary>
        /// 堂食
        /// </summary>
        public string shishou { get; set; }
        /// <summary>
        /// The shishou triple exists only in TaxMonth and comes before the three category groups.
        /// </summary>
        public string shishouValue { get; set; }
        public double shishouPercent { get; set; }
        public string tangshi { get; set; }
        public string tangshiValue { get; set; }
        public double tangshiPercent { get; set; }
        /// <summary>
        /// 外卖
        /// </summary>
        public string waimai { get; set; }
        public string waimaiValue { get; set; }
        public double waimaiPercent { get; set; }
        /// <summary>
        /// 外带
        /// </summary>
        public string waidai { get; set; }
        public string waidaiValue { get; set; }
        public double waidaiPercent { get; set; }
        
        /// <summary>
        /// 税额
        /// </summary>
        public string shuie { get; set; }
        public string shuieValue { get; set; }
        public double shuiePercent { get; set; }
        /// <summary>
        /// 税后
        /// </summary>
        public string shuihou { get; set; }
        public string shuihouValue { get; set; }
        public double shuihouPercent { get; set; }

        /// <summary>
        /// 堂食
        /// </summary>
        public string tangshis { get; set; }
        public string tangshisValue { get; set; }
        public double tangshisPercent { get; set; }
        /// <summary>
        /// 外卖
        /// </summary>
        public string waimais { get; set; }
        public string waimaisValue { get; set; }
        public double waimaisPercent { get; set; }
        /// <summary>
        /// 外带
        /// </summary>
        public string waidais { get; set; }
        public string waidaisValue { get; set; }
        public double waidaisPercent { get; set; }
    }
    /// <summary>
    /// There are exactly four fixed slots, numbered 1 to 4. Any entry beyond them can only go into
    /// Detail_Collection or into new properties.
    /// </summary>
    public class Omp_Yyrb_Report_ResponseItemModel
    {
        public string project1 { get; set; }
        /// <summary>
        /// Within each slot, frequency is an int while amount and percent are doubles. A fractional
        /// count cannot be stored here, though it can be in the Efficiency rows.
        /// </summary>
        public int frequency1 { get; set; }
        public double amount1 { get; set; }
        public double percent1 { get; set; }

        public string project2 { get; set; }
        public int frequency2 { get; set; }
        public double amount2 { get; set; }
        public double percent2 { get; set; }

        public string project3 { get; set; }
        public int frequency3 { get; set; }
        public double amount3 { get; set; }
        public double percent3 { get; set; }

        public string project4 { get; set; }
        public int frequency4 { get; set; }
        public double amount4 { get; set; }
        public double percent4 { get; set; }


        /// <summary>
        /// 详细信息
        /// </summary>
        public List<Omp_Yyrb_Report_DetailCollection> Detail_Collection { get; set; }
    }

    /// <summary>
    /// The slot suffixes run 11, 12, 13, 14, 15 and then 17, with no 16. Code that builds property
    /// names from a counter must skip that number.
    /// </summary>
    public class Omp_Yyrb_Report_ResponseItemModel2
    {
        public string project11 { get; set; }
        public int frequency11 { get; set; }
        public double amount11 { get; set; }
        public double percent11 { get; set; }

        public string project12 { get; set; }
        public int frequency12 { get; set; }
        public double amount12 { get; set; }
        public double percent12 { get; set; }

        public string project13 { get; set; }
        public int frequency13 { get; set; }
        public double amount13 { get; set; }
        public double percent13 { get; set; }

        public string project14 { get; set; }
        public int frequency14 { get; set; }
        public double amount14 { get; set; }
        public double percent14 { get; set; }


        /// <summary>
        /// Slot 15 keeps the same four-member shape as the slots above it.
        /// </summary>
        public string project15 { get; set; }
        public int frequency15 { get; set; }
        public double amount15 { get; set; }
        public double percent15 { get; set; }

        /// <summary>
        /// Slot 17 is the last fixed slot. Detail_Collection follows it.
        /// </summary>
        public string project17 { get; set; }
        public int frequency17 { get; set; }
        public double amount17 { get; set; }
        public double percent17 { get; set; }


        /// <summary>
        /// 详细信息
        /// </summary>
        public List<Omp_Yyrb_Report_DetailCollection> Detail_Collection { get; set; }
    }

    /// <summary>
    /// 所有的详细信息
    /// </summary>
    public class Omp_Yyrb_Report_DetailCollection
    {
        /// <summary>
        /// A detail row has the same four fields as one numbered slot, minus the suffix. A list of
        /// these has no fixed size, unlike the numbered slots.
        /// </summary>
        public string project { get; set; }
        public double amount { get; set; }
        public double percent { get; set; }
        public int frequency { get; set; }
    }

    /// <summary>
    /// Efficiency has no fields of its own. All of its data sits in the list, which is null until
    /// assigned.
    /// </summary>
    public class Omp_Yyrb_Report_Efficiency
    {
        public List<Omp_Yyrb_Report_Total_Collection> Detail_Collection { get; set; }
    }

    /// <summary>
    /// Every member here is a double except paybackNum and ordernum. Counts such as opentables,
    /// members and attendance are therefore doubles and may hold fractional values.
    /// </summary>
    public class Omp_Yyrb_Report_Total_Collection
    {
        // 开台桌数（桌）
        public double opentables { get; set; }
        // 开台率
        public double openingrate { get; set; }
        // 台均消费（元）
        public double tableaverageconsume { get; set; }
        // 台均单价（元）
        public double tableaverageprice { get; set; }
        // 会员人数
        public double members { get; set; }
        // 出勤人数
        public double attendance { get; set; }
        // 会员人均消费
        public double memberaverageconsume { get; set; }
        // 会员人均单价
        public double memberaverageprice { get; set; }
        // 反结账笔数
        public int paybackNum { get; set; }
        // 反结账金额
        public double refundAmount { get; set; }
        // 订餐笔数
        public int ordernum { get; set; }
    }
}
