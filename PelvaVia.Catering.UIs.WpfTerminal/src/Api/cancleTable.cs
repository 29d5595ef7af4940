/*
 * Posts epno and tableno under the class name cancleTable. RemoveTableClass uses public fields
 * rather than properties, which Newtonsoft serializes in the same way.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelvaVia.Catering.UIs.WpfTerminal.Biz;
using PelvaVia.Catering.UIs.WpfTerminal.Utils;

namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class cancleTable : BaseApi
    {
        public class RemoveTableClass
        {
            public string epno;
            public string tableno;
        }

        public bool post(RemoveTableClass bizContent, out string msg, out string code)
        {
            return base.PostApi(bizContent, out msg, out code);
        }
    }
}
