namespace PelvaVia.Catering.Models
{
    /// <summary>
    /// 桌台状态. The values are the table status codes the server sends (TStatus):
    /// 0 free, 1 open, 2 pre-settled, 3 booked, 4 not in use (see Tables.ConvertToDeskClass and the POS table screen).
    /// The Chinese names are the same states under the names the table tile (WpfControls Desk) uses.
    /// </summary>
    public enum EumState
    {
        Free = 0,
        Occupy = 1,
        Recoverlist = 2,
        Booking = 3,
        Unmade = 4,

        空台 = Free,
        开台 = Occupy,
        结账 = Recoverlist,
        预定 = Booking,
        清洗 = Unmade
    }
}
