using PelvaVia.Catering.Models.Requests;

namespace PelvaVia.Catering.Models.DishesModel
{
    /// <summary>
    /// Dish remark together with the id of its remark category.
    /// </summary>
    public class DishesRemarkViewModel
    {
        /// <summary>
        /// 备注Id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 备注名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 备注类别ID
        /// </summary>
        public int typeId { get; set; }
    }
}
