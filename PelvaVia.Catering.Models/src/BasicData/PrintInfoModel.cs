/*
 * Response whose inherited list carries PrinterInfo entries, plus a separate list of printable
 * document types.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.BasicData
{
    public class PrintInfoModel : ApiModel<PrinterInfo>
    {
        /// <summary>
        /// 打印单据类型
        /// </summary>
        public List<DocumentTypeAll> printerinfobill { get; set; }
    }
}
