using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 置沽接口
    /// </summary>
    public class setSellOf : BaseApi
    {
        /// <summary>
        /// 置沽接口
        /// </summary>
        /// <param name="bizContent"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool post(SaleOffRequests bizContent, out string msg, out string code)
        {
            // Posts a sold-out change for a dish; the server reply comes back through msg and
            // code.
            return PostApi(bizContent, out msg, out code);
        }
        
        /// <summary>
        /// 置沽接口
        /// </summary>
        public class SaleOffRequests
        {
            /// <summary>
            /// 菜品Id
            /// </summary>
            public int dishesid { get; set; }
            /// <summary>
            /// 菜品编号
            /// </summary>
            public string dishesno { get; set; }
            /// <summary>
            /// 沽清标识1做了 0未做
            /// </summary>
            public int guqingflag { get; set; }
            /// <summary>
            /// 置沽类型  1收银机沽清 2员工卡沽清3界面编辑
            /// </summary>
            public string value { get; set; }
            /// <summary>
            /// 沽清数量
            /// </summary>
            public string value2 { get; set; }
            /// <summary>
            /// 操作人
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 置沽原因
            /// </summary>
            public string guqingMsg { get; set; }
            /// <summary>
            /// 分店菜品集合
            /// </summary>
            public List<int> dnids { get; set; }
            /// <summary>
            /// 是员工卡沽清定额沽清类型   0：数值置沽    1：做法置沽，默认0
            /// </summary>
            public int guqingtype { get; set; }

        }
    }
}
