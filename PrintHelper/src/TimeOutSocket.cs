/*
 * Tests whether a TCP connection to an IPv4 endpoint can be opened within a timeout, then closes
 * it. Connect starts an asynchronous connect and blocks on a static event that CallBackMethod
 * signals when the attempt completes. That event is shared by every call.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PrintHelper
{
    public class TimeOutSocket
    {
        //接続処理の完了を通知するイベント
        static ManualResetEvent TimeoutObject = new ManualResetEvent(false);

 
        /// <summary>
        /// プリンターに接続できるか判定する
        /// </summary>
        public static bool Connect(IPEndPoint remoteEndPoint, int timeoutMSec)
        {
            bool bRet = false;
            // Clearing the event first keeps a signal left by an earlier call from ending the wait
            // at once.
            TimeoutObject.Reset();
            int pport = timeoutMSec;

            string address = Convert.ToString(remoteEndPoint.Address); 
            int port = remoteEndPoint.Port; 
            Socket socket = new Socket(AddressFamily.InterNetwork,
            //ソケットの作成。(アドレスファミリ/ソケットの種類/プロトコルの種類)
            SocketType.Stream, ProtocolType.Tcp);

            // 接続開始
            IAsyncResult ar = socket.BeginConnect(address, port, new AsyncCallback(CallBackMethod), socket);

            // タイムアウトかどうかの判定
            if (TimeoutObject.WaitOne(pport, false))
            {
                // The callback fires on failure as well as on success, so EndConnect decides which
                // happened by rethrowing any connect error.
                try
                {
                    socket.EndConnect(ar);
                    bRet = true;
                }
                catch (SocketException)
                {
                    bRet = false;
                }
            }
            else
            {
                // On timeout the attempt is still pending, and Close below ends it.
                bRet = false;
            }
            if (socket.Connected) { 
                socket.Shutdown(SocketShutdown.Both);
            }
            socket.Close();
            return bRet;
        }

        /// <summary>
        /// Only signals completion; the result is read in Connect.
        /// </summary>
        private static void CallBackMethod(IAsyncResult asyncresult)
        {
            TimeoutObject.Set();
        }
    }
}
