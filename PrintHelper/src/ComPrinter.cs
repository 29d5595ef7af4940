/*
 * Drives a printer on a serial port. The constructor opens the port, the Write overloads send raw
 * bytes, and each status method sends a query command and maps the single reply byte to a
 * NetPrinterStatus. Every operation first checks IsOpen, so a port that failed to open makes
 * writes return false and status calls return Closed. Exceptions are caught, and their message
 * goes into the shared static errlog.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace PrintHelper
{
    /// <summary>
    /// Serial-port (COM) printer: opens the port on construction, writes print data and reads the
    /// ESC/POS real-time status.
    /// </summary>
    public class ComPrinter : IDisposable
    {
        /// <summary>Last error text of a port operation (the forwarding listener writes here too).</summary>
        public static string errlog = "";

        private SerialPort port;

        public ComPrinter(string aPortName, int aBaudRate)
        {
            try
            {
                // Any failure here is caught and only recorded in errlog. The object is still
                // built, and IsOpen then reports false.
                port = new SerialPort(aPortName, aBaudRate, Parity.None, 8, StopBits.One);
                // ReadByte in Query waits at most 1000 ms for a reply before it throws, and Query
                // turns that into -1.
                port.ReadTimeout = 1000;
                port.WriteTimeout = 4000;
                port.Open();
            }
            catch (Exception e)
            {
                errlog = e.Message;
            }
        }

        private bool IsOpen { get { return port != null && port.IsOpen; } }

        public bool Write(byte[] aData)
        {
            if (!IsOpen) return false;
            try
            {
                port.Write(aData, 0, aData.Length);
                return true;
            }
            catch (Exception e)
            {
                errlog = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes one block (the status flag and factory ID the callers pass change nothing here).
        /// </summary>
        public bool Write(byte[] aData, bool aCanGetStatus, int aPrinterFactoryID)
        {
            return Write(aData);
        }

        public bool Write(List<byte[]> aData, bool aCanGetStatus, int aPrinterFactoryID)
        {
            // Stops at the first failed block; blocks before it have already been sent.
            foreach (byte[] block in aData)
                if (!Write(block, aCanGetStatus, aPrinterFactoryID)) return false;
            return true;
        }

        private int Query(byte[] aCommand)
        {
            // -2 means the port is not open and -1 a failed exchange; the status methods map these
            // to Closed and Unknown.
            if (!IsOpen) return -2;
            try
            {
                // Drops bytes already waiting, so an earlier unread byte is not taken as the reply
                // to this command.
                port.DiscardInBuffer();
                port.Write(aCommand, 0, aCommand.Length);
                return port.ReadByte();
            }
            catch (Exception e)
            {
                errlog = e.Message;
                return -1;
            }
        }

        /// <summary>DLE EOT 2 / DLE EOT 4 as NetPrinter.GetPrinterStatSync reads them.</summary>
        public NetPrinterStatus GetPrinterStat()
        {
            int cause = Query(new byte[] { 0x10, 0x04, 0x02 });
            if (cause == -2) return NetPrinterStatus.Closed;
            if (cause < 0) return NetPrinterStatus.Unknown;
            // Checks run in order, so a reply of 0x44 gives CoverOpen, not Error. The paper query
            // is sent only when neither bit is set.
            if ((cause & 0x04) != 0) return NetPrinterStatus.CoverOpen;
            if ((cause & 0x40) != 0) return NetPrinterStatus.Error;
            int paper = Query(new byte[] { 0x10, 0x04, 0x04 });
            if (paper < 0) return NetPrinterStatus.Unknown;
            // Paper is empty on bit 0x20 of the first reply or on both 0x20 and 0x40 of the
            // second; 0x60 gives PaperEmpty, while 0x20 alone gives Ready.
            if ((cause & 0x20) != 0 || (paper & 0x60) == 0x60) return NetPrinterStatus.PaperEmpty;
            return NetPrinterStatus.Ready;
        }

        /// <summary>4000 series: DLE EOT 1 (0x08 offline) before GetPrinterStat.</summary>
        public NetPrinterStatus GetPrinterStat4000()
        {
            int state = Query(new byte[] { 0x10, 0x04, 0x01 });
            if (state == -2) return NetPrinterStatus.Closed;
            if (state < 0) return NetPrinterStatus.Unknown;
            if ((state & 0x08) != 0) return NetPrinterStatus.Offline;
            return GetPrinterStat();
        }

        /// <summary>芯烨/佳博 label printers: ESC ! ? as NetPrinter.GetPrinterStatBqJB reads it.</summary>
        public NetPrinterStatus GetPrinterStatXprinter()
        {
            int st = Query(new byte[] { 0x1B, 0x21, 0x3F });
            if (st == -2) return NetPrinterStatus.Closed;
            if (st < 0) return NetPrinterStatus.Unknown;
            if (st == 0) return NetPrinterStatus.Ready;
            // Any nonzero reply is a fault. 0x05 gives CoverOpen because 0x01 is tested first, and
            // 0x02 falls through to Error.
            if ((st & 0x01) != 0) return NetPrinterStatus.CoverOpen;
            if ((st & 0x04) != 0) return NetPrinterStatus.PaperEmpty;
            return NetPrinterStatus.Error;
        }

        public void Dispose()
        {
            try
            {
                if (IsOpen) port.Close();
            }
            catch (Exception e)
            {
                errlog = e.Message;
            }
            if (port != null) port.Dispose();
            // Clearing the field makes later calls see the port as closed instead of using a
            // disposed object.
            port = null;
        }
    }
}
