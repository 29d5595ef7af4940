/*
 * Posts the payload that ZZWC fills from a '#'-separated terminal message, reporting success only
 * for a reply code of "0".
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    //完成菜品
    public class endCookDishes:BaseApi
    {
        public class endCookDishesClass
        {
            
            public int billdetailedorder { get; set; }
            public string billdetailedid { get; set; }           //账单详情id
            public double dishescount { get; set; }              //厨房菜品完成数量

            public string gamerno { get; set; }
            public string cookfirstno { get; set; }
            public string cooksecondno { get; set; }
            /// <summary>
            /// cooktime keeps the text taken from the message as it is, without parsing it into a
            /// time.
            /// </summary>
            public string cooktime { get; set; }
            public string runnerno { get; set; }
        }

        public bool post(endCookDishesClass bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
