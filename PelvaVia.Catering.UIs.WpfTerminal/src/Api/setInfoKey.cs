/*
 * Posts an infokey with its feedback and info strings through BaseApi's PostApi, returning the
 * result with msg and code.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 设置错误信息接口
    /// </summary>
    public class setInfoKey : BaseApi
    {
        public bool post(setInfoKeyBizContent bizContent, out string msg, out string code)
        {
            return PostApi(bizContent, out msg, out code);
        }
        public class setInfoKeyBizContent
        {

            public string infokey { get; set; }
            public string feedback { get; set; }
            public string info { get; set; }

        }
    }
}
