using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Tablet orders waiting for the POS.
    /// </summary>
    public class GetweixorderqueryClassModel:ApiModel
    {
        public List<getweixorderqueryClass> list { get; set; }
    }
    /// <summary>
    /// One tablet order for a table with its lines, covers and note.
    /// </summary>
    public class getweixorderqueryClass
    {
        /// <summary>
        /// 平板端订单子项标识
        /// </summary>
        public int  id { get; set; }
        /// <summary>
        /// 平板端订单子项
        /// </summary>
        public List<orderinfo> order_info { get; set; }

        /// <summary>
        /// 餐台名称
        /// </summary>
        public string tableno { get; set; }

        /// <summary>
        /// Number of diners on the order.
        /// </summary>
        public int people { get; set; }

        /// <summary>
        /// Note for the whole order.
        /// </summary>
        public string ordermemo { get; set; }
    }
    /// <summary>
    /// Tablet order line; uuid picks out the line and weixOrderToPosList holds its sub-items.
    /// </summary>
    public class orderinfo
    {
        /// <summary>
        /// Line status code, given without a legend here.
        /// </summary>
        public int detailStatus { get; set; }
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称 
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 菜品价格
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 菜品id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 平板端菜品唯一标识
        /// </summary>
        public string uuid { get; set; }
        /// <summary>
        /// 平板端
        /// </summary>
        public List<orderinfoCls> weixOrderToPosList { get; set; }
        /// <summary>
        /// 是否可编辑，false为不可编辑，true为可编辑。
        /// </summary>
        public  bool editflag { get; set; }

        /// <summary>
        /// Note for this line.
        /// </summary>
        public string remark { get; set; }
    }
    public class orderinfoCls
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string dishesno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string dishesname { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 菜品价格
        /// </summary>
        public double price { get; set; }
        /// <summary>
        /// 菜品id
       /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 平板端菜品唯一标识
       /// </summary>
        public string uuid { get; set; }
    }
}
