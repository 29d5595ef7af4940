/*
 * Wraps an API response that carries the list of exceptional printers, each a
 * getExceptionalPrintersClass item, alongside the fields inherited from ApiModel.
 */
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Print
{
    /// <summary>
    /// 异常打印机信息
    /// </summary>
    public class ExceptionalPrinterModel : ApiModel
    {
        /// <summary>
        /// 列表
        /// </summary>
        public List<getExceptionalPrintersClass> list
        {
            get;
            set;
        }
    }
}
