/*
 * Groups the general-purpose calls. These are log upload to a second server address, a server
 * reachability check, a broadcast request, and two pass-through helpers that let callers name any
 * server method themselves. All of them except RequestInterface catch every exception and return
 * null. RequestInterface lets exceptions reach the caller and returns the raw reply text instead
 * of a parsed model.
 */
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;
using System.Collections.Generic;

namespace Pelvavia.Catering.Api.Common
{
    /// <summary>
    /// 通用
    /// </summary>
    public class CommonApi:BaseApi
    {

        /// <summary>
        /// 上传日志
        /// </summary>
        public ApiModel UploadSystemConfig(List<string> posInfo,bool isBlock)
        {
            try
            {
                // posInfo is read by position, so callers must fill indexes 0 through 10 in this
                // exact order. A list with fewer than 11 items throws while indexing, and the
                // catch below turns that into a null result.
                var payload = new {
                    strDocument=posInfo[0],
                    strFile=posInfo[1],
                    strVersion=posInfo[2],
                    strSystemModel=posInfo[3],
                    strSystemVersion=posInfo[4],
                    strSystemFramework=posInfo[5],
                    strHardware=posInfo[6],
                    strLog = posInfo[7],
                    strExt = posInfo[8],
                    strRemark = posInfo[9],
                    username = posInfo[10]
                };

                // This is the only call in this file that uses WebApiUrl and Public.YunServerIP
                // instead of ApiURL and Public.ServerIP. The full request path is appended to that
                // base address as a string.
                return Get<ApiModel>(GetApiUrl (WebApiUrl, Public.YunServerIP) + "/ixletix-web/uploadUserLoginInfo/PCPOSInfo.do", "", payload, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 验证服务器IP是否合法
        /// </summary>
        public OnLineModel OnLine(bool isBlock)
        {
            try
            {
                // Swaps ixletix.do for online.do in the base URL; if the base URL does not
                // contain that segment, Replace leaves it unchanged.
                return Get<OnLineModel>(GetApiUrl(ApiURL, Public.ServerIP).Replace("ixletix.do", "online.do"), "online.do", new { }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 调用服务端发送推送
        /// </summary>
        public ApiModel RequestSocketBroadcast(string msg, bool isBlock)
        {
            try
            {
                // The text is wrapped in an anonymous object with a single msg property.
                return Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "getSendMsgFromPOS", new {
                    msg = msg
                }, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 请求接口: posts model as methodName and returns the reply text unparsed.
        /// </summary>
        public string RequestInterface(string methodName, object model)
        {
            // There is no try/catch and no isBlock argument, so errors propagate to the caller.
            // The reply text is returned as is, for callers that parse it themselves.
            return PostText(GetApiUrl(ApiURL, Public.ServerIP), methodName, model);
        }

        /// <summary>
        /// 请求API
        /// </summary>
        public T RequestAPI<T>(object model,string methodName, bool isBlock) where T :ApiModel,new()
        {
            try
            {
                // The constraint limits T to ApiModel or a subclass, so T is a reference type and
                // the catch can return null.
                return Get<T>(GetApiUrl(ApiURL, Public.ServerIP), methodName , model, "post", isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
