using System.Collections.Generic;
using PelvaVia.Catering.Models;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// 餐桌分组
    /// </summary>
    class TableGroup
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// 桌台列表
        /// </summary>
        public List<Tables> TablesList { get; set; }

        /// <summary>
        /// 编辑桌台列表
        /// <para>临时数据</para>
        /// <para>编辑桌台时使用</para>
        /// </summary>
        public List<Tables> EditTablesList { get; set; }

        /// <summary>
        /// 桌台类型
        /// <para>1、普通餐台</para>
        /// <para>2、快餐餐台</para>
        /// </summary>
        public int GroupType { get; set; }

        /// <summary>
        /// 桌台数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// 是否是手机端下单餐台
        /// </summary>
        public bool IsNew { get; set; }
    }
}
