namespace PelvaVia.Catering.Models.Requests
{
    public class SaleOffInfoReq
    {
        public int rcid { get; set; }
        public int guqingtype { get; set; }//1：当前沽清 2:永久售罄 0：档期沽清 3：加料售罄 4:做法售罄
        /// <summary>
        /// type 2 asks for the sold-out state of the given stalls.
        /// </summary>
        public int type { get; set; }//2.指定档口沽清状态
    }
}
