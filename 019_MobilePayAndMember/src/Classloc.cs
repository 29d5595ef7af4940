using System.IO;
using Newtonsoft.Json;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// JSON helper that MainContorlWindow names as PelvaVia.Catering.Commons.Classloc (the same
    /// helper stands in the POS, 026 Classloc, and in 039, neither of which this plug-in can use).
    /// </summary>
    class Classloc
    {
        /// <summary>
        /// json 字符串转换成对象
        /// </summary>
        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);
            JsonTextReader reader = new JsonTextReader(sr);
            object o = serializer.Deserialize(reader, typeof(T));
            T t = o as T;
            return t;
        }
    }
}
