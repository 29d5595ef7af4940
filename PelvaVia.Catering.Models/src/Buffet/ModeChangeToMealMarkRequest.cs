using PelvaVia.Catering.Models.Requests;

namespace PelvaVia.Catering.Models.Buffet
{
    /// <summary>
    /// 修改就餐信息请求参数
    /// </summary>
    public class ModeChangeToMealMarkRequest
    {
        /// <summary>
        /// 桌台桌台编号(扫厅面二维码或者桌台二维码的时候传入)
        /// </summary>
        public string tableno { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        public string epno { get; set; }
        /// <summary>
        /// 就餐信息
        /// </summary>
        public mealmarkdishesCls mealmarkdishes { get; set; }
    }
}
