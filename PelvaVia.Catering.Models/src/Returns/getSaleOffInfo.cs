using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 估清信息
    /// </summary>
    public class getSaleOffInfo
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
        /// 菜品剩余估清数量
        /// </summary>
        public int? salenum { get; set; }

        /// <summary>
        /// 菜品时段估清
        /// </summary>
        public int periodsaleoff { get; set; }
        /// <summary>
        /// 菜品日期估清
        /// </summary>
        public int daysaleoff { get; set; }

        /// <summary>
        /// 菜品长期估清
        /// </summary>
        public int longsaleoff { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string mnemonic { get; set; }

        /// <summary>
        /// 编辑数量判断变量
        /// </summary>
        public bool aaa { get; set; }

        /// <summary>
        /// 判定菜品今日估清变量
        /// </summary>
        public bool bbb { get; set; }

        /// <summary>
        /// 判定菜品长期估清变量
        /// </summary>
        public bool ccc { get; set; }

        /// <summary>
        /// 厨打方案后台档口Id
        /// </summary>
        public int rcid { get; set; }

        /// <summary>
        /// 计量单位ID
        /// </summary>
        public int dnid { get; set; }

        /// <summary>
        /// 计量单位名称
        /// </summary>
        public string dnname { get; set; }

    }

    /// <summary>
    /// 估清信息
    /// </summary>
    public class getLists
    {
        /// <summary>
        /// Three sold-out lists returned together, each with the same row shape.
        /// </summary>
        public List<getSaleOffInfo> list1 { get; set; }

        public List<getSaleOffInfo> list2 { get; set; }

        public List<getSaleOffInfo> list3 { get; set; }

    }
}
