/*
 * Holds the free-dish check result and its message, the per-dish and per-order give limits, the
 * given counts and type, the current dish and the whole order list.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class OrderDishesListClasss
    {
        public bool GiveBool { get; set; }
        public string GiveMsg { get; set; }
        public double singlegivelimit { get; set; }
        public double ordergivelimit { get; set; }
        public double GiveCount { get; set; }
        public double GiveCzcount { get; set; }
        public int freetype { get; set; }
        public MenuClass ThisDishMenuCls { get; set; }
        public List<MenuClass> orderDishesList { get; set; }
    }
}
