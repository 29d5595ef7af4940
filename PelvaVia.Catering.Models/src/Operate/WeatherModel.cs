namespace PelvaVia.Catering.Models.Operate
{
    /// <summary>
    /// 天气信息
    /// </summary>
    public class WeatherModel
    {
        /// <summary>
        /// 天气节气编号
        /// </summary>
        public string specialeventsNo { get; set; }

        /// <summary>
        /// 天气节气名称
        /// </summary>
        public string specialeventsName { get; set; }
    }
}
