/*
 * Holds a list of selected BuyAgainDishes together with one maxCount value.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.Models.BuyAgainModel
{
    public class BuyAgainShow
    {
        public int maxCount;
        public List<BuyAgainDishes> selectDishes;
    }
}
