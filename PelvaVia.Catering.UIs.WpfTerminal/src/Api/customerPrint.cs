/*
 * Posts a request body of table number, employee number and computer IP through BaseApi.PostApi,
 * returning its result flag, message and code.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class customerPrint : BaseApi
    {
        public bool post(customerPrintBizContent bizContent, out string msg, out string code)
        {

            // msg and code come straight from PostApi; nothing here inspects them.
            return base.PostApi(bizContent, out msg, out code);
        }


        #region bizContent

        public class customerPrintBizContent
        {
            public string tableno
            {
                get;
                set;
            }

            public string epno
            {
                get;
                set;
            }

            public string computerIp
            {
                get;
                set;
            }
        }
        #endregion
    }
}
