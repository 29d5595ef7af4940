using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取员工列表V2接口
    /// </summary>
    public class getUserlist:BaseApi
    {
        /// <summary>
        /// Fetches the employee list with no request body.
        /// </summary>
        public List<UserListItem> get(out string msg,out string code)
        {
            return GetApi<UserListItem>(out msg, out code);
        }

        /// <summary>
        /// 用户列表相应数据
        /// </summary>
        public class UserListItem
        {
            /// <summary>
            /// 员工编号
            /// </summary>
            public int epid { get; set; }
            /// <summary>
            /// 员工代码
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 员工卡号
            /// </summary>
            public string epcardno { get; set; }
            /// <summary>
            /// 员工名称
            /// </summary>
            public string epname { get; set; }
            /// <summary>
            /// 员工助记符
            /// </summary>
            public string epenname { get; set; }
            /// <summary>
            /// 员工性别(1男 0女)
            /// </summary>
            public int epsex { get; set; }
            /// <summary>
            /// 员工电话
            /// </summary>
            public string eptel { get; set; }
            /// <summary>
            /// 员工邮箱
            /// </summary>
            public string epmail { get; set; }
            /// <summary>
            /// 员工QQ
            /// </summary>
            public string epqq { get; set; }
            /// <summary>
            /// 员工地址
            /// </summary>
            public string epadd { get; set; }
            /// <summary>
            /// 状态(0正常,1禁用,2删除)
            /// </summary>
            public int status { get; set; }
            /// <summary>
            /// 顺序
            /// </summary>
            public int order { get; set; }
        }
    }
}
