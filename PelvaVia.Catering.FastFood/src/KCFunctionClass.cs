/*
 * Shared helpers: a millisecond timestamp string, and a static KC_GuaDan list that lives for the
 * whole process and is visible to every caller.
 */
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using static PelvaVia.Catering.Models.KCModelsClass;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Service.Common;

namespace PelvaVia.Catering.FastFood
{
    public static class KCFunctionClass
    {
        public static string GetTimestamp()
        {
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            // Milliseconds since the Unix epoch with the decimal point removed, so fractional
            // digits are appended, e.g. 1000.25 becomes "100025".
            return ts.TotalMilliseconds.ToString().Replace(".", "");
        }

        public static List<KC_GuaDan> KC_GuaDanList = new List<KC_GuaDan>();
    }
}
