namespace Models
{
    /// <summary>
    /// API 返回值Model父类
    /// </summary>
    public class ApiModel
    {
        /// <summary>
        /// 返回值message
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 返回值Code
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 返回值版本号
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// 返回值鉴权字段
        /// </summary>
        public string sign { get; set; }
    }
}
