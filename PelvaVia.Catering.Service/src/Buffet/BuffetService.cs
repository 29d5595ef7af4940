/*
 * Handles self-service table operations through one BuffetApi instance owned by the service. These
 * include switching a table's mode, querying and editing its bill, and reading buffet standards.
 * Each method passes its arguments and isBlock flag through unchanged and returns the API's
 * result. Any exception from the call is caught and returned as null.
 */
using Pelvavia.Catering.Api.Buffet;
using PelvaVia.Catering.Models.Buffet;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.Service.Buffet
{
    public class BuffetService
    {
        /// <summary>
        /// Created with each service instance and used by every method; no other state is kept
        /// between calls.
        /// </summary>
        private BuffetApi buffetApi = new BuffetApi();

        #region 自助
        /// <summary>
        /// 餐位模式切换
        /// </summary>
        /// <param name="tableNumber">餐桌号</param>
        /// <param name="employeeNumber">员工编码</param>
        /// <param name="membernum">用餐人数</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns></returns>
        public ApiModel MealmarkModeChange(string tableNumber, string employeeNumber, int membernum, bool isBlock = true)
        {
            try
            {
                // The table number, employee number and diner count are passed as separate values,
                // not in a request object. None of them is checked here, so an empty table number
                // or a zero count still reaches the API.
                return buffetApi.MealmarkModeChange(tableNumber, employeeNumber, membernum, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助账单查询
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>自助账单查询</returns>
        public ApiModel<buffettablebillqueryClass> TablebillQuery(TableOperationRequestsClass requestModel, bool isBlock = true)
        {
            try
            {
                // Uses the same TableOperationRequestsClass as GetBuffetStandard, so one request
                // can drive both the bill query and the standard lookup.
                return buffetApi.TablebillQuery(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 修改餐位人数
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>修改餐位人数</returns>
        public ApiModel TablebillEdit(buffetTablebillEditClass requestModel, bool isBlock = true)
        {
            try
            {
                // Null means the edit call threw. Any ApiModel returned is passed on without being
                // inspected.
                return buffetApi.TablebillEdit(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询自助标准
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>自助标准</returns>
        public ApiModel<GetBuffetstandardClass> GetBuffetStandard(TableOperationRequestsClass requestModel, bool isBlock = true)
        {
            try
            {
                return buffetApi.GetBuffetStandard(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 自助模式切换至按量模式
        /// </summary>
        /// <param name="requestModel">请求实体</param>
        /// <param name="isBlock">是否同步请求</param>
        /// <returns>是否成功</returns>
        public ApiModel ModeChangeToMealMark(ModeChangeToMealMarkRequest requestModel, bool isBlock)
        {
            // Unlike the other methods in this class, isBlock has no default here, so every caller
            // must choose it explicitly.
            try
            {
                return buffetApi.ModeChangeToMealMark(requestModel, isBlock);
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
