/*
 * Carries print tasks between machines over TCP port 18082. NetMsgClient clears PrintData on a
 * cloned task, serializes it with BinaryFormatter and prefixes a six-digit zero-padded ASCII
 * length; NetMessageSrv accepts connections asynchronously, reads one such frame per connection,
 * restores the task through PrintTaskBinder, answers "OK" or "Error" and passes accepted tasks to
 * the parent form's pt.AddReceiveTask. StartWatcher runs NetWatcher on its own thread; accept and
 * receive callbacks then run on thread-pool threads and share the log writer and listening socket.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using PrintHelper;
using Common.Utils;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows.Forms;
namespace WinPrintSrv
{
    /// <summary>
    /// 发送系统消息类
    /// </summary>
    public class NetMessageSrv
    {
        /// <summary>
        /// SendMessage 动态链接库 导入函数
        /// </summary>
        /// <param name="hWnd">返回 32 位值指定要接收消息的窗口</param>
        /// <param name="msg">指定消息</param>
        /// <param name="wParam">指定附加的消息专用信息</param>
        /// <param name="lParam">指定附加的消息专用信息</param>
        /// <returns>long 指定专用信息</returns>
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Unicode)]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// PostMessage 动态链接库 导入函数
        /// </summary>
        /// <param name="hWnd">返回 32 位值指定要接收消息的窗口</param>
        /// <param name="msg">指定消息</param>
        /// <param name="wParam">指定附加的消息专用信息</param>
        /// <param name="lParam">指定附加的消息专用信息</param>
        /// <returns>long 指定专用信息</returns>
        [DllImport("user32.dll", EntryPoint = "PostMessageA", CharSet = CharSet.Unicode)]
        public static extern int PostMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Unicode)]
        internal static extern IntPtr PostMessage(IntPtr hwnd, int msg, IntPtr wParam, string lParam);

        [DllImport("Netapi32", CharSet = CharSet.Unicode)]
        public extern static int NetMessageBufferSend(string servername, string fromname, string msgname, string buf, int buflen);

        [DllImport("Netapi32", CharSet = CharSet.Unicode)]
        public extern static int NetMessageBufferSend(string servername, string fromname, string msgname, byte[] buf, int buflen);


        public List<string> WatchingClients = new List<string>();
        /// <summary>
        /// Must match the port NetMsgClient connects to, which ConnectToSrv sets separately.
        /// </summary>
        private int listerPort = 18082;
        private FrmMain _parentWin = null;
        private Thread WatcherThread = null;
        private Socket _svrSock = null;
        public bool isStart = false;
        /// <summary>
        /// Only its length is used: each accepted connection gets its own buffer of this size,
        /// capping a frame at 990240 bytes, a 990234-byte payload.
        /// </summary>
        private byte[] msgBuff = new byte[990240];
        private byte[] SendMsgBuff = new byte[100];
        StreamWriter m_LogSW = null;
        public NetMessageSrv(FrmMain aParentWin)
        {
            _parentWin = aParentWin;
            WatcherThread = new Thread(NetWatcher);
            // Opens one log file per construction, named by the hour it was created; the log
            // folder must already exist or the constructor throws.
            m_LogSW = new StreamWriter(String.Format(Application.StartupPath + "\\log\\NetLog{0}.txt", DateTime.Now.ToString("yyyy-MM-dd-HH")));
        }

        /// <summary>
        /// The flag is read right after the thread starts, before NetWatcher may have bound the
        /// socket, so it can be false even when listening succeeds; a Thread starts only once, so a
        /// second call on the same instance throws.
        /// </summary>
        public bool StartWatcher()
        {
            this.WatcherThread.Start();
            return isStart;
        }

        public void StopWatcher()
        {
            try
            {
                isStart = false;
                if (this.WatcherThread.IsAlive) this.WatcherThread.Abort();
                if (this._svrSock != null)
                {
                    this._svrSock.Shutdown(SocketShutdown.Both);
                    this._svrSock.Close();
                    this._svrSock = null;
                }
            }
            catch { }
        }

        public void NetWatcher()
        {
            if (isStart)
            {
                return;
            }

            this._svrSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            this._svrSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 5000);
            this._svrSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);


            // Listens on every local IPv4 address; a port already in use makes Bind throw, which
            // is logged and leaves isStart false.
            IPEndPoint ie = new IPEndPoint(IPAddress.Any, listerPort);

            try
            {
                this._svrSock.Bind(ie);
                this._svrSock.Listen(10);
                this._svrSock.BeginAccept(new AsyncCallback(OnConnectRequest), this._svrSock);
                m_LogSW.WriteLine("TcpWatcher Start OK!");
                m_LogSW.Flush();
                isStart = true;
            }
            catch
            {
                m_LogSW.WriteLine("TcpWatcher Start faile!");
                m_LogSW.Flush();
            }
        }
        private void OnConnectRequest(IAsyncResult ar)
        {
            Socket svrSock = (Socket)ar.AsyncState;
            try
            {
                Socket clntSock = svrSock.EndAccept(ar);
                m_LogSW.WriteLine(String.Format("{1} Client {0}, joined", clntSock.RemoteEndPoint, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))); m_LogSW.Flush();
                // A fresh buffer per client keeps concurrent receives apart; it travels with the
                // socket in the state array.
                byte[] clntBuff = new byte[msgBuff.Length];
                clntSock.BeginReceive(clntBuff, 0, clntBuff.Length, SocketFlags.None, new AsyncCallback(OnRecievedData), new object[] { clntSock, clntBuff });
            }
            catch
            {
                m_LogSW.WriteLine("OnConnectRequest faile!"); m_LogSW.Flush();
            }
            finally
            {
                // Re-arms the accept in finally, so one failed accept does not stop the listener.
                svrSock.BeginAccept(new AsyncCallback(OnConnectRequest), svrSock);
            }
        }

        private void OnRecievedData(IAsyncResult ar)
        {
            object[] state = (object[])ar.AsyncState;
            Socket clntSock = (Socket)state[0];
            byte[] msgBuff = (byte[])state[1];
            try
            {
                int buffLen = clntSock.EndReceive(ar);
                // Reads synchronously until the frame is complete: below 6 bytes the header is
                // incomplete, otherwise header number plus 6 is the full length. E.g. header
                // "000120" needs 126 bytes, so after a first read of 50 it loops until 126 arrive,
                // the peer closes or the buffer fills. A non-numeric header makes Convert.ToInt32
                // throw into the catch.
                while (buffLen > 0 && buffLen < msgBuff.Length && (buffLen < 6 || Convert.ToInt32(Encoding.Default.GetString(msgBuff, 0, 6)) + 6 > buffLen))
                {
                    int n = clntSock.Receive(msgBuff, buffLen, msgBuff.Length - buffLen, SocketFlags.None);
                    if (n <= 0) break;
                    buffLen += n;
                }
                if (buffLen > 6)
                {
                    string szMsg = Encoding.Default.GetString(msgBuff, 0, 6);
                    // The byte count must equal the declared length exactly; extra bytes, or a
                    // declared length above 990234 that can never fit the buffer, get an "Error"
                    // reply.
                    if (Convert.ToInt32(szMsg) + 6 == buffLen)
                    {
                        byte[] databuf = new byte[buffLen - 6];
                        for (int i = 0; i < (buffLen - 6); i++)
                        {
                            databuf[i] = msgBuff[i + 6];
                        }
                        // PrintTaskBinder limits which types the payload may contain; any other
                        // type throws SerializationException, which the catch logs without
                        // replying.
                        PrintTask msg = (PrintTask)new BinaryFormatter { Binder = new PrintTaskBinder() }.Deserialize(new MemoryStream(databuf));
                        if (msg != null)
                        {
                            // "OK" goes back before the flags are set and the task is queued, so
                            // the sender's success means the frame was decoded, not that queuing
                            // finished.
                            clntSock.Send(Encoding.Default.GetBytes("OK"));
                            msg.isTraned = true;
                            msg.isSended = false;
                            msg.isFinished = PrintStatus.转发中;
                            _parentWin.pt.AddReceiveTask(msg);
                            m_LogSW.WriteLine("{2}添加转发任务 {0},data[{1}]", clntSock.RemoteEndPoint, msg.TaskID, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); m_LogSW.Flush();
                        }
                        else
                        { 
                            clntSock.Send(Encoding.Default.GetBytes("Error"));                            
                        }
                        databuf = null;
                    }
                    else 
                    { 
                        clntSock.Send(Encoding.Default.GetBytes("Error"));                        
                        m_LogSW.WriteLine("{2} 接收数据错误 {0},data[{1}]", clntSock.RemoteEndPoint, buffLen, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); m_LogSW.Flush();
                    }
                }
                else
                {
                    m_LogSW.WriteLine("{1} disconnect from server {0},no data", clntSock.RemoteEndPoint, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")); m_LogSW.Flush();
                }
                NetPrinter.SafeClose(clntSock);
            }
            catch(Exception e)
            {
                m_LogSW.WriteLine("{2} OnRecievedData from server {0},{1}", clntSock.RemoteEndPoint, e.Message + e.StackTrace, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                m_LogSW.Flush();
            }
        }
    }


    class NetMsgClient
    {
        /// <summary>
        /// Accepts only an IP literal; anything IPAddress.Parse rejects, such as a host name, sets
        /// ComPrinter.errlog and returns false without connecting.
        /// </summary>
        public static bool ConnectToSrv(string serverIpOrName, PrintTask msg)
        {
            IPAddress ip = null;
            try
            {
                ip = IPAddress.Parse(serverIpOrName);
            }
            catch(Exception e)
            {
                PrintHelper.ComPrinter.errlog = e.Data + "--" + e.InnerException + "--" + e.Message + e.StackTrace;
                ip = null;
            }

            if (ip != null)
            {
                return ConnectToSrv(ip, msg);
            }
            else
            {
                PrintHelper.ComPrinter.errlog = "xxx.xxx.xxx.xxx";
                return false;
            }
        }

        public static bool ConnectToSrv(IPAddress serverIp, PrintTask msg)
        {
            bool rtn = false;
            int listerPort = 18082;
            IPEndPoint clntSrv = new IPEndPoint(serverIp, listerPort);
            
            TimeOutSocketA tos = new TimeOutSocketA();
            // If tos.Connect returns false within the 5000 ms argument, nothing is sent and false
            // is returned; the task itself goes over a second socket opened below.
            if (tos.Connect(clntSrv, 5000))
            {
                
                PrintTask sendPtask = msg.Clone();
                sendPtask.PrintData.Clear();
                byte[] srvTask = RegisterSeriale.ToBin(sendPtask);
                // Six zero-padded digits, e.g. 1234 bytes gives "001234", matching the server's
                // 6-byte header; the receiver accepts payloads up to 990234 bytes.
                byte[] srvLen = Encoding.Default.GetBytes(srvTask.Length.ToString("000000"));
                byte[] allData = new byte[srvTask.Length + 6];
                srvLen.CopyTo(allData, 0);
                srvTask.CopyTo(allData, 6);

            
                // PublicClass.mComputerIP must parse as an IP; port 0 lets the system pick the
                // source port while traffic leaves from that address. A parse or bind failure here
                // is outside the try and reaches the caller.
                IPAddress localIP = IPAddress.Parse(PublicClass.mComputerIP);
                Socket svrSock1 = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                svrSock1.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 5000);
                svrSock1.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 5000);
                //绑定本机地址发送数据
                svrSock1.Bind(new IPEndPoint(localIP, 0));
                try
                {
                    svrSock1.Blocking = true;
                    svrSock1.Connect(clntSrv);
                    svrSock1.Send(allData);
                    // Waits 300 ms, then reads at most 10 bytes; only the exact text "OK" counts
                    // as success, so "Error", a timeout or a partial read give false.
                    System.Threading.Thread.Sleep(300);
                    byte[] recvData = new byte[10];
                    int recvLen = svrSock1.Receive(recvData);
                    string outputMsg = Encoding.Default.GetString(recvData, 0, recvLen);
                    if (outputMsg == "OK") rtn = true; else rtn = false;
                    System.Threading.Thread.Sleep(200);
                    NetPrinter.SafeClose(svrSock1);
                }
                catch
                {
                    rtn = false;
                }
                finally
                {
                    NetPrinter.SafeClose(svrSock1);
                }
            }
            return rtn;
        }
    }

    /// <summary>
    /// 转发任务只还原 NetMsgClient 发送的打印任务所含的类型，其它类型一律拒绝
    /// </summary>
    class PrintTaskBinder : SerializationBinder
    {
        /// <summary>
        /// Lists the types the forwarded PrintTask graph may contain; a serializable PrintTask
        /// field of any other type makes receiving fail until that type is added here.
        /// </summary>
        private static readonly Type[] taskTypes = { typeof(PrintTask), typeof(PrintStatus), typeof(Guid), typeof(List<byte[]>), typeof(byte[][]), typeof(byte[]) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type type in taskTypes)
            {
                // Matches on full type name and simple assembly name, so version, culture and
                // public key token in assemblyName are ignored.
                if (type.FullName == typeName && type.Assembly.GetName().Name == new System.Reflection.AssemblyName(assemblyName).Name)
                {
                    return type;
                }
            }
            throw new SerializationException(typeName);
        }
    }
}
