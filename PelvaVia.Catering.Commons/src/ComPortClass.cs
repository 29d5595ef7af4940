using System;
using System.IO.Ports;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 串口类: the one serial port shared by the scale and the calling device.
    /// </summary>
    public static class ComPortClass
    {
        /// <summary>
        /// The open port; null before the first ComPort. Any ISerialPortLike can stand here.
        /// </summary>
        public static ISerialPortLike serialPort;

        /// <summary>
        /// 打开串口 (8 data bits, no parity, one stop bit); errMsg is empty on success.
        /// </summary>
        public static void ComPort(string portName, int baudRate, out string errMsg)
        {
            errMsg = "";
            try
            {
                SerialPort port = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
                port.Open();
                serialPort = new SerialPortAdapter(port);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
        }
    }

    /// <summary>
    /// What the code uses of a serial port.
    /// </summary>
    public interface ISerialPortLike : IDisposable
    {
        bool IsOpen { get; }
        int BytesToRead { get; }
        int Read(byte[] buffer, int offset, int count);
        void Close();
    }

    /// <summary>
    /// A System.IO.Ports.SerialPort as ISerialPortLike.
    /// </summary>
    public class SerialPortAdapter : ISerialPortLike
    {
        private readonly SerialPort port;

        public SerialPortAdapter(SerialPort port)
        {
            this.port = port;
        }

        public bool IsOpen { get { return port.IsOpen; } }
        public int BytesToRead { get { return port.BytesToRead; } }
        public int Read(byte[] buffer, int offset, int count) { return port.Read(buffer, offset, count); }
        public void Close() { port.Close(); }
        public void Dispose() { port.Dispose(); }
    }
}
