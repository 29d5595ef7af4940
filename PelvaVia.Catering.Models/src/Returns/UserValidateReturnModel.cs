/*
 * API return model listing user validation results, each entry giving an employee number, employee
 * name and supervisor card number, all as strings.
 */
using System.Collections.Generic;
using PelvaVia.Catering.Models.Common;

namespace PelvaVia.Catering.Models.Returns
{
    public class UserValidateReturnModel : ApiModel
    {
        public List<UserValidateReturn> list { get; set; }
    }

    public class UserValidateReturn
    {
        /// <summary>
        /// 收银员编号
        /// </summary>
        public  string epno { get; set; }/// <summary>
        /// 收银员名称
        /// </summary>
        public  string epname { get; set; }/// <summary>
        /// 主管卡编号
        /// </summary>
        public  string epcardno { get; set; }
    }
}
