/*
 * Identifies one dish in a trigger condition by its code, plus flavour variants in two forms: a
 * DuidBean list and a string array of duid values.
 */
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.Promotion.bean
{
    public class TriggerDataDishesBean
    {
        public String dishsno { get; set; } //规则触发条件中的菜品编码1
        public List<DuidBean> duidList { get; set; } // 多口味
        /// <summary>
        /// duid and duidList are separate storage. Setting one does not fill the other, so readers
        /// must know which form the data used.
        /// </summary>
        public String[] duid { get; set; }

        public String getDishsno()
        {
            return dishsno;
        }

        public void setDishsno(String dishsno)
        {
            this.dishsno = dishsno;
        }

        public List<DuidBean> getDuidList()
        {
            return duidList;
        }

        public void setDuidList(List<DuidBean> duidList)
        {
            this.duidList = duidList;
        }

        public String[] getDuid()
        {
            return duid;
        }

        public void setDuid(String[] duid)
        {
            this.duid = duid;
        }
    }
}
