/*
 * Records a weighed quantity for one bill line. arr[1] has the form "id#count", for example
 * "123#1.5" gives id "123" and 1.5. It replies with the header followed by "Y" or "N".
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    using PelvaVia.Catering.UIs.WpfTerminal.Api;
    using System;
    using System.Collections.Generic;

    public class CFCZ : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();
            string[] strArray = arr[1].Split(new char[] { '#' });
            string billdetailedId = strArray[0].Trim();
            // An empty count becomes 0. A missing '#' makes strArray[1] throw, and a non-numeric
            // count makes double.Parse throw a FormatException.
            double czCount = (strArray[1].Trim() == "") ? 0.0 : double.Parse(strArray[1].Trim());
            string msg = null;
            string code = null;
            bool weighed = new weighingDishes().post(new weighingDishes.weighingDishesRequestsClass { billdetailedId = billdetailedId, czCount = czCount }, out msg, out code);
            msgarr.Clear();
            msgarr.Add(arr[0]);
            if (weighed)
            {
                msgarr.Add("Y");
                return weighed;
            }
            msgarr.Add("N");
            return weighed;
        }
    }
}
