using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// 会员标签返回类
    /// </summary>
    public class MembershipTagReturnModel:ApiModel
    {
        /// <summary>
        /// Wraps the result object, not a list, despite the name.
        /// </summary>
        public MembershipTagReturnResult list { get; set; }
    }

    /// <summary>
    /// 会员标签返回类
    /// </summary>
    public class MembershipTagReturnResult
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public string errcode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errmsg { get; set; }
        /// <summary>
        /// 返回结果
        /// </summary>
        public MembershipTagReturnData res { get; set; }
    }

    /// <summary>
    /// Holder for the tag rows, nested under res.
    /// </summary>
    public class MembershipTagReturnData
    {
        public List<MembershipTagReturn> data { get; set; }
    }
    /// <summary>
    /// Member count for one tag.
    /// </summary>
    public class MembershipTagReturn
    {
        /// <summary>
        /// 标签名
        /// </summary>
        public string tag_name { get; set; }
        /// <summary>
        /// 标签类型
        /// </summary>
        public int tag_category { get; set; }
        /// <summary>
        ///  会员数量
        /// </summary>
        public int count { get; set; }

    }
}
