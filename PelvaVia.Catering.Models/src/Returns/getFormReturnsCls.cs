using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 进入菜单窗体存储数据
    /// </summary>
    public static class getFormReturnsCls
    {
        /// <summary>
        /// Dishes kept per string key while the menu window is open. It is shared by the whole
        /// process and is never cleared here.
        /// </summary>
        public static Dictionary<string, List<MenuClass>> saveDish =
            new Dictionary<string, List<MenuClass>>();

        /// <summary>
        /// 克隆开台对像
        /// </summary>
        public static getMenuByTableModel getMenuByTableClone = new getMenuByTableModel();

        /// <summary>
        /// 右侧点击菜品名称行号
        /// </summary>
        public static int raddnTabIndex { get; set; }

        /// <summary>
        /// 餐厅价
        /// </summary>
        public static double raddnprice { get; set; }

        /// <summary>
        /// 下单价
        /// </summary>
        public static double raddnpricea { get; set; }
        /// <summary>
        /// 会员价
        /// </summary>
        public static double raddnmemberprice { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public static string raddnname { get; set; }
        /// <summary>
        /// 是否特价
        /// </summary>
        public static int raddnSpecialOffer { get; set; }

        /// <summary>
        /// 实际下单价
        /// </summary>
        public static double raddnOrderPrice { set; get; }

        /// <summary>
        /// 实际外卖价
        /// </summary>
        public static double raddnDeliveryPrice { get; set; }

        /// <summary>
        /// 实际打包价
        /// </summary>
        public static double raddnChefPrice { get; set; }

        /// <summary>
        /// 限量
        /// </summary>
        public static double raddnlimitnum { set; get; }

        /// <summary>
        /// 置换成本
        /// </summary>
        public static double raddnradecost { set; get; }

        /// <summary>
        /// 打包费
        /// </summary>
        public static double raddnpacking { get; set; }

        /// <summary>
        /// 点击做法行号（-1 未选）
        /// </summary>
        public static int raddpTabIndex { get; set; }

        /// <summary>
        /// 做法加价类型
        /// </summary>
        public static int raddptype { get; set; }

        /// <summary>
        /// 做法价格
        /// </summary>
        public static double raddpprice { get; set; }

        /// <summary>
        /// 做法名称
        /// </summary>
        public static string raddpname { get; set; }

        /// <summary>
        /// 开台参数设置菜单通知模式
        /// </summary>
        public static int gathermode { get; set; }

        /// <summary>
        /// Replaces the cloned open-table object with a new one that has empty lists. Callers can
        /// then add items without null checks. The old instance is dropped, not emptied, so anyone
        /// still holding it keeps its data.
        /// </summary>
        public static void cleargetMenuByTableClone()
        {
            // Any exception is swallowed, and the clone stays as it was before the failing step.
            try
            {
                getMenuByTableClone = new getMenuByTableModel();
                getMenuByTableClone.list = new List<getMenuByTableMenuListItem>();
                getMenuByTableClone.setPayMentListItem = new List<setPayMentItem>();
            }
            catch (Exception)
            {
            }
        }
    }
}
