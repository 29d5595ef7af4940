using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Config
{
    /// <summary>
    /// Per-interface call settings; the name identifies the interface and timeout bounds the call.
    /// </summary>
    public class ApiConfigViewModel
    {
        public string name { get; set; }
        public int timeout { get; set; }
        public int isintranet { get; set; }
        public int isquery { get; set; }
    }
    public class FunctionControlConfigViewModel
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
        public List<FunctionControlConfigDataViewModel> data { get; set; }
        /// <summary>
        /// Copies the layout with its own button list so changes to buttons on the copy do not
        /// reach the source. Throws NullReferenceException if data is null; an empty list gives an
        /// empty copy.
        /// </summary>
        public FunctionControlConfigViewModel Clone()
        {
            FunctionControlConfigViewModel model;
            model = MemberwiseClone() as FunctionControlConfigViewModel;
            model.data = new List<FunctionControlConfigDataViewModel>();
            foreach (FunctionControlConfigDataViewModel item in this.data)
            {
                // Buttons hold only value types and strings, so their memberwise copies share
                // nothing mutable with the source.
                model.data.Add(item.Clone() as FunctionControlConfigDataViewModel);
            }
            return model;
        }
    }
    public class FunctionControlConfigDataViewModel
    {
        /// <summary>
        /// 一个站位占几行
        /// </summary>
        public int row { get; set; }
        /// <summary>
        /// 一个站位占几列
        /// </summary>
        public int col { get; set; }
        /// <summary>
        /// 插件名称
        /// </summary>
        public string pluginName { get; set; }
        /// <summary>
        /// 指令
        /// </summary>
        public string command { get; set; }
        /// <summary>
        /// 传递的参数
        /// </summary>
        public string data { get; set; }
        /// <summary>
        /// 这个按钮占几行
        /// </summary>
        public int rowSpan { get; set; }
        /// <summary>
        /// 这个按钮占几列
        /// </summary>
        public int colSpan { get; set; }
        /// <summary>
        /// 背景颜色 // 积分赠送按钮背景颜色
        /// </summary>
        public string background { get; set; }

        /// <summary>
        /// 字体大小（默认20） // 积分赠送按钮字体大小
        /// </summary>
        public int fontSize { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string viewName { get; set; }

        /// <summary>
        /// 中文
        /// </summary>
        public string viewName_zh { get; set; }

        /// <summary>
        /// 繁体
        /// </summary>
        public string viewName_cht { get; set; }

        /// <summary>
        /// 英文
        /// </summary>
        public string viewName_en { get; set; }

        /// <summary>
        /// 其他
        /// </summary>
        public string viewName_other { get; set; }

        /// <summary>
        /// Memberwise copy keeps the runtime type, which lets subclasses such as the quick-key
        /// button be copied through this method.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

    }
}
