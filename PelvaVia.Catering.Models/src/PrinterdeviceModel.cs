using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// Response wrapper that adds a list of printerdevice entries to the common ApiModel fields.
    /// </summary>
    public class PrinterdeviceModel : ApiModel
    {
        public List<printerdevice> list { get; set; }
    }

    /// <summary>
    /// Every property here is private, so code outside this class cannot read or set them.
    /// </summary>
    public class printerdevice
    {
        private string pdguid { get; set; }

        private int ognid { get; set; }

        private string ognname { get; set; }

        private string pdno { get; set; }

        private string pdname { get; set; }

        private int printbrand { get; set; }

        private string printbrandname { get; set; }

        private int porttype { get; set; }

        private string porttypename { get; set; }

        private string port { get; set; }

        private int papertype { get; set; }

        private int notice { get; set; }

        private string bypdid { get; set; }

        private string bypdname { get; set; }

        private int status { get; set; }

        private int order { get; set; }
        private int isdownload { get; set; }
        private string computerip { get; set; }
        private int isnostatus { get; set; }
        private string md5 { get; set; }
    }
}
