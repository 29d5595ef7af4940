/*
 * Describes a paged grid layout of function buttons, where each
 * FunctionControlConfigQuickkeysClass entry adds shortcut-key fields to the base button layout,
 * and can copy the whole layout.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Config
{
    public class FunctionQuickkeysConfigViewModel
    {
        /// <summary>
        /// 当前第几页
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 一页多少行
        /// </summary>
        public int row { get; set; }
        /// <summary>
        /// 一行几列
        /// </summary>
        public int col { get; set; }

        /// <summary>
        /// 页面布局
        /// </summary>
        public List<FunctionControlConfigQuickkeysClass> data { get; set; }
        public FunctionQuickkeysConfigViewModel Clone()
        {
            FunctionQuickkeysConfigViewModel model;
            // MemberwiseClone copies page, row and col but would still share the data list, so a
            // fresh list replaces it next.
            model = MemberwiseClone() as FunctionQuickkeysConfigViewModel;
            model.data = new List<FunctionControlConfigQuickkeysClass>();
            // Each item's inherited Clone calls MemberwiseClone, which keeps the runtime type, so
            // the as cast succeeds and the copy's items are separate objects; a null data list
            // throws here.
            foreach (FunctionControlConfigQuickkeysClass item in this.data)
            {
                model.data.Add(item.Clone() as FunctionControlConfigQuickkeysClass);
            }
            return model;
        }
    }
    public class FunctionControlConfigQuickkeysClass : FunctionControlConfigDataViewModel
    {
        /// <summary>
        /// 配置站位编号
        /// </summary>
        public string pvno { get; set; }
        /// <summary>
        /// 配置站位名称
        /// </summary>
        public string pvname { get; set; }
        /// <summary>
        /// 配置规格
        /// </summary>
        public string pvexplain { get; set; }
        /// <summary>
        /// code码
        /// </summary>
        public string quickkey { get; set; }
        /// <summary>
        /// 修饰符
        /// </summary>
        public string keymodifiers { get; set; }
    }
}
