/*
 * Fifteen members numbered 0 to 14 in declared order, so Normal is the default value and inserting
 * one renumbers those after it.
 */
namespace PelvaVia.Catering.Models.SettleAccounts
{
    /// <summary>
    /// 交班窗口的打开方式（由打开交班窗口的地方传入）
    /// </summary>
    public enum HandOverType
    {
        Normal,
        StartWork,
        Sent,
        AcrossAShift,
        SingleShift,
        SingleOperation,
        CheckOut,
        CheckWorkBefore,
        HandOver,
        NewHandOver,
        OldHandOver,
        ReceptionShifts,
        TC_JB,
        ZDPD,
        下班交班
    }
}
