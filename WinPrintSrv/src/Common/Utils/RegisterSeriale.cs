/*
 * Converts objects to and from BinaryFormatter bytes, either in memory or in a file, with
 * surrogate overloads that register one ISerializationSurrogate for a single type under
 * StreamingContextStates.All. Each call builds its own formatter, so calls share no state. Data
 * must be read back with the matching overload: bytes written with a surrogate for a type need the
 * same surrogate when read, and the file overloads hold the same bytes the byte-array overloads
 * return. NetMsgClient uses the plain byte-array ToBin to frame print tasks for the network.
 */
using System;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Common.Utils
{
   public class RegisterSeriale
    {
        /// <summary>
        /// Reads the whole file into memory before deserializing, so the file is not held open
        /// during Deserialize; a missing file or a bad stream surfaces as the exception rethrown by
        /// the catch.
        /// </summary>
        public static object FromBin(string filename)
        {
            object returnObject = null;
            try
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                MemoryStream mStream = new MemoryStream(File.ReadAllBytes(filename));
                returnObject = bFormatter.Deserialize(mStream);
                GC.SuppressFinalize(bFormatter);                
            }
            catch (Exception err)
            {
                throw err;
            }
            return returnObject;
        }        
        /// <summary>
        /// 序列到文件
        /// </summary>
        /// <param name="filename">要存储的文件名</param>
        /// <param name="obj">要存储的对象</param>
        public static void ToBin(string filename, object obj)
        {
            // Serialization runs into a MemoryStream before the file is opened, so if Serialize
            // throws, an existing file is not truncated; FileMode.Create replaces it only once the
            // bytes are ready.
            try
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                MemoryStream mStream = new MemoryStream();
                bFormatter.Serialize(mStream, obj);
                FileStream fStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
                BinaryWriter binWriter = new BinaryWriter(fStream);
                // Both the data and its length come from mStream.ToArray(), so the whole
                // serialized buffer is written in one call.
                binWriter.Write(mStream.ToArray(), 0, mStream.ToArray().Length);
                binWriter.Flush();
                binWriter.Close();
                fStream.Close();
                GC.SuppressFinalize(bFormatter);
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// Pairs with FromBin(byte[]); the returned array is exactly the formatter output, with no
        /// length prefix added.
        /// </summary>
        public static byte[] ToBin(object obj)
        {            
            BinaryFormatter bFormatter = new BinaryFormatter();
            MemoryStream mStream = new MemoryStream();
            bFormatter.Serialize(mStream, obj);
            GC.SuppressFinalize(bFormatter);
            return mStream.ToArray();            
        }
        public static object FromBin(byte[] data)
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            MemoryStream mStream = new MemoryStream(data);
            object returnObject = bFormatter.Deserialize(mStream);
            GC.SuppressFinalize(bFormatter);
            return returnObject;
        }

        /// <summary>
        /// 序列化文件（使用自定义代理）
        /// </summary>
        /// <param name="filename">要存储的文件名</param>
        /// <param name="obj">要存储的对象</param>
        public static void ToBin(string filename, object obj, ISerializationSurrogate surrogate, Type objectType)
        {
            // The surrogate is consulted only for instances of objectType; other types in the
            // graph use normal serialization.
            IFormatter binaryFormatter = new BinaryFormatter();
            SurrogateSelector ss = new SurrogateSelector();
            ss.AddSurrogate(objectType, new StreamingContext(StreamingContextStates.All), surrogate);
            binaryFormatter.SurrogateSelector = ss;
            MemoryStream mStream = new MemoryStream();
            binaryFormatter.Serialize(mStream, obj);
            FileStream fStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            BinaryWriter binWriter = new BinaryWriter(fStream);
            binWriter.Write(mStream.ToArray(), 0, mStream.ToArray().Length);
            binWriter.Flush();
            binWriter.Close();
            fStream.Close();
            GC.SuppressFinalize(binaryFormatter);
        }     
        /// <summary>
        /// Must be given the same surrogate and objectType used by the writing ToBin, since the
        /// surrogate's SetObjectData rebuilds those instances.
        /// </summary>
        public static object FromBin(string filename, ISerializationSurrogate surrogate, Type objectType)
        {
            IFormatter binaryFormatter = new BinaryFormatter();
            SurrogateSelector ss = new SurrogateSelector();
            ss.AddSurrogate(objectType, new StreamingContext(StreamingContextStates.All), surrogate);
            binaryFormatter.SurrogateSelector = ss;
            MemoryStream mStream = new MemoryStream(File.ReadAllBytes(filename));
            object obj = binaryFormatter.Deserialize(mStream);
            mStream.Close();
            mStream.Dispose();
           
            GC.Collect();
            GC.SuppressFinalize(binaryFormatter);
            return obj;
        }
        /// <summary>
        /// In-memory form of the surrogate ToBin; its output can be read by FromBin(byte[],
        /// surrogate, objectType).
        /// </summary>
        public static byte[] ToBin(object obj, ISerializationSurrogate surrogate, Type objectType)
        {
            IFormatter binaryFormatter = new BinaryFormatter();
            SurrogateSelector ss = new SurrogateSelector();
            ss.AddSurrogate(objectType, new StreamingContext(StreamingContextStates.All), surrogate);
            binaryFormatter.SurrogateSelector = ss;
            MemoryStream mStream = new MemoryStream();
            binaryFormatter.Serialize(mStream, obj);            
            GC.SuppressFinalize(binaryFormatter);
            return mStream.ToArray();
        }
        /// <summary>
        /// Reads straight from the given array through a MemoryStream, which is closed after
        /// Deserialize before the result is returned.
        /// </summary>
        public static object FromBin(byte[] obj, ISerializationSurrogate surrogate, Type objectType)
        {
            IFormatter binaryFormatter = new BinaryFormatter();
            SurrogateSelector ss = new SurrogateSelector();
            ss.AddSurrogate(objectType, new StreamingContext(StreamingContextStates.All), surrogate);
            binaryFormatter.SurrogateSelector = ss;
            MemoryStream mStream = new MemoryStream(obj);
            object objDeserializeObj = binaryFormatter.Deserialize(mStream);
            mStream.Close();
            mStream.Dispose();
            GC.Collect();
            GC.SuppressFinalize(binaryFormatter);
            return objDeserializeObj;
        }
    }
}
