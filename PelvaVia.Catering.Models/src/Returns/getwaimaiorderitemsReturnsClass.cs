/*
 * Order item record whose itemid, itemname, itemcount, price, bsetmeal, dishsno and properties are
 * all strings, so counts and prices need parsing before any arithmetic.
 */
namespace PelvaVia.Catering.Models.Returns
{
    public class getwaimaiorderitemsReturnsClass
    {
        public string itemid { get; set; }
        public string itemname { get; set; }
        public string itemcount { get; set; }
        public string price { get; set; }
        public string bsetmeal { get; set; }
        public string dishsno { get; set; }
        public string properties { get; set; }

    }
}
