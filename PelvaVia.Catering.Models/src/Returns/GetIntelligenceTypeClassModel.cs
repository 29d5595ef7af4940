/*
 * API return model listing device settings records, each with a brand (a smart cooker brand, per
 * its comment) plus integer type, port type and port baud rate values.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetIntelligenceTypeClassModel : ApiModel
    {
        public List<getIntelligenceTypeClass> list { get; set; }
    }
    public class getIntelligenceTypeClass
    {
        /// <summary>
        /// 智能锅灶品牌
        /// </summary>
        public  int brands   { get; set; }

        public int bdTypes { get; set; }

        public int porttype { get; set; }

        public int portbaudrate{ get; set; }

    }
}
