/*
 * Sold-out request for one dish: the button pressed, two string values, the employee, the reason,
 * the affected stall ids and the sold-out type.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.Requests
{
    public class SaleOffRequests
    {
        public int dishesid { get; set; }//菜品ID
        public int guqingflag { get; set; }//which操作按钮
        public string value { get; set; }
        public string value2 { get; set; }
        public string epno { get; set; }
        public string guqingMsg { get; set; }//沽清原因
        public List<int> dnids { get; set; }//档口数组
        public int guqingtype { get; set; }//1：当前沽清 2:永久售罄 0：档期沽清 3：加料售罄 4:做法售罄
    }
}
