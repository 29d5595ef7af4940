/*
 * Holds four strings for one dish row, so Count and Date arrive as text rather than as numbers or
 * dates.
 */
namespace PelvaVia.Catering.Models
{
    public class BackCheckOutDishViewModel
    {
        public string DishName { get; set; }
        public string Count { get; set; }
        public string Date { get; set; }
        public string UserName { get; set; }
    }
}
