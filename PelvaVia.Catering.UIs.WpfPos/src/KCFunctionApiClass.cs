/*
 * Wraps the fast-food service's preview and checkout call for settlement screens. It strips
 * placeholder dishes from the request, forwards the request, and unpacks the response into out
 * values, returning true only when the service code is "0".
 */
using System.Collections.Generic;
using System.Windows;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.SettleAccounts;
using PelvaVia.Catering.Service.Common;
using PelvaVia.Catering.Service.FastFood;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos.FastFood;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class KCFunctionApiClass
    {
        /// <summary>
        /// Shared by all calls through this static class.
        /// </summary>
        private static FastFoodService fastFoodService = new FastFoodService();
        /// <summary>
         /// 结算预览_立即结账_再次提交
         /// </summary>
         /// <param name="checkOutPreviewCls"></param>
         /// <param name="msg"></param>
         /// <param name="code"></param>
         /// <param name="tableMenus"></param>
         /// <returns></returns>
        public static bool ApicheckOutPreview(checkOutPreviewClass checkOutPreviewCls, out string msg, out string code, out List<getMenuByTableModel> tableMenus, out List<getGqlist> GqListOut, bool isBlock = true)
        {
            // Every out value is given an empty default first, so a null service response returns
            // false with empty lists and empty strings.
            tableMenus = new List<getMenuByTableModel>();
            msg = "";
            code = "";
            GqListOut = new List<getGqlist>();
            // This modifies the caller's request in place, removing each dish whose id equals
            // -10086 before it is sent.
            checkOutPreviewCls.orderdishesreq.dishesList.RemoveAll(s => s.id == -10086);
            var modelReturn = fastFoodService.GetPreviewOrCheckout(checkOutPreviewCls, isBlock);
            if (modelReturn != null)
            {
                msg = modelReturn.msg;
                code = modelReturn.code;
                tableMenus = modelReturn.list;
                GqListOut = modelReturn.gqlist;
            }
            // Only the exact code "0" counts as success, and an empty code from a null response
            // yields false.
            if (code == "0")
                return true;
            else
                return false;
        }
    }
}
