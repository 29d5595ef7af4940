// Stand-in for the cloud server's POS registration (the maker's server), which the plug-in
// RENMELIA (004, POS机注册) calls: "shopSearch" lists the stores of a merchant code, and
// "registerOrgInfo" registers this POS with one of them. Tests add stores with AddShop; every
// registration is kept in Registrations.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private readonly List<JObject> shops = new List<JObject>();

        /// <summary>The registrations accepted by "registerOrgInfo", in order (the request as sent).</summary>
        public List<JObject> Registrations { get; } = new List<JObject>();

        /// <summary>Adds store id (full name, name spell) of merchant merchantCode.</summary>
        public void AddShop(string merchantCode, string merchantId, string brandId, string id, string fullName, string nameSpell, string accessDomain = "127.0.0.1", int posType = 1)
        {
            lock (sync)
                shops.Add(new JObject
                {
                    ["id"] = id, ["merchant_id"] = merchantId, ["merchant_code"] = merchantCode, ["brand_id"] = brandId,
                    ["shop_full_name"] = fullName, ["shop_short_name"] = fullName, ["shop_namespell"] = nameSpell,
                    ["access_domain"] = accessDomain, ["pos_type"] = posType
                });
        }

        void RegisterPosRegistration()
        {
            // { code, list: { success, message, data } }: an unknown merchant code is a failed search.
            Handle("shopSearch", biz =>
            {
                string code = (string)biz["merchant_code"];
                var found = shops.Where(s => (string)s["merchant_code"] == code).ToList();
                if (found.Count == 0)
                    return new { code = "0", msg = "", list = new { success = false, message = "merchant " + code + " not found", data = new JObject[0] } };
                return new { code = "0", msg = "", list = new { success = true, message = "", data = found } };
            });
            // The store must belong to the merchant, brand and merchant code sent.
            Handle("registerOrgInfo", biz =>
            {
                var shop = shops.FirstOrDefault(s => (string)s["id"] == (string)biz["ognId"]);
                if (shop == null || (string)shop["merchant_code"] != (string)biz["merchantCode"]
                    || (string)shop["merchant_id"] != (string)biz["merchantId"] || (string)shop["brand_id"] != (string)biz["brandId"])
                    return new { code = "1", msg = "store not found" };
                Registrations.Add(biz);
                return new { code = "0", msg = "" };
            });
        }
    }
}
