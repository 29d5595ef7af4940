using System.IO;
using Newtonsoft.Json;

namespace PelvaVia.Catering.Service.Trade
{
    /// <summary>
    /// JSON helper of the pay-center calls (the same helper stands in the POS, 026 Classloc, which
    /// this part can't reach).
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
