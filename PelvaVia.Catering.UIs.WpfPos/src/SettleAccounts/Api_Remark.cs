/*
 * Hands back the cached remark list for free bills from BasicsStaticInformationClass. No service
 * call is made, so the list is only as current as that cache.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using Newtonsoft.Json;
using PelvaVia.Catering.PosInfos;
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// API
    /// </summary>
    public static partial class Api
    {
        #region 免单备注
        /// <summary>
        /// Returns the cached list directly, without copying it, and may return null.
        /// </summary>
        public static List<dictionary> GetByDntype(out string msg, out string code)
        {
            msg = code = string.Empty;
            List<dictionary> remarks = null;
            try
            {
                // Reading the cached property is the only step in the try. If it throws, msg gets
                // the message and null is returned.
                remarks = BasicsStaticInformationClass.MianDanRemarkList;
            }
            catch (Exception err)
            {
                msg = err.Message;
            }
            return remarks;
        }
        #endregion
    }
}
