using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.TakeOutFood
{
    /// <summary>
    /// 订餐下单接口  返回类
    /// </summary>
    public class OrderServiceClassModel : ApiModel
    {
        /// <summary>
        /// May be null when the call fails.
        /// </summary>
        public OrderServiceClass eco { get; set; }
    }
    /// <summary>
    /// 订餐下单接口  实体类
    /// </summary>
    public class OrderServiceClass
    {
        /// <summary>
        /// 成功之后，返回True，失败返回False
        /// </summary>
        public string success { get; set; }

        /// <summary>
        ///返回错误信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        ///订单当前状态
        /// </summary>
        public string orderstatus { get; set; }
    }

   
}
