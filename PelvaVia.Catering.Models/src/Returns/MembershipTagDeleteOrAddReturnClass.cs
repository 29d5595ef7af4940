/*
 * ApiModel extended with a single string result field, res.
 */
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class MembershipTagDeleteOrAddReturnClass:ApiModel
    {
        public string res { get; set; }
    }
}
