/*
 * A buy-again plan record extending BeneFitClass with its own dnid, benefitdnid, programid,
 * programName and favourabletype values.
 */
namespace PelvaVia.Catering.Models.BuyAgainModel
{
    /// <summary>
    /// 买几份方案
    /// </summary>
    public class BuyAgainClass : BeneFitClass
    {
        public int dnid { get; set; }
        public int benefitdnid { get; set; }
        public int programid { get; set; }
        public string programName { get; set; }
        public int favourabletype { get; set; }


    }
}
