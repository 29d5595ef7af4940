/*
 * API return model listing table calls, each with a call ID and a table number, both kept as
 * strings rather than numbers.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Returns
{
    public class getTableCallClassList : ApiModel
    {
        public List<getTableCallClass> list { get; set; }
    }

    public class getTableCallClass
    {
        /// <summary>
        /// 呼叫ID
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 餐台号
        /// </summary>
        public string tableno { get; set; }

    }
}
