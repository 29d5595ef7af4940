namespace PelvaVia.Catering.Models.Common
{
    /// <summary>
    /// Envelope for gateway calls: shop_id plus a nested list holding its own errcode, errmsg and
    /// result, so both the outer and inner status need checking.
    /// </summary>
    public class GatewayModel<T> : ApiModel
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string shop_id { get; set; }

        /// <summary>
        /// 结果数据
        /// </summary>
        public Gateway_List<T> list { get; set; }
    }

    /// <summary>
    /// 结果Model
    /// </summary>
    public class Gateway_List<T>
    {
        /// <summary>
        /// 返回码 0
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 返回码信息描述 "查询成功"
        /// </summary>
        public string errmsg { get; set; }

        /// <summary>
        /// 返回结果 { "result": ... }
        /// </summary>
        public T res { get; set; }
    }

    /// <summary>
    /// 返回结果中的具体字段
    /// </summary>
    public class Gateway_Result
    {
        /// <summary>
        /// t：手机号第一次扫码；f：手机号已经扫过码了
        /// </summary>
        public string result { get; set; }
    }
}
