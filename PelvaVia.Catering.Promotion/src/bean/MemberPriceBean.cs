/*
 * Holds a member price with an array of gid strings; DuidBean carries one as its memberprice.
 */
namespace PelvaVia.Catering.Promotion.bean
{
    public class MemberPriceBean
    {
        public int price { get; set; }
        public string[] gid { get; set; }

        public int getPrice()
        {
            return price;
        }

        public void setPrice(int price)
        {
            this.price = price;
        }

        public string[] getGid()
        {
            // Returns the array itself, so changing its elements changes this bean.
            return gid;
        }

        public void setGid(string[] gid)
        {
            this.gid = gid;
        }
    }
}
