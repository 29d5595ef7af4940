/*
 * Sends an employee password change through the inherited PostApi, with the employee number, old
 * password and new password as the request body.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public class changePwd : BaseApi
    {
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <returns></returns>
        public bool post(changePwdBizContent bizContent, out string msg, out string code)
        {
            // The bool, msg and code come straight from PostApi, unchecked here.
            return PostApi(bizContent, out msg, out code);
        }
        public class changePwdBizContent
        {
            /// <summary>
            /// 员工编号
            /// </summary>
            public string epno { get; set; }
            /// <summary>
            /// 原密码
            /// </summary>
            public string oldPwd { get; set; }
            /// <summary>
            /// 新密码
            /// </summary>
            public string pwd { get; set; }
        }
    }
}
