/*
 * Sends the buffet-specific table requests to the server: switching a table between the warm mode
 * and the normal mode, reading and editing buffet table bills, and fetching the buffet standard.
 * Each method posts to one named server method at GetApiUrl(ApiURL, Public.ServerIP), and Get maps
 * the reply to ApiModel or ApiModel<T>. The two mode changes run in opposite directions through
 * separate server methods: mealmark.modechange and mealmark.modechange2mealmark. Every exception
 * is caught and returned as null.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Buffet;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.Buffet
{
    /// <summary>
    /// 自助餐
    /// </summary>
    public class BuffetApi:BaseApi
    {
        /// <summary>
        /// 暖菜切普通
        /// </summary>
        public ApiModel MealmarkModeChange(string tableNumber, string employeeNumber, int membernum ,bool isBlock)
        {
            try
            {
                // The loose arguments are renamed into the field names the server expects.
                // tableNumber is sent as tablenum, employeeNumber as waiter, and membernum is sent
                // as is.
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "mealmark.modechange", new
                {
                    tablenum= tableNumber,
                    waiter = employeeNumber,
                    membernum = membernum
                }, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助餐餐桌账单检索
        /// </summary>
        public ApiModel<buffettablebillqueryClass> TablebillQuery(TableOperationRequestsClass requestModel, bool isBlock)
        {
            try
            {
                // Uses the same TableOperationRequestsClass request type as GetBuffetStandard, so
                // one request built for a table can feed both calls.
                return Get<ApiModel<buffettablebillqueryClass>>(GetApiUrl (ApiURL, Public.ServerIP), "buffet.tablebill.query", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 账单当房价设置
        /// </summary>
        public ApiModel TablebillEdit(buffetTablebillEditClass requestModel, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "buffet.tablebill.edit", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the table request to getBuffetstandard and returns the buffet standard wrapped as
        /// ApiModel&lt;GetBuffetstandardClass&gt;. It returns null on any exception.
        /// </summary>
        public ApiModel<GetBuffetstandardClass> GetBuffetStandard(TableOperationRequestsClass requestModel, bool isBlock)
        {
            try
            {
                return Get<ApiModel<GetBuffetstandardClass>>(GetApiUrl (ApiURL, Public.ServerIP), "getBuffetstandard", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助餐切换暖台
        /// </summary>
        public ApiModel ModeChangeToMealMark(ModeChangeToMealMarkRequest requestModel, bool isBlock)
        {
            try
            {
                return Get<ApiModel>(GetApiUrl (ApiURL, Public.ServerIP), "mealmark.modechange2mealmark", requestModel, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
