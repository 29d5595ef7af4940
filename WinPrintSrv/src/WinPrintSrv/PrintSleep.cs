/*
 * Holds process-wide print timing and line-feed settings as static fields; the two interval values
 * are exposed both as public fields and as properties reading and writing those same fields, so a
 * change through either is seen everywhere.
 */
namespace WinPrintSrv
{
    public class PrintSleep
    {
        /// <summary>
        /// 打印机状态获取线程时间间隔
        /// </summary>
        public static int _ReadPrinterInfoTime = 502;
        public static int ReadPrinterInfoTime
        {
            set
            {
                _ReadPrinterInfoTime = value; 
            }
            get
            {
                return _ReadPrinterInfoTime;
            }
        }
        /// <summary>
        /// 分配任务线程的时间
        /// </summary>
        public static int _AllotPrinterTaskTime = 503;
        public static int AllotPrinterTaskTime
        {
            set
            {
                _AllotPrinterTaskTime = value;
            }
            get
            {
                return _AllotPrinterTaskTime;
            }
        }
        /// <summary>
        /// 打印头空行
        /// </summary>
        public static int DrivePrintHeadLineFeed = 0;
        /// <summary>
        /// Like DrivePrintHeadLineFeed, these start at 0 and have no range checks.
        /// </summary>
        public static int DrivePrintTailLineFeed = 0;
        public static int DrivePrintContentCount = 0;
       
    }
}
