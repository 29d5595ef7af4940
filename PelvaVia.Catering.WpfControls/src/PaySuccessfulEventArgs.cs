/*
 * Wraps a PaySuccessfulResultInfo so a completed payment can be handed to event handlers. The
 * constructor stores the result, and the property lets a handler read it or replace it.
 */
using System;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// 支付完成之后传递的参数的定义
    /// </summary>
    public class PaySuccessfulEventArgs : EventArgs
    {
        private PaySuccessfulResultInfo _paySuccessfulResult = null;
        /// <summary>
        /// 支付完成之后传递的参数
        /// </summary>
        public PaySuccessfulResultInfo PaySuccessfulResult
        {
            get
            {
                return _paySuccessfulResult;
            }
            set
            {
                _paySuccessfulResult = value;
            }
        }
        public PaySuccessfulEventArgs(PaySuccessfulResultInfo paySuccessfulResult)
        {
            _paySuccessfulResult = paySuccessfulResult;
        }
    }
}
