// Stand-in for the cloud server's shop switches (the maker's server): "setSwitchControl" sets the
// switches the POS's settings send, one a call (staffmeal, kyshowcoupon, default, chinesePopSet,
// majorChannelswitch: the invoice channel of 016, invoiceSplit), each a whole number, into the
// store's settings that "getsysconfig" answers, under the field its model reads back.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        /// <summary>Switch sent → the getsysconfig field (SystemConfigModel) it sets.</summary>
        private static readonly Dictionary<string, string> SwitchNames = new Dictionary<string, string>
        {
            ["staffmeal"] = "staffmeal", ["kyshowcoupon"] = "memberCouponReminder", ["default"] = "member",
            ["chinesePopSet"] = "change_dishescount", ["majorChannelswitch"] = "invoicechannel", ["invoiceSplit"] = "invoiceSplit"
        };

        void RegisterSwitches()
        {
            Handle("setSwitchControl", biz =>
            {
                var set = biz.Properties().Where(p => SwitchNames.ContainsKey(p.Name)).ToList();
                int n;
                if (set.Count == 0 || set.Any(p => !int.TryParse((string)p.Value, out n)))
                    return new { code = "7001", msg = "no switch, or a value that is not a whole number" };
                foreach (JProperty p in set)
                    SetSetting("getsysconfig", SwitchNames[p.Name], int.Parse((string)p.Value));
                return new { code = "0", msg = "" };
            });
        }
    }
}
