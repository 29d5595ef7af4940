/*
 * Cancels cooking for one bill line. arr[1] is split on '#', fields 0, 1, 2 and 4 become the id,
 * count, cook number and order of cleanCookDishesClass, and the terminal gets arr[0] plus Y or N
 * depending on the post.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    //座次取消
    public class ZZQX : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            //格式  1151#3#0001
            string[] tt = arr[1].Split('#');
            int billdetailedorder = 0;
            // Field 4 must exist; a blank value maps to 0 and anything else must be an integer.
            if (tt[4].ToString().Trim().Length == 0)
            {
                billdetailedorder = 0;
            }
            else
            {
                billdetailedorder = int.Parse(tt[4].ToString().Trim());
            }
            Api.cleanCookDishes.cleanCookDishesClass oArg = new Api.cleanCookDishes.cleanCookDishesClass()
            {
                billdetailedid = tt[0].ToString().Trim(),
                dishescount = double.Parse(tt[1].ToString().Trim()),
                cookno = tt[2].ToString().Trim(),
                billdetailedorder = billdetailedorder
            };

            string msg;
            string code;
            bool bResult = new Api.cleanCookDishes().post(oArg, out msg, out code);

            msgarr.Clear();
            msgarr.Add(arr[0]);
            if (bResult)
            {
                msgarr.Add("Y");
                return bResult;
            }
            else
            {
                msgarr.Add("N");
                return bResult;
            }
        }
    }
}
