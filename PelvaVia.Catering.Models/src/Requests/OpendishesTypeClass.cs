/*
 * Dish category query: an all flag, the table number, report category names and an optional type
 * code.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
	public class OpendishesTypeClass
	{
		public int isAll { get; set; }
		public string tableNo { get; set; }
		public List<string> reportCategoryList { get; set; }
        public int type { get; set; }//查询包间父菜品 2 的时候需要传
	}
}
