using System;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Runtime.InteropServices;

namespace PelvaVia.Catering.UIs.WpfPos._AppCode
{
    public class WindowsApiService
    {
        /// <summary>发送WindowsMessage讯息</summary>
        public void SendMessageToTerminalServiceAndPrintService()
        {
            try
            {
                // The terminal service is messaged only when its handle is known and positive.
                if (Global.ServiceWindow != null && Global.ServiceWindow.Pos_Handle > 0)
                {
                    WindowsApi.SendMessage(Global.ServiceWindow.Pos_Handle, WindowsApi.WinMsg, 1000, 101);
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("WindowsMessage-SendTerminal:", WindowsApi.WinMsg.ToString());
                }

                // The print service is found by its window title on every call; if no window has
                // that title, the message goes to whatever handle FindWindow returned.
                WindowsApi.SendMessage(WindowsApi.FindWindow(null, "品智打印服务"), WindowsApi.WinMsg, 1000, 101);
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("WindowsMessage-SendPrint:", WindowsApi.WinMsg.ToString());
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers never see an exception from this
                // method.
                PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog("WindowsMessage - SendMessageToTerminalServiceAndPrintService出错:", (((ex.Source + ex.InnerException) + ex.Message) + ex.StackTrace));
            }
        }

        /// <summary>
        /// 获取鼠标静止时间
        /// </summary>
        /// <returns>鼠标静止时间（毫秒）,=0没有动</returns>
        public long GetIdleTick()
        {
            LASTINPUTINFO vLastInputInfo;
            vLastInputInfo = new LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to be set to the struct size before the call.
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);
            if (!WindowsApi.GetLastInputInfo(ref vLastInputInfo))
            {
                // A failed query reads as zero, the same as no idle time.
                return 0;
            }

            // Both values are millisecond tick counts, so the difference is idle time; for
            // example, 90000 minus 60000 gives 30000 ms. TickCount goes negative after about
            // 24.9 days, so the difference is taken as unsigned 32-bit with wraparound.
            return unchecked((UInt32)Environment.TickCount - vLastInputInfo.dwTime);
        }
    }
}
