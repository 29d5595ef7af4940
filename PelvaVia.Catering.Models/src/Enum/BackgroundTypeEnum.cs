namespace PelvaVia.Catering.Models.Enum
{
    /// <summary>
    /// 后台类型 beyond Public.BackgroundType's 0-2: 快餐2 and 小程序, whose dishes carry several
    /// materials (BasicsStaticInformationClass.GetToppinggroupsList); numbered after those three.
    /// </summary>
    public enum BackgroundTypeEnum
    {
        FastDish = 3,
        Small = 4
    }
}
