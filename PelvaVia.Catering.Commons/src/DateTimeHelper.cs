/*
 * Computes current Unix timestamps in milliseconds and seconds by subtracting a fixed UTC epoch
 * from the current UTC time. It also sets the Windows local clock from a DateTime through
 * kernel32's SetLocalTime and a matching SYSTEMTIME struct.
 */
using System;
using System.Runtime.InteropServices;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 时间帮助类
    /// </summary>
    public static class DateTimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 当前Unix时间戳（毫秒）
        /// </summary>
        public static long GetTimeStamp()
        {
            // The cast truncates: 1500.7 elapsed milliseconds give 1500.
            return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 当前Unix时间戳（秒）
        /// </summary>
        public static long GetTimeStampForSeconds()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Sequential layout with the fields in this order mirrors the Win32 SYSTEMTIME struct, so
        /// reordering the fields would corrupt the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// 按服务器时间设置本机时间 (the login answer's datetime)
        /// </summary>
        public static bool SetLocalTime(DateTime dt)
        {
            // The DateTime's parts are copied as they stand with no Kind conversion, and Windows
            // reads them as local time. DayOfWeek maps directly because both start with Sunday as
            // 0.
            SYSTEMTIME st = new SYSTEMTIME
            {
                wYear = (ushort)dt.Year,
                wMonth = (ushort)dt.Month,
                wDayOfWeek = (ushort)dt.DayOfWeek,
                wDay = (ushort)dt.Day,
                wHour = (ushort)dt.Hour,
                wMinute = (ushort)dt.Minute,
                wSecond = (ushort)dt.Second,
                wMilliseconds = (ushort)dt.Millisecond
            };
            // On false, Marshal.GetLastWin32Error gives the reason because SetLastError is set.
            return SetLocalTime(ref st);
        }
    }
}
