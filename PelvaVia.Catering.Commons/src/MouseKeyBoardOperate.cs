using System;
using System.Runtime.InteropServices;

namespace PelvaVia.Catering.Commons
{
    public static class MouseKeyBoardOperate
    {

        #region 用DLL提供的方法
        //以下部分为内部方法
        /// <summary>
        /// 此函数检索自最后用户输入之后经过的毫秒数，包括键盘和鼠标输入。
        /// </summary>
        /// <param name="plii">指向包含最后输入信息的结构的指针。</param>
        /// <returns>如果函数成功，则返回值是非零值。</returns>
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        #region LASTINPUTINFO结构
        /// <summary>
        /// 包含关于最后输入信息的信息。
        /// </summary>
        struct LASTINPUTINFO
        {
            /// <summary>
            /// 结构的大小，以字节为单位。
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;

            /// <summary>
            /// 最后输入的时间。
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
        }
        #endregion
        #endregion

        /// <summary>
        /// 获得最后一次输入动作到当前的时间，单位为秒。
        /// </summary>
        /// <returns></returns>
        public static Int64 GetLastInputTime()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();

            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);

            // Returns 0 seconds idle when the call fails, the same as just-active input.
            if (!GetLastInputInfo(ref vLastInputInfo)) return 0;

            // TickCount wraps after about 24.9 days and goes negative, so the difference is
            // taken as unsigned 32-bit with wraparound; for example 65000 - 5000 gives 60 seconds.
            return unchecked((UInt32)Environment.TickCount - vLastInputInfo.dwTime) / 1000;
        }
    }
}
