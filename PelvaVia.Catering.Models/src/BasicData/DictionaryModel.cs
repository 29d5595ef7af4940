/*
 * Response whose inherited list holds dictionary entries, with a separate list of remark types
 * next to the common ApiModel fields.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.BasicData
{
    public class DictionaryModel : ApiModel<dictionary>
    {
        /// <summary>
        ///  单据备注类型
        /// </summary>
        public List<dictionaryTypeClass> remarkTypeList { get; set; }
    }
}
