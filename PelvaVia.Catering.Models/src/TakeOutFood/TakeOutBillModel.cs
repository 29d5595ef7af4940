using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Models.TakeOutFood
{
    /// <summary>
    /// 外卖订单返回模型
    /// </summary>
    public class TakeOutBillModel : ApiModel<setwaimaiorderReturnsClass>
    {
        /// <summary>
        /// 是否需要接口自动接单
        /// </summary>
        public int isautoreceive { get; set; }

        /// <summary>
        /// 订单类型，1外卖订单、2预约订单
        /// </summary>
        public int isonline { get; set; }
    }
}
