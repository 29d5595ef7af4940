/*
 * Nested classes that form a grouped hierarchy. A response holds a list of groups, and each group
 * wraps one frcname object with a name and a list of rcname entries. Each entry then leads
 * one-to-one through dishesno, dishesname and dnname to a counts wrapper and an amounts wrapper.
 * Only two levels are lists, so each rcname entry carries exactly one dish chain. Counts and
 * amounts are strings, and every link starts null, so a reader walking the chain must check each
 * step.
 */
using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Report.Omp
{
    /// <summary>
    /// The top level holds only the outer list and nothing else.
    /// </summary>
    public class Omp_Tchz_Report_Dishestable_ResponseModel
    {
        public List<Omp_Tchz_Report_Collection_ResponseModel> Tablix1_RowGroup1_Collection { get; set; }
    }
    public class Omp_Tchz_Report_Collection_ResponseModel
    {
        public Omp_Tchz_Report_Frcname_ResponseModel frcname { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_ResponseModel
    {
        public string frcname { get; set; }
        /// <summary>
        /// This is the second and last list level. Every level below it holds one object.
        /// </summary>
        public List<Omp_Tchz_Report_Frcname_Collection_ResponseModel> Tablix1_rcname1_Collection { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_Collection_ResponseModel
    {
        public string rcname { get; set; }
        public Omp_Tchz_Report_Frcname_Collection_DishesNo_ResponseModel dishesno { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_Collection_DishesNo_ResponseModel
    {
        public string dishesno { get; set; }
        public Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_ResponseModel dishesname { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_ResponseModel
    {
        public string dishesname { get; set; }
        public Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_ResponseModel dnname { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_ResponseModel
    {
        public string dnname { get; set; }
        /// <summary>
        /// counts and amounts sit side by side under dnname, and each is a wrapper around a single
        /// string.
        /// </summary>
        public Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Counts_ResponseModel counts { get; set; }
        public Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Amounts_ResponseModel amounts { get; set; }
    }
    public class Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Counts_ResponseModel
    {
        /// <summary>
        /// The count is stored as text, so summing requires parsing it.
        /// </summary>
        public string counts { get; set; }// 份数
    }
    public class Omp_Tchz_Report_Frcname_Collection_DishesNo_Dishesname_Dnname_Amounts_ResponseModel
    {
        public string amounts { get; set; }//消费
    }
}
