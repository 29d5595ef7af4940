/*
 * Dish reminder request for one table: the dish entries as strings, the employee and a type code.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class ReminderDishesRequestsClass
    {
        public string tableNo { get; set; }
        public List<string> list { get; set; }
        public string epNo { get; set; }
        public int type { get; set; }
    }
}
