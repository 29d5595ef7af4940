/*
 * Posts a dish-return request under the class name dishback. backDishesBizContent nests a list of
 * backDishesListItem, each serialized as an object with dishesNo, count and remark.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class dishback : BaseApi
    {
        public class backDishesListItem 
        {
            public string dishesNo { get; set; }
            public double count { get; set; }
            public string remark { get; set; }
        }
        public class backDishesBizContent
        {
            public int isAll { get; set; }
            public string tableNo { get; set; }
            /// <summary>
            /// When this list is left null, as ZSA leaves it, default Newtonsoft settings still
            /// write the key with a JSON null value.
            /// </summary>
            public List<backDishesListItem> backDishesList { get; set; }
            public string backUser { get; set; }
            public string grantUser { get; set; }
        }

        public bool post(backDishesBizContent bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
