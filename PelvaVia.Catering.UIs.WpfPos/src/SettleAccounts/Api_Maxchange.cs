/*
 * Asks the table service for the largest change that may be handed back and returns the first
 * number in the returned list as a double. If the list is missing or empty, or the call throws,
 * the result is 0. The overload that takes only epno builds the request itself and throws msg and
 * code away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service.Table;
using PelvaVia.Catering.Service.Operate;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    public static partial class Api
    {
        #region 查询最大找零金额
        /// <summary>
        /// 查询最大找零金额
        /// </summary>
        public static double MaxChange(MaxChangeRequest bizContent, out string msg, out string code)
        {
            msg = code = "";
            List<double> maxChanges = null;
            try
            {
                var res = tableService.GetMaxChange(bizContent, true);
                if (res != null)
                {
                    msg = res.msg;
                    code = res.code;
                    if (res.list != null)
                    {
                        maxChanges = res.list;
                    }
                }
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            // Only the first element counts, so a list of [50, 20] gives 50. An empty list and a
            // thrown call both give 0, so only msg and code tell them apart.
            if (maxChanges != null && maxChanges.Count() > 0)
            {
                return maxChanges[0];
            }
            else
            {
                return 0;
            }
        }

        public static double MaxChange(string epno)
        {
            string msg = string.Empty;
            string code = string.Empty;
            return MaxChange(new MaxChangeRequest() { epno = epno }, out msg, out code);
        }
        #endregion
    }
}
