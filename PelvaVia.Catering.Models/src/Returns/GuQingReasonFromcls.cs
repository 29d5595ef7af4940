using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
   /// <summary>
   /// Sold-out settings dialog state. The two numeric codes below run on different scales, so map
   /// between them with care.
   /// </summary>
   public static class GuQingReasonFromcls
    {
        /// <summary>
        /// 设置沽清状态时调用类型 1.沽清  2.限量  3.重置限量 时调用
       /// </summary>

        public static int GuQingTypeFlag { get; set; }
        /// <summary>
        /// Reason text typed when setting sold-out or limited state.
        /// </summary>
        public static string GuQingReason { get; set; }
        /// <summary>
        /// 0.沽清，1.限量，2.重置限量
        /// </summary>
        public static int GuQingType { get; set; }
        ///<summary>
        /// 显示限量数量
        ///</summary>
        public static string GuQingXianLiangCount { get; set; }
        /// <summary>
        /// 菜品单位
        /// </summary>
        public static List<int> GuQingUnitid { get; set; }
        /// <summary>
        /// 菜品Id
        /// </summary>
        public static int GuQingDishesid { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public static string GuQingDishesno { get; set; }
        /// <summary>
        /// 沽清Flag 1.沽清 2.限量 3.重置限量
        /// </summary>
        public static int GuQingStateFlag { get; set; }
    }
}
