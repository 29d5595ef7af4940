/*
 * Detail query for one dish in a report. It covers commit, report and bill types, dish number, id,
 * mnemonic and name, time range, shifts, employee, remarks, and weighed, stall and topping
 * filters.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class reportsDetailsRequests
    {
        public int committype { get; set; }
        public int type { get; set; }
        public int billtype { get; set; }
        public string dishesno { get; set; }
        public int dishesid { get; set; }
        public string mnemonic { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
        public List<int> shifts { get; set; }
        public int shift { get; set; }
        public string epno { get; set; }
        public string backremark { get; set; }
        public int remark { get; set; }
        //2016-12-14 菜品名称查询
        public string dishesname { get; set; }

        //start 2017年4月5日 增加菜品统计详情
        public int isweight { get; set; }//0：非称重菜  1为称重菜
        public int dnid { get; set; }//档口id
        //end

        public string printerepno { get; set; }
        public string computerip { get; set; }

        /// <summary>
        /// istopping left at its default of 0 selects non-topping dishes only, and -1 is needed for
        /// all dishes. Likewise isweight at 0 selects non-weighed dishes.
        /// </summary>
        public int istopping { get; set; }//0：非加料菜  1为加料菜 -1全部菜品
    }
}
