// Stands for the serial port of an electronic scale (建宇 TCS / 大华): it serves the bytes a scale
// would have sent, through the ISerialPortLike that PelvaVia.Catering.Commons.ComPortClass holds.
using PelvaVia.Catering.Commons;
using System;
using System.Text;

namespace PelvaVia.Catering.Stubs
{
    public class ScaleSerialPort : ISerialPortLike
    {
        private byte[] buffer;
        private int position;

        public ScaleSerialPort(string frames)
        {
            buffer = Encoding.UTF8.GetBytes(frames);
        }

        public bool IsOpen { get; private set; } = true;
        public int BytesToRead { get { return buffer.Length - position; } }

        public int Read(byte[] target, int offset, int count)
        {
            int n = Math.Min(count, BytesToRead);
            Array.Copy(buffer, position, target, offset, n);
            position += n;
            return n;
        }

        public void Close() { IsOpen = false; }
        public void Dispose() { IsOpen = false; }
    }
}
