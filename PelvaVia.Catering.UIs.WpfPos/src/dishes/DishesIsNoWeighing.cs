/*
 * Names the isNoWeighing values: 0 is unweighed and 1 is weighed.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 菜品是否称重（isNoWeighing）：0不称重；1称重
    /// </summary>
    public enum DishesIsNoWeighing
    {
        NoWeigh = 0,
        Weigh = 1
    }
}
