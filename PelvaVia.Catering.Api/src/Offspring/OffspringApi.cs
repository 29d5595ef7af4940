/*
 * Wraps two server endpoints, "tick.msgget" and "tick.msgstop", as typed methods on BaseApi. Each
 * one builds the address with GetApiUrl from ApiURL and Public.ServerIP, hands Get<T> the endpoint
 * name, a payload, "post", the caller's isBlock flag and "utf-8", and returns null on any
 * exception.
 */
using Newtonsoft.Json;
using System;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace Pelvavia.Catering.Api.Offspring
{
    public class OffspringApi : BaseApi
    {
        /// <summary>
        /// 开台超时交互
        /// </summary>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public TimeoutReminderClassModel TickMsgget(bool isBlock)
        {
            try
            {
                // The payload is an empty anonymous object, so only the endpoint name sets this
                // call apart from others.
                return this.Get<TimeoutReminderClassModel>(GetApiUrl(ApiURL, Public.ServerIP), "tick.msgget", new { }, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 超时通知日志
        /// </summary>
        /// <param name="trc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel TickMsgstop(TimeoutReminderClass trc, bool isBlock)
        {
            try
            {
                return this.Get<ApiModel>(GetApiUrl(ApiURL, Public.ServerIP), "tick.msgstop", trc, "post", isBlock, "utf-8");
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
