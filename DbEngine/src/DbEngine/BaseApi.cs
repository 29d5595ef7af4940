/*
 * Sends one named API call over HTTP and turns the JSON reply into a model. Get<T> serializes the
 * payload to JSON, using an empty object when it is null. It passes the method name and that JSON
 * to WinPrintSrv.APICommons.CreateParamsMap and sends the result through WebUtils by POST or GET.
 * Depending on appSettings it may log the request and reply, then deserializes the reply into T.
 * Any exception is logged and turned into null, so callers must handle null. Settings come from
 * GetConfigValue, which falls back to a default.
 */
using Models;
using System;
using System.Configuration;

namespace DbEngine
{
    public class BaseApi
    {
        #region 私有方法 http请求
        /// <summary>
        /// Only the exact lowercase string "post" selects DoPost; any other value, including
        /// "POST", goes through DoGet. The result is null both for an empty reply and for any
        /// exception.
        /// </summary>
        protected virtual T Get<T>(string url, string method, object data, string httpMethod = "post", string charset = "utf-8", bool IsInLog = false, bool IsOutLog = false) where T : ApiModel, new()
        {
            try
            {
                // Request logging needs isDebug set to "1" and filterMethod not containing ","
                // plus the method name. For example, with filterMethod ",OnLine,GetPrinter" the
                // call for method "OnLine" is not logged. The check is a substring search, so a
                // listed name that merely starts with the method name also suppresses it.
                if (GetConfigValue("isDebug", "0") == "1" && GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)//上线前默认不打日志
                {
                    WriteLogClass.WriteLog("[入参]：" + method, Newtonsoft.Json.JsonConvert.SerializeObject(data == null ? new { } : data));
                }

                string reStr = "";
                if (httpMethod == "post")
                {
                    reStr = new WebUtils().DoPost(url, WinPrintSrv.APICommons.CreateParamsMap(method, Newtonsoft.Json.JsonConvert.SerializeObject(data == null ? new { } : data)), charset);
                }
                else
                {
                    reStr = new WebUtils().DoGet(url, WinPrintSrv.APICommons.CreateParamsMap(method, Newtonsoft.Json.JsonConvert.SerializeObject(data == null ? new { } : data)), charset);
                }

                if (GetConfigValue("isDebug", "0") == "1" && GetConfigValue("filterMethod", "").IndexOf("," + method) < 0)//上线前默认不打日志
                {
                    WriteLogClass.WriteLog("[回参]：" + method, reStr);
                }
                // IsOutLog logs the reply whatever isDebug says, so with both switched on the
                // reply is written twice.
                if (IsOutLog) //是否记录返回值
                {
                    WriteLogClass.WriteLog("[回参]：" + method, reStr);
                }

                // An empty reply gives null rather than a new T, even though T must have a
                // parameterless constructor.
                if (reStr != "") return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(reStr);
                else return null;
            }
            catch (Exception ex)
            {
                WriteLogClass.WriteLog("GetOrPost出错：", ex.Message + ex.StackTrace + ex.InnerException);
                return null;
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is missing or when reading the configuration throws.
        /// </summary>
        private string GetConfigValue(string key, string defaultValue)
        {
            try
            {
                if (ConfigurationManager.AppSettings[key] != null)
                    return ConfigurationManager.AppSettings[key].ToString();
                else
                    return defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        #endregion

        #region 变量
        /// <summary>
        /// Read once when the type is initialized; it is null if api_url is absent from
        /// appSettings.
        /// </summary>
        public static readonly string ApiURL = ConfigurationManager.AppSettings["api_url"];
        #endregion
    }
}
