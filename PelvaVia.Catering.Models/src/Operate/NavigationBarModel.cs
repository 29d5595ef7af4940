using PelvaVia.Catering.Models.Common;
namespace PelvaVia.Catering.Models.Operate
{
    /// <summary>
    /// 导航栏请求
    /// </summary>
    public class NavigationBarRequest
    {
        /// <summary>
        /// 菜单列表
        /// </summary>
        public string firstBars { get; set; }

        /// <summary>
        /// 更多列表
        /// </summary>
        public string moreBars { get; set; }
    }

    /// <summary>
    /// 导航栏响应
    /// </summary>
    public class NavigationBarResponse : ApiModel
    {
        /// <summary>
        /// 菜单列表
        /// </summary>
        public string firstBars { get; set; }

        /// <summary>
        /// 更多列表
        /// </summary>
        public string moreBars { get; set; }
    }
}
