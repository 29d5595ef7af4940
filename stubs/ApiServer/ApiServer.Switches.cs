// Stand-in for the cloud server's shop switches (the maker's server): "setSwitchControl" sets the
// switches the POS's settings send, one a call (staffmeal, kyshowcoupon, default, chinesePopSet,
// majorChannelswitch: the invoice channel of 016, invoiceSplit), each a whole number, into the
// store's settings that "getsysconfig" answers.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private static readonly string[] SwitchNames = { "staffmeal", "kyshowcoupon", "default", "chinesePopSet", "majorChannelswitch", "invoiceSplit" };

        void RegisterSwitches()
        {
            Handle("setSwitchControl", biz =>
            {
                var set = biz.Properties().Where(p => SwitchNames.Contains(p.Name)).ToList();
                int n;
                if (set.Count == 0 || set.Any(p => !int.TryParse((string)p.Value, out n)))
                    return new { code = "7001", msg = "no switch, or a value that is not a whole number" };
                foreach (JProperty p in set)
                    SetSetting("getsysconfig", p.Name, int.Parse((string)p.Value));
                return new { code = "0", msg = "" };
            });
        }
    }
}
