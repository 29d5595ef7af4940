/*
 * Holds one price under two int members, dishesid and dnid, with plain get/set and no checks.
 */
namespace PelvaVia.Catering.Models
{
    public class MenuDishesPriceTemp
    {
        private int _dishesid;
        private int _dnid;
        private double _price;

        public int dishesid
        {
            get { return this._dishesid; }
            set { _dishesid = value; }
        }
        public int dnid
        {
            get { return this._dnid; }
            set { _dnid = value; }
        }
        /// <summary>
        /// A non-nullable double, so an unset price reads 0, the same as a real zero price.
        /// </summary>
        public double price
        {
            get { return this._price; }
            set { _price = value; }
        }
    }
}
