/*
 * Wraps InterfaceApi for the controls, and each instance creates its own InterfaceApi. The two
 * table-list methods differ only in the case of one letter. GetpayConfirmTableList returns the
 * whole reply, while GetPayConfirmTableList keeps only its list, and only when the code is "0".
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace ScanCodeToConfirmPayment
{
    public class InterfaceService
    {
        InterfaceApi interfaceApi = new InterfaceApi();
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public ApiModel GetpayConfirmClass(payConfirmClass arr)
        {
            try
            {
                return interfaceApi.payConfirm(arr);
            }
            catch 
            {
                return null;
            }
        }
        public ApiModel<T> GetpayConfirmTableList<T>(payConfirmTableClass arr)
        {
            try
            {
                return interfaceApi.payConfirmTableList<T>(arr);
            }
            catch 
            {
                return null;
            }
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public List<T> GetPayConfirmTableList<T>(payConfirmTableClass requestModel)
        {
            try
            {
                var vv = GetpayConfirmTableList<T>(requestModel);
                // A failed request and a non-zero code both yield null, while a code of "0"
                // returns the list as received, which may itself be null.
                if (vv != null && vv.code == "0")
                {
                    return vv.list;
                }
                else 
                {
                    return null;
                }
            }
            catch 
            {
                
            }
            return null;
        }
    }
}
