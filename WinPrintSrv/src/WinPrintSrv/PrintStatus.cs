/*
 * Print status codes with explicit, fixed integer values.
 */
namespace WinPrintSrv
{
    public enum PrintStatus
    {
        重试 = -2,
        失败 = -1,
        等待 = 0,
        成功 = 1,
        转发成功 = 2,
        已转发 = 3,
        /// <summary>
        /// No member uses 4.
        /// </summary>
        转发中 = 5,
        本次打印失败 = 100
    }
}
