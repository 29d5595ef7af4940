/*
 * Marks a bill line finished. arr[1] is split on '#' and mapped into endCookDishesClass, the
 * request is posted through endCookDishes, and the terminal gets arr[0] followed by Y or N.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Biz
{
    //座次完成
    public class ZZWC : BizClass
    {
        public bool Exec(string[] arr, out List<string> msgarr)
        {
            msgarr = new List<string>();

            //格式  1151#3#0001
            string[] tt = arr[1].Split('#');
            int billdetailedorder = 0;
            // The order comes from field 8, so the message needs at least nine '#'-separated
            // fields; a blank value gives 0.
            if (tt[8].ToString().Trim().Length == 0)
            {
                billdetailedorder = 0;
            }
            else
            {
                billdetailedorder = int.Parse(tt[8].ToString().Trim());
            }
            Api.endCookDishes.endCookDishesClass oArg = new Api.endCookDishes.endCookDishesClass()
            {
                billdetailedid = tt[0].ToString().Trim(),
                dishescount = double.Parse(tt[1].ToString().Trim()),
                gamerno = tt[2].ToString().Trim(),
                cookfirstno = tt[3].ToString().Trim(),
                cooktime = tt[7].ToString().Trim(),       // 用时
                cooksecondno = tt[4].ToString().Trim(),
                runnerno = tt[5].ToString().Trim(),
                billdetailedorder = billdetailedorder
            };
            string msg;
            string code;
            // Y is sent only when the server code is "0"; any exception inside the call also
            // yields N.
            bool bResult = new Api.endCookDishes().post(oArg, out msg, out code);
            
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
