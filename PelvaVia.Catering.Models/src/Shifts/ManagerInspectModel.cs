/*
 * Pairs a list of manager-inspect return entries with a business info object; both stay null until
 * assigned.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Models.Shifts
{
    public class ManagerInspectModel
    {
        //单位列表对象
        public List<getManagerInspectReturns> mibList { get; set; }

        //店铺对象
        public getBusinessInfoReturns bsb { get; set; }
    }
}
