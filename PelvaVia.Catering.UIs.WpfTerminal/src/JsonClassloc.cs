/*
 * Static helpers that turn JSON text into an object, a list, an anonymous-type instance or a
 * DataTable. The first three use Newtonsoft.Json, while JsonToDataTable uses JavaScriptSerializer
 * and logs errors instead of throwing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Web.Script.Serialization;

namespace PelvaVia.Catering.UIs.WpfTerminal
{
    class JsonClassloc
    {
        /// <summary>
        /// 采用Newtonsoft的JSON动态将字符串转为泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T DeserializeJsonToObject<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);

            // The JSON literal null yields null here, as it does in DeserializeJsonToList.
            return serializer.Deserialize(new JsonTextReader(sr), typeof(T)) as T;
        }
        /// <summary>
        /// 采用Newtonsoft的JSON动态将字符串转为 List 泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<T> DeserializeJsonToList<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            StringReader sr = new StringReader(json);
            return serializer.Deserialize(new JsonTextReader(sr), typeof(List<T>)) as List<T> ;
        }

        /// <summary>
        /// 反序列化匿名类型
        /// </summary>
        /// <typeparam name="T">返回的对象类型</typeparam>
        /// <param name="json"> JSON 格式的字符串</param>
        /// <param name="anonymousTypeObject">匿名类型定义</param>
        /// <returns>反序列化后的对象</returns>
        public static T DeserializeAnonymousType<T>(string json, T anonymousTypeObject)
        {
            // The template object is used only for its type; its values are not read.
            return JsonConvert.DeserializeAnonymousType<T>(json, anonymousTypeObject);
        }


        /// <summary>  
        /// 将Json字符串转换为 DataTable数据类型  
        /// </summary>  
        /// <param name="json">通过JavaScriptSerializer的serialize方法进行序列化</param>  
        /// <returns></returns>  
        public static DataTable JsonToDataTable(string json)
        {
            // This table is returned even when parsing fails, holding whatever rows were added
            // before the error.
            DataTable dataTable = new DataTable();  //实例化  
            try
            {
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                // Raising the limit keeps long input from being rejected by the serializer's
                // default maximum length.
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue; //取得最大数值  
                ArrayList arrayList = javaScriptSerializer.Deserialize<ArrayList>(json);
                if (arrayList.Count > 0)
                {
                    // Each element must be a JSON object; any other element makes this cast throw,
                    // and the catch logs it.
                    foreach (Dictionary<string, object> dictionary in arrayList)
                    {
                        // An object with no keys ends the loop early and returns the rows built so
                        // far.
                        if (dictionary.Keys.Count<string>() == 0)
                        {
                            return dataTable;
                        }
                        //Columns  
                        if (dataTable.Columns.Count == 0)
                        {
                            // Columns come only from the first object, typed by its values: for
                            // [{"a":1},{"a":2,"b":3}] the table gets one Int32 column a, so the
                            // second object's key b has no column.
                            foreach (string key in dictionary.Keys)
                            {
                                // A null value in the first object gives a column of type object.
                                dataTable.Columns.Add(key, dictionary[key] == null ? typeof(object) : dictionary[key].GetType());
                            }
                        }
                        //Rows  
                        DataRow dataRow = dataTable.NewRow();
                        foreach (string key in dictionary.Keys)
                        {
                            // A key with no matching column makes the indexer throw
                            // ArgumentException; in the example above row one is kept, row two is
                            // lost and the error is logged.
                            dataRow[key] = dictionary[key];
                        }
                        dataTable.Rows.Add(dataRow); //循环添加行到DataTable中  
                    }
                }
            }
            catch (Exception ex)
            {
                Api.Common.WriteLog("", "KDS-JsonToDataTable出错", ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
            return dataTable;
        }
    
    }
}
