/*
 * Wraps one server call whose payload is DbwirelessServiceBizContent. Both post overloads go
 * through BaseApi.PostApi, so each request carries the class name DbwirelessService and succeeds
 * only when the reply code is "0".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class DbwirelessService : BaseApi
    {
        // post
        public class DbwirelessServiceBizContent
        {
            //stationno: 默认为ffffffffffff
            //deviceno: 设备编号
            //status: 3 已注销
            //operationtype: 1 插上 0 拔下

            public int operationtype { get; set; }
            public int id { get; set; }
            public string stationno { get; set; }
            public string deviceno { get; set; }
            public int status { get; set; }

            public int zfflag { get; set; }          //2019年7月15日 星期一   发送服务员终端
        }

        /// <summary>
        /// Use this overload when the caller needs the raw reply body as well as msg and code.
        /// </summary>
        public bool post(DbwirelessServiceBizContent bizContent, out string msg, out string code, out string bodyString)
        {
            return base.PostApi(bizContent, out msg, out code, out bodyString);
        }

        public bool post(DbwirelessServiceBizContent bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
