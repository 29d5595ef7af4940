/*
 * Takeout bill response: ApiModel plus a list of entries, each holding only a rider's name and
 * telephone.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.TakeOutFood
{
    public class TakeoutfoodbillModel:ApiModel
    {
        public List<Takeoutfoodbill> list { get; set; }
    }
    public class Takeoutfoodbill
    {
        public string riderinformationname { get; set; }
        
        public string riderinformationtel { get; set; }
    }
}
