namespace PelvaVia.Catering.Models.Fingerprint
{
    /// <summary>
    /// 指纹机配置返回值Model
    /// </summary>
    public class FingerprintConfigResponseModel
    {
        /// <summary>
        /// 指纹机品牌
        /// </summary>
        public string fingerprintBrand { get; set; }
        /// <summary>
        /// 指纹机机型
        /// </summary>
        public string fingerprintModel { get; set; }
        /// <summary>
        /// 指纹机IP
        /// </summary>
        public string fingerprintIp { get; set; }
    }
}
