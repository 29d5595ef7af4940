/*
 * Extends ApiModel with a list of btnUploadStatusReturns rows, each carrying four plain integer
 * fields; the list stays null until a caller or deserializer assigns it.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class BtnUploadStatusReturnsModel: ApiModel
    {
        public List<btnUploadStatusReturns> list { get; set; }
    }
    public class btnUploadStatusReturns {
        public int isDishable { get; set; }

        public int isDisplay { get; set; }

        public int btnSearchOrBuild { get; set; }

        public int btnUpload { get; set; }

    }
}
