using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.TakeOutFood
{
    #region API请求模型

    /// <summary>
    /// Request to accept a takeaway order.
    /// </summary>
    public class ReceiveEcoOrderRequestModel
    {
        /// <summary>
        /// 外卖单号
        /// </summary>
        public string outorderid { get; set; }

        /// <summary>
        /// 估清规则<para>true为严格估清，false为松散估清</para>
        /// </summary>
        public string guqingflag { get; set; }

        /// <summary>
        /// 是否强制接收<para>0普通1强制</para>
        /// </summary>
        public int isforce { get; set; }

        /// <summary>
        /// 是否推送消息给配送<para>0否1是</para>
        /// </summary>
        public int pushdelivery { get; set; }

        /// <summary>
        /// 预计取餐时间(分钟)
        /// </summary>
        public int picktime { get; set; }
    }

    #endregion

    #region API返回模型

    /// <summary>
    /// Both flags come back from stock checks on dishes and on toppings.
    /// </summary>
    public class ReceiveEcoOrderModel : ApiModel
    {
        /// <summary>
        /// 菜式库存不存在和沽清
        /// </summary>
        public bool dishesExists { get; set; }

        /// <summary>
        /// 配料库存不存在和沽清
        /// </summary>
        public bool topExists { get; set; }
    }

    #endregion
}
