/*
 * Declares User32 P/Invoke entry points for finding a top-level window by class or title, sending
 * it a message and reading the time of the last user input, plus a message constant.
 */
using System;
using System.Runtime.InteropServices;

namespace PelvaVia.Catering.UIs.WpfPos
{
    public class WindowsApi
    {
        public const Int32 WinMsg = 1282;

        /// <summary>
        /// The handle comes back as an int, and 0 means no window matched.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        // 用来处理消息。参数：窗口句柄，要发送的消息常数，范围1-1024，消息的第一个参数，第二个消息附加参数
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);



        /// <summary>
        /// 获取最后一次输入时间，用于判断电脑无操作时间
        /// </summary>
        /// <param name="plii"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
    }
}
