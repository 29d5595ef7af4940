/*
 * General report query. It has id lists for employees, shifts, ratings, bills, categories,
 * practices and output categories, dish filters, a time range as strings, and int flags for
 * practice, recommend, package, topping and business type.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class reportsRequests
    {
        /// <summary>
        /// The eight List filters start null, so a caller that sets only starttime and endtime
        /// sends null for each of them.
        /// </summary>
        public List<int> epIds { get; set; }
        public List<int> openShifts { get; set; }
        public string epno { get; set; }
        public int committype { get; set; }
        public int type { get; set; }
        public List<int> rcids { get; set; }
        public int querymode { get; set; }
        public string dishesno { get; set; }
        public int dishesid { get; set; }
        public string mnemonic { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
        public List<int> shifts { get; set; }
        public int shift { get; set; }
        public List<int> blids { get; set; }
        public int billtype { get; set; }
        public List<int> cdids { get; set; }
        public int ispractice { get; set; }
        public string epnoKey { get; set; }
        public int isrecommend { get; set; }
        public int ispackageflag { get; set; }
        public int businesstype { get; set; }
        public List<int> practiceids { get; set; }
        public List<int> storecategoryids { get; set; }
        /// <summary>
        /// istopping is an int like the other flags, so 0 is sent when it is not set.
        /// </summary>
        public int istopping { get; set; }
        public string backremark { get; set; }
        //2016-12-14 菜品名称查询
        public string dishesname { get; set; }
    }
}
