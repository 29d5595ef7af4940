/*
 * Wraps scale settings in an ApiModel list. Brand, type, port type and baud rate are integer
 * codes, alongside a weighdnname string.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetElectronicScaleClassModel : ApiModel
    {
        public List<getElectronicScaleClass> list { get; set; }
    }
    public class getElectronicScaleClass
    {
        public int electronicscalebrand { get; set; }
        public int electronicscaletype { get; set; }
        public int porttype { get; set; }
        public int portbaudrate { get; set; }
        public string weighdnname { get; set; }
    }
}
