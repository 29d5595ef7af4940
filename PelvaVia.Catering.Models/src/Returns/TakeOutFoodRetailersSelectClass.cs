namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// Takeout provider entry with its on/off state.
    /// </summary>
    public class TakeOutFoodRetailersSelectClass
    {
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string RetailersTypeName{ get; set; } 
        /// <summary>
        /// 供应商类型
        /// </summary>
        public int RetailersIndex{ get; set; }
        /// <summary>
        /// 供应商开启状态
        /// </summary>
        public bool RetailersInEffect { get; set; } 
        /// <summary>
        /// 订单接口供应商来源组名
        /// </summary>
        public string OrderGroupName { get; set; }

    }
}
