using System;
using System.Runtime.InteropServices;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// 包含关于最后输入信息的信息（user32 GetLastInputInfo 的参数）。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LASTINPUTINFO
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
}
