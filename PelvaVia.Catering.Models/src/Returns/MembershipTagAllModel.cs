using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    /// <summary>
    /// All member tags in the shared response wrapper.
    /// </summary>
    public class MembershipTagAllModel:ApiModel
    {
        public List<MembershipTagAll> list { get; set; }
    }

    /// <summary>
    /// One member tag with the category it belongs to.
    /// </summary>
    public class MembershipTagAll
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 名字
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 分类名
        /// </summary>
        public string classify { get; set; }
      
        /// <summary>
        /// 分类ID
        /// </summary>
        public string classify_id { get; set; }
    }

    /// <summary>
    /// Tag category, built up from the classify fields of the tags.
    /// </summary>
    public class MembershipTagclassify
    {
        /// <summary>
        /// 分类名
        /// </summary>
        public string classify { get; set; }

        /// <summary>
        /// 分类ID
        /// </summary>
        public string classifyId { get; set; }
    }
}
