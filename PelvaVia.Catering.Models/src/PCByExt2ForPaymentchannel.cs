/*
 * Response model that extends ApiModel with a list of key, value, options and two extension
 * strings. The list stays null until a caller or a deserializer assigns it.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models
{
    public class PCByExt2ForPaymentchannel : ApiModel
    {
        public List<PCByExt2ForPaymentchannelClass> list { get; set; }
    }

    public class PCByExt2ForPaymentchannelClass
    {
        public string key { get; set; }
        public string value { get; set; }
        public string options { get; set; }
        public string ext1 { get; set; }
        public string ext2 { get; set; }
    }
}
