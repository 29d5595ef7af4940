/*
 * Wraps a list of department records in an ApiModel response. Each record pairs a numeric
 * department id and organization id with a department number and name, both held as text.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class DepartmentReturnsModel : ApiModel
    {
        /// <summary>
        /// Null unless the caller or a deserializer sets it.
        /// </summary>
        public List<DepartmentReturns> list { get; set; }
    }
    public class DepartmentReturns
    {
        /// <summary>
        /// 出品部门ID
        /// </summary>
        public int cdid { get; set; }
        /// <summary>
        /// 点菜机构
        /// </summary>
        public int ognid { get; set; }
        /// <summary>
        /// 部门编号
        /// </summary>
        public string cdno { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string cdname { get; set; }

    }
}
