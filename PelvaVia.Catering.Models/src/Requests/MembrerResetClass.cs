/*
 * Member reset request that carries one value, cno.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Requests
{
    public class MembrerResetClass
    {
        public string cno { get; set; }
    }
}
