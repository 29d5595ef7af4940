using System.Collections.Generic;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// The buy-and-give pairing of a given dish (BuyAgainBLL.getBuyAgainABBuyA): the ids of the
    /// bought dishes (A) and the id of the give (B).
    /// </summary>
    public class BuyAgainAB
    {
        public List<string> buyAgainIdA { get; set; }
        public string buyAgainIdB { get; set; }

        public BuyAgainAB(List<string> buyAgainIdA, string buyAgainIdB)
        {
            this.buyAgainIdA = buyAgainIdA;
            this.buyAgainIdB = buyAgainIdB;
        }
    }
}
