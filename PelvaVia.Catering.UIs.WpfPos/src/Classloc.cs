/*
 * Turns JSON text into objects with Newtonsoft.Json: one instance of a class, a list of them, or
 * an anonymous type shaped like a sample object. The first two methods build a serializer and text
 * reader by hand and cast the result with "as".
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PelvaVia.Catering.UIs.WpfPos
{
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
            // Malformed JSON makes Deserialize throw, and nothing here catches it, so the
            // exception reaches the caller.
            object o = serializer.Deserialize(reader, typeof(T));
            return o as T;
        }

        /// <summary>
        /// json 字符串转换成 List
        /// </summary>
        public static List<T> DeserializeJsonToList<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);
            JsonTextReader reader = new JsonTextReader(sr);
            object o = serializer.Deserialize(reader, typeof(List<T>));
            return o as List<T>;
        }


        /// <summary>
        /// json 字符串按匿名类型转换成对象
        /// </summary>
        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject) {
            // Only the shape of anonymousTypeObject picks the target type. Its values are not
            // copied into the result.
            return JsonConvert.DeserializeAnonymousType(json, anonymousTypeObject);
        }

    }
}
