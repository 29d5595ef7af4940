using System.IO;
using Newtonsoft.Json;

namespace PelvaVia.Catering.Commons
{
    /// <summary>
    /// JSON helper that 019 MainContorlWindow and 039 TradeService name as
    /// PelvaVia.Catering.Commons.Classloc (the POS holds its own, 026 Classloc).
    /// </summary>
    public class Classloc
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
            return o as T;
        }
    }
}
