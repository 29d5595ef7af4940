/*
 * Describes one payment method by its code, name and parent method's code, and holds a list of
 * child payment entries so that sub-methods can sit under it.
 */
using PelvaVia.Catering.Models.Returns;
using System.Collections.Generic;
namespace PelvaVia.Catering.Models.Payment
{
    /// <summary>
    /// 付款方式
    /// </summary>
    public class PaymentModel
    {
        /// <summary>
        /// 付款方式编码
        /// </summary>
        public int PaymentTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string PaymentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 付款方式父类编码
        /// </summary>
        public int PaymentParentTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 子付款方式列表
        /// </summary>
        public List<payment> PaymentList
        {
            // This list has no initializer, so it stays null until something assigns it, and
            // callers must check for null before iterating.
            get;
            set;
        }
    }
}
