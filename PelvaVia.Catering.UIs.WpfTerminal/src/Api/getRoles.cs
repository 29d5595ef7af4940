/*
 * Fetches the privilege list for one employee code from the server, returning login.Privilege
 * items with msg and code passed through from BaseApi's GetApi.
 */
using System.Collections.Generic;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    /// <summary>
    /// 获取用户权限
    /// </summary>
    public class getRoles : BaseApi
    {
        public List<login.Privilege> get(getRolesBizContent bizContent, out string msg, out string code)
        {
            return GetApi<login.Privilege>(bizContent, out msg, out code);
        }

        public class getRolesBizContent
        {
            public string epno { get; set; }
        }
    }
}
