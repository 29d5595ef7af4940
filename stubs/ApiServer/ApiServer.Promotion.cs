// Stand-in for the cloud server's marketing rules (the maker's server): "getMarketingbaseinfo"
// answers the promotion campaigns it holds (AddPromotion, each in the JSON the 014 plug-in's
// Calculator reads), which the plug-in caches and applies to the bills itself.
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private readonly JArray promotions = new JArray();

        /// <summary>Adds a promotion campaign (one JSON object: pid, rule_name, trigger, type, type_data …).</summary>
        public void AddPromotion(string campaignJson)
        {
            lock (sync)
                promotions.Add(JObject.Parse(campaignJson));
        }

        void RegisterPromotion()
        {
            Handle("getMarketingbaseinfo", biz => new { code = "0", msg = "", list = promotions.DeepClone() });
        }
    }
}
