/*
 * Batch weighed-price update: a list of entries, each with a price, dish id, package item id and
 * rpdid.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class updateWeightRequestsClass
    {
        public List<updateWeight> list { get; set; }
    }
    public class updateWeight
    {
        public double price { get; set; }
        public int dishesid { get; set; }
        public string packageitemid { get; set; }
        public int rpdid { get; set; }
    }
}
