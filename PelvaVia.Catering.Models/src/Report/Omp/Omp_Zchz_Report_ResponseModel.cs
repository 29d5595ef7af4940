/*
 * The request type adds nothing to its base. Its shown members all come from the Zcmx request type
 * further down: schema, start, end, ognid, remark, dishesname and waiterepid. The response is a
 * grouped hierarchy built like the Tchz one: an outer list of groups, a frcname level with a list
 * of rcname entries, then a one-to-one chain through dishesno, dishesname and dnname. The
 * difference is one extra praname level, which holds the counts and amounts wrappers. Each link
 * defaults to null.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// 菜品统计 Request
    /// </summary>
    public class Omp_Zchz_Report_RequestModel : Omp_Zcmx_Report_RequestModel
    {

    }

    /// <summary>
    /// 菜品统计 Response
    /// </summary>
    public class Omp_Zchz_Report_ResponseModel
    {
        /// <summary>
        /// 菜品统计 区域
        /// </summary>
        public Omp_Zchz_Report_Dishestable_ResponseModel dishestable { get; set; }
    }
    /// <summary>
    /// Only the outer group list lives here. It is null until set.
    /// </summary>
    public class Omp_Zchz_Report_Dishestable_ResponseModel
    {
        public List<Omp_Zchz_Report_Collection_ResponseModel> Tablix1_RowGroup1_Collection { get; set; }
    }
    public class Omp_Zchz_Report_Collection_ResponseModel
    {
        public Omp_Zchz_Report_Frcname_ResponseModel frcname { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_ResponseModel
    {
        public string frcname { get; set; }
        /// <summary>
        /// This is the inner list. Each entry in it holds one dish chain.
        /// </summary>
        public List<Omp_Zchz_Report_Frcname_Collection_ResponseModel> Tablix1_rcname1_Collection { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_Collection_ResponseModel
    {
        public string rcname { get; set; }
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_ResponseModel dishesno { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_ResponseModel
    {
        public string dishesno { get; set; }
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_ResponseModel dishesname { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_ResponseModel
    {
        public string dishesname { get; set; }
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_ResponseModel dnname { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_ResponseModel
    {
        public string dnname { get; set; }
        /// <summary>
        /// This is the extra level that the Tchz shape lacks. Code that reads Tchz results cannot
        /// walk this tree without inserting the praname step.
        /// </summary>
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Praname praname { get; set; }
    }
    /// <summary>
    /// praname has no name string of its own. It only groups counts and amounts, which the Tchz
    /// shape hangs directly on dnname.
    /// </summary>
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Praname
    {
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Counts_ResponseModel counts { get; set; }
        public Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Amounts_ResponseModel amounts { get; set; }
    }
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Counts_ResponseModel
    {
        /// <summary>
        /// Counts and amounts remain strings here, as in the Tchz shape.
        /// </summary>
        public string counts { get; set; }// 份数
    }
    public class Omp_Zchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Amounts_ResponseModel
    {
        public string amounts { get; set; }//消费
    }
}
