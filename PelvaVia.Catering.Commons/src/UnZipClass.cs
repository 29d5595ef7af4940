/*
 * Decompresses GZip bytes into a new array and returns null instead of throwing on any failure.
 * Decompress hands a GZipStream to EtractBytesFormStream, which reads in blocks the size of the
 * compressed input until Read returns 0.
 */
using System;
using System.IO.Compression;
using System.IO;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// 解压缩操作字节流类
    /// </summary>
    public static class UnZipClass
    {
        /// <summary>
        /// 解压从socket端获取到的压缩字节流数据
        /// </summary>
        /// <param name="data">字节流数据</param>
        /// <returns>返回解压后的字节流数据或者null值</returns>
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                // A null input throws inside the try and yields null, as does data that is not
                // valid GZip.
                return EtractBytesFormStream(new GZipStream(new MemoryStream(data), CompressionMode.Decompress), data.Length);
            }
            catch
            {
                return null;
            }
        }

        //读取解压缩输出流
        public static byte[] EtractBytesFormStream(Stream zipStream, int dataBlock)
        {
            try
            {
                byte[] buf = null;
                int dataOffset = 0;
                while (true)
                {
                    // Each pass makes room for dataBlock more bytes after those already read. The
                    // final resize trims the array to exactly dataOffset bytes.
                    Array.Resize(ref buf, dataOffset + dataBlock + 1);
                    int read = zipStream.Read(buf, dataOffset, dataBlock);
                    if (read == 0)//如果读取完所有流数据直接跳出
                    {
                        break;
                    }
                    dataOffset += read;
                }
                Array.Resize(ref buf, dataOffset);
                return buf;
            }
            catch
            {
                return null;
            }
        }
    }
}
