/*
 * Data shapes only: a reply type that extends ApiModel with a list of printerdevice items, each a
 * flat set of string and int properties with no logic or validation.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Response wrapper that adds a list of printerdevice entries to the common ApiModel fields.
    /// </summary>
    public class PrinterdeviceModel : ApiModel
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned; check before iterating.
        /// </summary>
        public List<printerdevice> list { get; set; }
    }

    /// <summary>
    /// One printer device of the reply.
    /// </summary>
    public class printerdevice
    {
        public string pdguid { get; set; }

        public int ognid { get; set; }

        public string ognname { get; set; }

        public string pdno { get; set; }

        public string pdname { get; set; }

        /// <summary>
        /// Numeric value stored beside printbrandname; nothing here keeps the two in step.
        /// </summary>
        public int printbrand { get; set; }

        public string printbrandname { get; set; }

        public int porttype { get; set; }

        public string porttypename { get; set; }

        public string port { get; set; }

        public int papertype { get; set; }

        public int notice { get; set; }

        public string bypdid { get; set; }

        public string bypdname { get; set; }

        public int status { get; set; }

        public int order { get; set; }
        public int isdownload { get; set; }
        public string computerip { get; set; }
        public int isnostatus { get; set; }
        /// <summary>
        /// Set from outside only; this class never computes it from the other fields.
        /// </summary>
        public string md5 { get; set; }
    }
}
