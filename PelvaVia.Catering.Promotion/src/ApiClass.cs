/*
 * Requests marketing base information from the server by posting the ids, keys and tokens of the
 * current user, enterprise, brand, operator and printer, all read from the shared Public session
 * state. isBlock is passed through to Get unchanged.
 */
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Promotion;

namespace PelvaVia.Catering.Promotion
{
    public class ApiClass : BaseApi
    {

        public getMarketingbaseinfoReturnModel getMarketingbaseinfo(bool isBlock = false)
        {
            try
            {
                return Get<getMarketingbaseinfoReturnModel>(GetApiUrl(ApiURL, Public.ServerIP), "getMarketingbaseinfo", new { user_id = Public.CurrentUser.Id, user_key = Public.CurrentUser._Key, ent_id = Public.CurrentEnt.Id, ent_key = Public.CurrentEnt.Ent_Key, ent_token = Public.CurrentEnt.Ent_Token, brand_id = Public.CurrentBrand.Id, brand_key = Public.CurrentBrand.Brand_Key, brand_token = Public.CurrentBrand.Brand_Token, op_id = Public.CurrentOperator.Id, op_key = Public.CurrentOperator.Op_Key, op_token = Public.CurrentOperator.Op_Token, printerid = Public.CurrentPrinter.Id }, "post", isBlock);
            }
            catch
            {
                // Any exception, including one from a null session object, ends up here, so
                // callers must treat null as a failed request.
                return null;
            }
        }

    }
}
