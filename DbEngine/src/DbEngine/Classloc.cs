/*
 * Turns JSON text into objects using Json.NET: into one instance of a class, into a list of that
 * class, or into the shape of an anonymous template object. None of the three methods catches
 * errors, so malformed JSON throws to the caller.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;

namespace DbEngine
{
    public class Classloc
    {
        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer(); ;
            StringReader sr = new StringReader(json);
            // Empty input or the JSON literal null gives null here, and the as cast passes that
            // null on to the caller.
            object o = serializer.Deserialize(new JsonTextReader(sr), typeof(T));
            return o as T;
        }

        public static List<T> DeserializeJsonToList<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);
            object o = serializer.Deserialize(new JsonTextReader(sr), typeof(List<T>));
            return o as List<T>;
        }

        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            return JsonConvert.DeserializeAnonymousType(json, anonymousTypeObject);
        }
    }
}
