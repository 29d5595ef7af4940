/*
 * Gives names to the two integer values of a dish's package flag.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 菜品套餐标识（packageFlag）：0正常；1套餐
    /// </summary>
    public enum DishesPackFlag
    {
        Normal = 0,
        taocan = 1
    }
}
