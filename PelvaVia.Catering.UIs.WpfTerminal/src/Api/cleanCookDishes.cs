/*
 * Posts the payload that ZZQX builds from a '#'-separated terminal message, returning true only
 * when the server code is "0".
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    //座次取消
    public class cleanCookDishes : BaseApi
    {
        public class cleanCookDishesClass
        {
            public int billdetailedorder { get; set; }
            public string billdetailedid { get; set; }
            public double dishescount { get; set; }
            public string cookno { get; set; }
        }

        public bool post(cleanCookDishesClass bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
