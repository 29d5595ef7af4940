/*
 * Shared helpers for the print service's HTTP API: converting between DateTime and Unix seconds,
 * building the signed parameter map each request carries, resolving the server address from the
 * api_url setting, and turning a JSON array reply into a DataTable. The short CreateParamsMap
 * overload and GetApiUrl read OgnNo, License, mComputerIP and ServerIP from
 * PrintHelper.PublicClass, so those must be set first.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Data;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using System.Web;

namespace WinPrintSrv
{
    public static class APICommons
    {
        /// <summary>
        /// Read once when the class is first used; a missing api_url key leaves this null.
        /// </summary>
        public static readonly string ApiURL = ConfigurationManager.AppSettings["api_url"];
        private static string strLanguageName = "简体中文";
        private static string strLanguageId = "1";
        private static string strLanguage = "zh";
        private static string strContury = "CN";

        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // DateTime subtraction ignores Kind, so a local value such as DateTime.Now counts
            // seconds on the local clock, not UTC; e.g. 1970-01-01 00:01:30 gives 90, and
            // fractional seconds round to the nearest whole.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64((dateTime - start).TotalSeconds);
        }

        /// <summary>
        /// Unix时间戳转为C#格式时间
        /// </summary>
        /// <param name="timestamp">Unix时间戳格式,例如1482115779</param>
        /// <returns>C#格式时间</returns> 
        public static DateTime UnixTimestampToDateTime(this DateTime target, long timestamp)
        {
            // The target supplies only its Kind; e.g. timestamp 90 gives 1970-01-01 00:01:30 of
            // that Kind.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
            return start.AddSeconds(timestamp);
        }

        /// <summary>
        /// 初始化参数Map,包含method,posNo,timeStamp,version,bizContent,sign,
        /// language_id(语言Id),language(语言代号),contury(国家编码),localIP(pos端ip),appVersion(程序版本)
        /// </summary>
        /// <param name="method">请求方法名</param>
        /// <param name="posNo">pos收银机号</param>
        /// <param name="bizContentJson">业务Json数据字符串；如果不需要业务数据给出“”</param>
        /// <returns></returns>
        public static IDictionary<string, string> CreateParamsMap(string languageid, string language, string contury, String method, String posNo, String posPwd, string bizContentJson, string computerip)
        {
            IDictionary<String, String> dictionary = new Dictionary<String, String>();
            dictionary.Add("method", method);
            dictionary.Add("posNo", posNo);
            dictionary.Add("timeStamp", DateTimeToUnixTimestamp(DateTime.Now).ToString());
            dictionary.Add("version", "1.0");
            dictionary.Add("bizContent", bizContentJson);
            // The sign covers only the five entries already added (method, posNo, timeStamp,
            // version, bizContent); the entries added after it are not signed, so moving this line
            // changes the signature.
            dictionary.Add("sign", CreateSign(dictionary, posPwd));
            dictionary.Add("language_id", languageid);
            dictionary.Add("language", language);
            dictionary.Add("contury", contury);
            dictionary.Add("localIP", computerip);
            dictionary.Add("appVersion", (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString());
            return dictionary;
        }
        public static IDictionary<String, String> CreateParamsMap(String method, string bizContentJson)
        {
            // License is passed as posPwd, the secret hashed into the sign, alongside the fixed
            // language fields.
            return CreateParamsMap(strLanguageId,strLanguage,strContury,method, PrintHelper.PublicClass.OgnNo, PrintHelper.PublicClass.License, bizContentJson, PrintHelper.PublicClass.mComputerIP);
        }

        public static string GetApiUrl()
        {
            string ip = "127.0.0.1";
            try
            {
                var uri = new Uri(ApiURL);
                ip = uri.Host;
                return ApiURL.Replace(ip, PrintHelper.PublicClass.ServerIP);
            }
            catch (Exception r)
            {
                // A null or unparseable api_url lands here and yields a bare host with no scheme
                // or path.
                return "127.0.0.1";
            }

        }
        public static string GetApiUrl(string url)
        {
            string ip = "127.0.0.1";

            // Unlike the parameterless overload, a missing or malformed api_url throws to the
            // caller.
            var uri = new Uri(ApiURL);
            ip = uri.Host;
            return ApiURL.Replace(ip, url);


        }
        /// <summary>
        /// 生成API调用数据签名参数sn
        /// </summary>
        /// <param name="paramsMap"></param>
        /// <param name="posPwd"></param>
        /// <returns></returns>
        public static string CreateSign(IDictionary<String, String> paramsMap, string posPwd)
        {
            // Keys are ordered with the default string comparer; sn, the MD5 of posPwd, is added
            // after the sort, so it comes last rather than in alphabetical place.
            var sorted_map = paramsMap.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);
            sorted_map.Add("sn", PrintCommon.Security.GetMD5_32(posPwd));

            StringBuilder signData = new StringBuilder();
            foreach (var item in sorted_map)
            {
                signData.Append(item.Key);
                signData.Append("=");
                signData.Append(item.Value);
                signData.Append("&");
            }
            // For method=m and posNo=p the hashed text is method=m&posNo=p&sn=<MD5 of posPwd>;
            // TrimEnd drops only the final separator.
            var result = PrintCommon.Security.GetMD5_32(signData.ToString().TrimEnd('&')); ;

            return result;
        }

        /// <summary>
        ///  Json数据转换为表格
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static DataTable JsonToDataTable(String json)
        {
            DataTable dt = new DataTable();  //实例化
            try
            {
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue; //取得最大数值

                ArrayList arrayList = javaScriptSerializer.Deserialize<ArrayList>(json);

                // Each element must be a JSON object; any other element fails the foreach cast,
                // and the outer catch logs it, keeping rows already added.
                if (arrayList.Count > 0)
                {
                    foreach (Dictionary<string, object> dictionary in arrayList)
                    {
                        if (dictionary.Keys.Count<string>() == 0)
                        {
                            // An empty object ends parsing and returns the rows gathered so far,
                            // ignoring later elements.
                            return dt; //返回
                        }
                        // Columns come only from the first object and take the runtime types of
                        // its values; a key whose first value is null gets an object column.
                        if (dt.Columns.Count == 0)
                        {
                            foreach (string key in dictionary.Keys)
                            {
                                try
                                {
                                    if (dictionary[key] != null)
                                    {
                                        dt.Columns.Add(key, dictionary[key].GetType());
                                    }
                                    else
                                    {
                                        dt.Columns.Add(key, typeof(object));
                                    }
                                }
                                catch (Exception ex) //row中key有重复的
                                {
                                    continue;
                                }
                            }
                        }
                        DataRow dataRow = dt.NewRow();
                        // A key missing from the first object's columns makes the indexer throw
                        // and is skipped; null values stay unset, so those cells hold DBNull.
                        foreach (string key in dictionary.Keys)
                        {
                            try
                            {
                                if (dictionary[key] != null)
                                {
                                    dataRow[key] = dictionary[key];
                                }
                            }
                            catch (Exception ex) //值无法写入该列时忽略
                            {
                                continue;
                            }
                        }
                        dt.Rows.Add(dataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including invalid JSON, is logged, and the partly filled table is
                // still returned.
                DbEngine.WriteLogClass.WriteLog("JsonToDataTable出错：", string.Concat(ex.Source,
                    ex.InnerException, ex.Message, ex.StackTrace));
            }
            return dt;
        }
    }
}
