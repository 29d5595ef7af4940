/*
 * Wraps a list of order lines in an ApiModel response. Each line gives a dish by number and name,
 * its quantity as a double, the computer IP, table, user, menu and dnid.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class GetCanPanOrderListReturnsClassModel : ApiModel
    {
        public List<getCanPanOrderListReturnsClass> list { get; set; }
    }
    public class getCanPanOrderListReturnsClass
    {
        public string dishesno { get; set; }
        public string dishesname { get; set; }
        public double dishescount { get; set; }
        public string computerip { get; set; }
        public string tableno { get; set; }
        public int orderuserid { get; set; }
        public int menuid { get; set; }
        public int dnid { get; set; }
    }
}
