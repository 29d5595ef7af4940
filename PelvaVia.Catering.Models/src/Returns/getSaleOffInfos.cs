using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Row of the sold-out list for one dish or set meal; type tells which, and the guqing fields
    /// carry the sold-out state.
    /// </summary>
    public class getSaleOffInfos
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 销售数量
        /// </summary>
        public int salenum { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string mnemonic { get; set; }
        /// <summary>
        /// 估清状态（1：估清，未勾选该项，为0）
        /// </summary>
        public int guqingstaus { get; set; }
        /// <summary>
        /// 厨房打印机组ID
        /// </summary>
        public int rcid { get; set; }
        /// <summary>
        /// 菜品成本列表
        /// </summary>
        public List<menudishescost> menudishescosts { get; set; }
        /// <summary>
        /// 分单组ID
        /// </summary>
        public int dnid { get; set; }
        /// <summary>
        /// 分单组名称
        /// </summary>
        public string dnname { get; set; }
        /// <summary>
        /// 限制数量
        /// </summary>
        public int limitsalenum { get; set; }
        /// <summary>
        /// 缓起非缓起（true：缓起（默认）；false：非缓起）
        /// </summary>
        public bool dnX
        {
            // Auto-property with no initializer, so a freshly built instance holds false even
            // though the summary calls true the default; the default only holds when the payload
            // sets it.
            get;set;
        }
        /// <summary>
        /// 可沽清数量
        /// </summary>
        public int numsaleoff { get; set; }  
        /// <summary>
        ///  类型：菜品(0)；套餐(1)
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// Sold-out mode code; its values are not stated here.
        /// </summary>
        public int guqingtype { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
    }

    /// <summary>
    /// Row of the sold-out list for a cooking practice; guqingflag follows the same 0/1 rule as the
    /// dish rows.
    /// </summary>
    public class getSaleOffDpInfos
    {
        /// <summary>
        /// 操作做法ID
        /// </summary>
        public int practiceid { get; set; }
        /// <summary>
        /// 操作做法编码
        /// </summary>
        public string practiceno { get; set;  }
        /// <summary>
        /// 操作做法名称
        /// </summary>
        public string practicename { get; set; }
        /// <summary>
        /// 操作 估清状态0：非估清；1：估清
        /// </summary>
        public int guqingflag { get; set; }
        /// <summary>
        /// 操作做法编码
        /// </summary>
        public string mnemonic { get; set; }

        /// <summary>
        /// Kind code for the practice row, given without a legend here.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
    }

    /// <summary>
    /// Per-item cost line inside a dish or set meal, with the item's print group, unit price and
    /// margin.
    /// </summary>
    public class menudishescost
    {
        /// <summary>
        /// 套餐菜品ID
        /// </summary>
        public int dishesid { get; set; }
        /// <summary>
        /// 打印机组ID
        /// </summary>
        public int dnid { get; set; }
        /// <summary>
        /// 打印机组名称
        /// </summary>
        public string dnname { get; set; }
        /// <summary>
        /// 菜品单价
        /// </summary>
        public double dishesidprice { get; set; }
        /// <summary>
        /// 菜品毛利率
        /// </summary>
        public double ratedcost { get; set; }

        /// <summary>
        /// Sold-out status of this item, given without a legend here.
        /// </summary>
        public int guqingstaus { get; set; }

        /// <summary>
        /// 类型：菜品(0)；套餐(1)
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 估清数量
        /// </summary>
        public int salenum { get; set; }
    }

    /// <summary>
    /// Row of the sold-out list for a topping, keyed by tpid.
    /// </summary>
    public class getSaleOffTpInfos
    {
        /// <summary>
        /// 配料ID（子项）
        /// </summary>
        public int tpid { get; set; }
        /// <summary>
        /// 配料编码
        /// </summary>
        public string tpno { get; set; }
        /// <summary>
        /// 配料名称
        /// </summary>
        public string tpname { get; set; }
        /// <summary>
        /// 估清状态（0：非估清；1：估清）
        /// </summary>
        public int guqingflag { get; set; }

        /// <summary>
        /// Sold-out mode code; its values are not stated here.
        /// </summary>
        public int guqingtype { get; set; }
        /// <summary>
        /// 类型：菜品(0)；套餐(1)
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 估清数量
        /// </summary>
        public int salenum { get; set; }

        /// <summary>
        /// Spelling key used for lookup alongside tpno.
        /// </summary>
        public string firstspell { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
    }
}
