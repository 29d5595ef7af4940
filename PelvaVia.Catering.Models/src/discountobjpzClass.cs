/*
 * Three-level discount shape: discountobjpzClass carries totals, a label, a payment_uid and
 * dish_list entries, each of which lists dish_tps entries with their own amount and count.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class discountobjpzClass
    {
        public double discount_count { get; set; }

        public double discount_amount { get; set; }


        public string discount_label { get; set; }

        public string payment_uid { get; set; }

        public List<dish_listClass> dish_list { get; set; }

    }
    public class dish_listClass
    {
        public string mergebilldetailedids { get; set; }//菜品明细ids(若没有做合并后单写id串)

        public double discount_amount { get; set; }//折扣金额

        public double count { get; set; }//折扣数量

        public List<dish_tpsClass> dish_tps { get; set; }
    }
    /// <summary>
    /// dish_tpsClass repeats the discount_amount and count pair one level down, keyed by an int
    /// tpid.
    /// </summary>
    public class dish_tpsClass
    {
        public int tpid { get; set; }


        public double discount_amount { get; set; }//折扣金额

        public double count { get; set; }//折扣数量
    }
}
