// Stand-in for the cloud server's shop switches (the maker's server): "setSwitchControl" sets the
// switches the POS's settings send, one a call (staffmeal, kyshowcoupon, default, chinesePopSet,
// majorChannelswitch: the invoice channel of 016, invoiceSplit), each a whole number; Switch reads one.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PelvaVia.Catering.Stubs
{
    public partial class ApiServer
    {
        private static readonly string[] SwitchNames = { "staffmeal", "kyshowcoupon", "default", "chinesePopSet", "majorChannelswitch", "invoiceSplit" };
        private readonly Dictionary<string, int> switches = new Dictionary<string, int>();

        /// <summary>A shop switch as "setSwitchControl" set it, or null when never set.</summary>
        public int? Switch(string name)
        {
            lock (sync)
            {
                int value;
                return switches.TryGetValue(name, out value) ? value : (int?)null;
            }
        }

        void RegisterSwitches()
        {
            Handle("setSwitchControl", biz =>
            {
                var set = biz.Properties().Where(p => SwitchNames.Contains(p.Name)).ToList();
                int n;
                if (set.Count == 0 || set.Any(p => !int.TryParse((string)p.Value, out n)))
                    return new { code = "7001", msg = "no switch, or a value that is not a whole number" };
                foreach (JProperty p in set)
                    switches[p.Name] = int.Parse((string)p.Value);
                return new { code = "0", msg = "" };
            });
        }
    }
}
