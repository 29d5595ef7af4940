using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PrintHelper
{
    /// <summary>
    /// Connect test with a time limit, one instance per attempt: true when a TCP connection to the
    /// end point is made within the given milliseconds (the connection is closed again).
    /// </summary>
    public class TimeOutSocketA
    {
        private ManualResetEvent timeoutObject = new ManualResetEvent(false);
        private bool isConnected = false;

        public bool Connect(IPEndPoint remoteEndPoint, int timeoutMSec)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.BeginConnect(remoteEndPoint, new AsyncCallback(CallBackMethod), socket);
                timeoutObject.WaitOne(timeoutMSec, false);
                return isConnected;
            }
            finally
            {
                if (socket.Connected) socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
        }

        private void CallBackMethod(IAsyncResult asyncresult)
        {
            try
            {
                Socket socket = (Socket)asyncresult.AsyncState;
                socket.EndConnect(asyncresult);
                isConnected = true;
            }
            catch (Exception)
            {
                isConnected = false;
            }
            finally
            {
                timeoutObject.Set();
            }
        }
    }
}
