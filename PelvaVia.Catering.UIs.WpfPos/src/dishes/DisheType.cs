/*
 * Names the practice surcharge type 0, which charges per portion.
 */
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// 做法加价类型（practicetype）：0按份数，其他按称重数量
    /// </summary>
    public enum DisheType
    {
        Number = 0
    }
}
