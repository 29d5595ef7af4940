using System;
using System.IO;

namespace PrintHelper
{
    /// <summary>
    /// Parallel-port printer, written as a device file (LPT1 on Windows, /dev/lp0 elsewhere).
    /// </summary>
    public class LPTPrinter
    {
        private string portName;
        private FileStream stream;

        public LPTPrinter(string aPortName)
        {
            portName = aPortName;
        }

        /// <summary>Opens the port; aReadStatus also opens it for reading the status.</summary>
        public bool Open(string aPortName, bool aReadStatus)
        {
            portName = aPortName;
            try
            {
                stream = new FileStream(portName, FileMode.Open, aReadStatus ? FileAccess.ReadWrite : FileAccess.Write);
                return true;
            }
            catch (Exception)
            {
                stream = null;
                return false;
            }
        }

        /// <summary>Ready when the port is open and takes data, Closed otherwise.</summary>
        public LptPrinterStatus ReadPrintStatus()
        {
            return stream != null && stream.CanWrite ? LptPrinterStatus.Ready : LptPrinterStatus.Closed;
        }

        public bool Write(byte[] aData)
        {
            if (stream == null) return false;
            try
            {
                stream.Write(aData, 0, aData.Length);
                stream.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Close()
        {
            if (stream != null) stream.Close();
            stream = null;
        }
    }
}
