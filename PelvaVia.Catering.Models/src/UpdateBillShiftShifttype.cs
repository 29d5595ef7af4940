using System;

namespace PelvaVia.Catering.Models
{
    ///<summary>
    /// 可换班的营业班数据模型
    ///</summary>
    [Serializable]
    public class UpdateBillShiftShifttype
    {
        /// <summary>
        ///主键stid 
        ///</summary>
        public int stid { get; set; }
        /// <summary>
        /// 营业班流水号
        /// </summary>
        public string billshiftid { get; set; }

        /// <summary>
        /// 餐创建工号
        /// </summary>
        public string epno { get; set; }
    }
}
