namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Promotion settings as received. The int flags hold numeric codes, not bools.
    /// </summary>
    public class ActivityInfo
    {


        /// <summary>
        /// 促销ID
        /// </summary>
        public int activityId { get; set; }

        /// <summary>
        /// 促销名称
        /// </summary>
        public string activityName { get; set; }

        /// <summary>
        /// 促销档次
        /// </summary>
        public int activityGrade { get; set; }

        /// <summary>
        /// 促销类型
        /// </summary>
        public int activityType { get; set; }

        /// <summary>
        /// 是否可以打折
        /// </summary>
        public int dnFlag { get; set; }

        /// <summary>
        /// 优惠品种集合
        /// </summary>
        public string mutualpmid { get; set; }

        /// <summary>
        /// 会员卡是否参与打折
        /// </summary>
        public int usememberflag { get; set; }

        /// <summary>
        /// 是否参与服务费打折
        /// </summary>
        public int usediscounttypeflag { get; set; }

        /// <summary>
        /// 非优惠品种是否参与打折
        /// </summary>
        public int usebenefitflag { get; set; }

        /// <summary>
        /// 满赠满额
        /// </summary>
        public double fullamount { get; set; }
        /// <summary>
        /// Shallow copy. Every field is an int, double or string, so the copy can be changed
        /// without touching the original.
        /// </summary>
        public object Clone()
        {
            return (ActivityInfo)this.MemberwiseClone();
        }
        /// <summary>
        /// 固定价格
        /// </summary>
        public double price { get; set; }
    }
}
