/*
 * An ApiModel response whose list holds entries with a table number, an integer timeout, a bill id
 * and an address string.
 */
using PelvaVia.Catering.Models.Common;
using System.Collections.Generic;

namespace PelvaVia.Catering.Models
{
    public class TimeoutReminderClassModel : ApiModel
    {
        public List<TimeoutReminderClass> list { get; set; }
    }

    public class TimeoutReminderClass
    {
        public string tableNo { get; set; }

        public int timeout { get; set; }

        public string billid { get; set; }

        public string addressIP { get; set; }
    }
}
