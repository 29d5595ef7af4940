/*
 * Holds one record with an id, an outer order id and a type code.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public class getbackordersReturnsClass
    {
        public string id { get; set; }
        public string outorderid { get; set; }
        /// <summary>
        /// 1账单，2打印单，3单品
        /// </summary>
        public int type { get; set; }
    }
}
