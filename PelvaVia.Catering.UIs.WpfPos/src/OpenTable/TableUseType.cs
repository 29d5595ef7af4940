namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// 台位使用状态（BillTableUsing 的 useflag）：2工牌上锁；3台位全部上锁（多人）；1工牌解锁；0全部解锁
    /// </summary>
    public enum TableUseType
    {
        全部解锁 = 0,
        工牌上锁 = 2
    }
}
