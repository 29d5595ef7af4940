/*
 * Sends every server call its subclasses make. The business object is serialized to JSON, or sent
 * as "{}" when null, and passed to Common.CreateParamsMap together with the runtime class name. A
 * new WebUtils then sends it to a URL from Common, and the reply is parsed as a JSON object
 * holding msg and code. doApi also turns the reply's list into List<T>, while doApiOfNonList and
 * WXdoApiOfNonList report success as code == "0". All three catch every exception, log it and
 * return its text in msg, so callers see failures only through return values and out parameters.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;
using System;
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class BaseApi
    {
        /// <summary>
        /// Returns the reply's list field as List&lt;T&gt; but does not judge success itself, so
        /// callers must check code; the sample replies below use "0" for success and "9" for
        /// refusals. On any exception the list stays empty and msg holds the exception text.
        /// </summary>
        private List<T> doApi<T>(DoApiMethodType methodType, Object bizContent, out string msg, out string code)
        {
            msg = code = string.Empty;

            List<T> list = new List<T>();

            WebUtils m_wu = new WebUtils();

            // A null bizContent is sent as the empty object "{}", which is what the parameterless
            // GetApi overloads rely on.
            string bizContentString = "{}";
            if (bizContent != null)
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                bizContentString = JsonConvert.SerializeObject(bizContent, settings);
            }

            // GetType().Name is the concrete subclass name, for example "billPrint" or "dishback",
            // so the derived class name goes into every request and renaming a subclass changes
            // what is sent.
            IDictionary<string, string> paramsMap = Common.CreateParamsMap(this.GetType().Name, bizContentString);
            
            try
            {//get或post参数
                string body = string.Empty;
                if (methodType == DoApiMethodType.GET)
                {
                    body = m_wu.DoGet(Common.ApiURL, paramsMap, Common.Charset);
                }
                else
                {
                    body = m_wu.DoPost(Common.ApiURL, paramsMap, Common.Charset);
                }

                //{"list":[],"msg":"ok","code":"0"}
                //{"msg": "无权访问", "code": "9" }
                //{"msg": "转菜登录人没有找到。", "code": "9" }

                JObject jo = JsonConvert.DeserializeObject(body) as JObject;
                // If the body is not a JSON object, jo is null. If msg, code or list is absent,
                // the indexer returns null. Either way the following ToString throws into the
                // catch, leaving list empty and msg set to the exception text.
                msg = jo["msg"].ToString();
                code = jo["code"].ToString();

                // The list value is round-tripped through its JSON text, so a JSON null list comes
                // back as null rather than as an empty list.
                list = JsonConvert.DeserializeObject<List<T>>(jo["list"].ToString());

                // The log entry records the serialized request under the DO_API tag and the
                // subclass name.
                Common.WriteLog("DO_API", this.GetType().Name, "\r\n-------------*************------------\r\nbiz:"
                                                                    + bizContentString + "\r\n-------------*************------------\r\nbody:\r\n"
                                                                    + "-------------*************------------\r\n");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Common.WriteLog("DO_API", this.GetType().Name, string.Format("接口调用失败：{0}", ex.Message));
            }
            return list;
        }

        /// <summary>
        /// Convenience overload that discards the raw reply body.
        /// </summary>
        private bool doApiOfNonList(DoApiMethodType methodType, Object bizContent, out string msg, out string code)
        {
            string bodyString = "";
            return doApiOfNonList(methodType, bizContent, out msg, out code, out bodyString);
        }

        /// <summary>
        /// Unlike doApi, this path tolerates replies without msg or code and leaves them empty. It
        /// returns true only when code is exactly the string "0", so a reply with no code counts as
        /// failure. bodyString receives the raw reply only after it has parsed as JSON, so a
        /// non-JSON reply leaves it empty.
        /// </summary>
        private bool doApiOfNonList(DoApiMethodType methodType, Object bizContent, out string msg, out string code, out string bodyString)
        {
            msg = code = bodyString = string.Empty;

            WebUtils m_wu = new WebUtils();

            string bizContentString = "{}";
            if (bizContent != null)
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                bizContentString = JsonConvert.SerializeObject(bizContent, settings);
            }

            IDictionary<string, string> paramsMap = Common.CreateParamsMap(this.GetType().Name, bizContentString);

            try
            {//get或post参数
                string body = string.Empty;
                if (methodType == DoApiMethodType.GET)
                {
                    body = m_wu.DoGet(Common.ApiURL, paramsMap, Common.Charset);
                }
                else
                {
                    body = m_wu.DoPost(Common.ApiURL, paramsMap, Common.Charset);
                }

                JObject jo = JsonConvert.DeserializeObject(body) as JObject;

                bodyString = body;

                if (jo["msg"] != null)
                {
                    msg = jo["msg"].ToString();
                }
                if (jo["code"] != null)
                {
                    code = jo["code"].ToString();
                }

                Common.WriteLog("DO_API_NOT_LIST", this.GetType().Name, "\r\n-------------*************------------\r\nbiz:"
                                                                    + bizContentString + "\r\n-------------*************------------\r\nbody:\r\n"
                                                                    + "-------------*************------------\r\n");
                // This is a string comparison: a numeric 0 in the JSON passes because the token
                // prints as "0", but "00" or " 0" would not.
                return code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Common.WriteLog("DO_API_NOT_LIST", this.GetType().Name, string.Format("接口调用失败：{0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// 无结果集
        /// </summary>
        /// <param name="methodType"></param>
        /// <param name="bizContent"></param>
        /// <param name="cmd"></param>
        /// <param name="msg"></param>
        /// <param name="code"></param>
        /// <param name="code_WXurl"></param>
        /// <returns></returns>
        private bool WXdoApiOfNonList(DoApiMethodType methodType, Object bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {
            // code_WXurl is an extra result whose meaning depends on cmd: the code_url value for
            // ZJZ1 and WJZ1, a trade status for ZJZ2 and WJZ2, and empty for any other cmd.
            msg = code = code_WXurl = string.Empty;//  微信二维码
            
            WebUtils m_wu = new WebUtils();

            string bizContentString = "{}";
            if (bizContent != null)
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                bizContentString = JsonConvert.SerializeObject(bizContent, settings);
            }

            IDictionary<string, string> paramsMap = Common.CreateParamsMap(this.GetType().Name, bizContentString);

            try
            {//get或post参数
                string body = string.Empty;
                if (methodType == DoApiMethodType.GET)
                {
                    // cmd chooses the endpoint: WJZ1 and WJZ2 go to Common.ApiWXURL, ZJZ1 and ZJZ2
                    // go to Common.ALURL, and any other value, including null, goes to
                    // Common.ApiURL.
                    if (cmd == "WJZ1" || cmd == "WJZ2")
                    {
                        body = m_wu.DoGet(Common.ApiWXURL, paramsMap, Common.Charset);
                    }
                    else if (cmd == "ZJZ1" || cmd == "ZJZ2")
                    {
                        body = m_wu.DoGet(Common.ALURL, paramsMap, Common.Charset);
                    }
                    else
                    {
                        body = m_wu.DoGet(Common.ApiURL, paramsMap, Common.Charset);
                    }
                }
                else
                {
                    if (cmd == "WJZ1" || cmd == "WJZ2")
                    {
                        body = m_wu.DoGet(Common.ApiWXURL, paramsMap, Common.Charset);
                    }
                    else if (cmd == "ZJZ1" || cmd == "ZJZ2")
                    {
                        body = m_wu.DoGet(Common.ALURL, paramsMap, Common.Charset);
                    }
                    else
                    {
                        body = m_wu.DoGet(Common.ApiURL, paramsMap, Common.Charset);
                    }
                }

                JObject jo = JsonConvert.DeserializeObject(body) as JObject;

                if (jo["msg"] != null)
                {
                    msg = jo["msg"].ToString();
                }
                if (jo["code"] != null)
                {
                    code = jo["code"].ToString();
                }

                // Only the two commands ending in 1 read code_url. If the key is absent,
                // code_WXurl stays empty while the call can still return true.
                if (cmd == "ZJZ1" || cmd == "WJZ1")
                {
                    if (jo["code_url"] != null)
                    {
                        code_WXurl = jo["code_url"].ToString();
                    }
                }

                // trade_status is upper-cased before comparison, so "trade_success" also yields
                // "success", while a value such as "WAIT_BUYER_PAY" is passed through unchanged. A
                // reply without trade_status throws here, so the call returns false with the
                // exception text in msg.
                if (cmd == "ZJZ2")
                {
                    //支付宝交易状态TRADE_SUCCESS交易支付成功;TRADE_CLOSED未付款交易超时关闭，或支付完成后全额退款;WAIT_BUYER_PAY交易创建，等待买家付款
                    if (jo["trade_status"].ToString().ToUpper() == "TRADE_SUCCESS")
                    { code_WXurl = "success"; }
                    else
                    { code_WXurl = jo["trade_status"].ToString(); }//子交易状态
                }
                else if (cmd == "WJZ2")
                {
                    //微信交易状态SUCCESS支付成功;REFUND转入退款;NOTPAY未支付;CLOSED已关闭;REVOKED已撤消;
                    code_WXurl = jo["trade_state"].ToString();//子交易状态
                }

                Common.WriteLog("DO_API_NOT_LIST", this.GetType().Name, "\r\n-------------*************------------\r\nbiz:"
                                                                    + bizContentString + "\r\n-------------*************------------\r\nbody:"
                                                                    + body
                                                                    + "\r\n-------------*************------------\r\n");
                // The return value reflects only code == "0". A reply with code "0" and an unpaid
                // trade status still returns true, so callers must also read code_WXurl.
                return code == "0";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Common.WriteLog("DO_API_NOT_LIST", this.GetType().Name, string.Format("接口调用失败：{0}", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// The public entry points fix the method type and forward; the overloads without
        /// bizContent send "{}".
        /// </summary>
        public List<T> PostApi<T>(Object bizContent, out string msg, out string code)
        {
            return doApi<T>(DoApiMethodType.POST, bizContent, out msg, out code);
        }

        public bool PostApi(Object bizContent, out string msg, out string code, out string bodyString)
        { //下单退菜赠送转菜接口无list
            return doApiOfNonList(DoApiMethodType.POST, bizContent, out msg, out code, out bodyString);
        }

        public bool PostApi(Object bizContent, out string msg, out string code)
        {//下单退菜赠送转菜接口无list
            return doApiOfNonList(DoApiMethodType.POST, bizContent, out msg, out code);
        }

        /// <summary>
        /// cmd is forwarded unchanged and decides both the endpoint and what code_WXurl holds.
        /// </summary>
        public bool WXPostApi(Object bizContent, string cmd, out string msg, out string code, out string code_WXurl)
        {//微信支付宝二维码
            return WXdoApiOfNonList(DoApiMethodType.POST, bizContent, cmd, out msg, out code, out code_WXurl);
        }

        public List<T> GetApi<T>(Object bizContent, out string msg, out string code)
        {
            return doApi<T>(DoApiMethodType.GET, bizContent, out msg, out code);
        }

        public List<T> GetApi<T>(out string msg, out string code)
        {
            return GetApi<T>(null, out msg, out code);
        }

        public bool GetApi(Object bizContent, out string msg, out string code)
        {
            return doApiOfNonList(DoApiMethodType.GET, bizContent, out msg, out code);
        }

        public bool GetApi(out string msg, out string code)
        {
            return GetApi(null, out msg, out code);
        }
    }
}
