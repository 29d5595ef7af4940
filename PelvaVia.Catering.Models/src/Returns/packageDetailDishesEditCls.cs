/*
 * Plain instance holder for a dish id, unit id and rpdid plus remark and remarkTemp text.
 */
namespace PelvaVia.Catering.Models.Returns
{
   public class packageDetailDishesEditCls
    {
        public int dishesId { get; set; }

        public int dnId { get; set; }

        public int rpdid { get; set; }

        public string remark { get; set; }

        public string remarkTemp { get; set; }

    }
}
