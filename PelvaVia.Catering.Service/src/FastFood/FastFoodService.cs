/*
 * Forwards fast-food checkout, dish removal, refund records and counter display requests, plus
 * function config reads and updates, to FastFoodApi. Each method passes its arguments and isBlock,
 * which defaults to true, to one API call and returns the reply unchanged, or null when the call
 * throws.
 */
using Pelvavia.Catering.Api.Common;
using Pelvavia.Catering.Api.Dishes;
using Pelvavia.Catering.Api.FastFood;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System;

namespace PelvaVia.Catering.Service.FastFood
{
    public class FastFoodService
    {
        /// <summary>
        /// Created with each service instance and used by every method.
        /// </summary>
        private FastFoodApi fastFoodApi = new FastFoodApi();

        /// <summary>
        /// 【店内快餐预结、结账】
        /// </summary>
        /// <param name="copc">预结或者结账类的POST参数ccp，JSON参数结构</param>
        /// <param name="isBlock">阻断线程标识（true:阻断，false:非阻断）</param>
        /// <returns></returns>
        public GetMenuByTableModelList GetPreviewOrCheckout(checkOutPreviewClass copc, Boolean isBlock = true)
        {
            try
            {
                // One call and one request object, copc, serve both preview and checkout; the
                // GetMenuByTableModelList reply is returned as the API gives it.
                return fastFoodApi.PreviewOrCheckout(copc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 【门店留存功能接口】
        /// </summary>
        /// <param name="ddl">门店留存功能接口所需参数的类</param>
        /// <param name="isBlock">阻断线程标识（true:阻断，false:非阻断）</param>
        /// <returns></returns>
        public ApiModel GetDeletedishes(deleteDishesList ddl, Boolean isBlock = true)
        {
            try
            {
                // Deletedishes receives ddl unchanged, and its reply code is not checked here.
                return fastFoodApi.Deletedishes(ddl, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        ///【快餐赠送和退菜和修改菜品订单】（增）
        /// </summary>
        /// <param name="fobooc">赠送和退菜和修改菜品订单请求类</param>
        /// <param name="isBlock">阻断线程标识（true:阻断，false:非阻断）</param>
        /// <returns></returns>
        public GetMenuByTableModelList GetFastFoodFreeOrBack(FreeOrBackOrOrderClass fobooc, Boolean isBlock = true)
        {
            try
            {
                // Returns the same GetMenuByTableModelList type as GetPreviewOrCheckout, so both
                // replies can be read the same way.
                return fastFoodApi.FastFoodFreeOrBack(fobooc, isBlock);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 【门店退菜留存记录数据】【创建退菜留存记录】
        /// </summary>
        /// <param name="irrc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel GetInsertRefundRecords(insertRefundRecordClass irrc, Boolean isBlock = true)
        {
            try
            {
                // InsertRefundRecords gets irrc as given; null covers both a thrown call and an
                // empty reply.
                return fastFoodApi.InsertRefundRecords(irrc, isBlock);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 【翻台快餐柜展示菜品】
        /// </summary>
        /// <param name="ffccc"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public GetMenuByTableClassModelList GetfastFoodCounterCheckoutV2(fastFoodCounterCheckoutClass ffccc, Boolean isBlock = true)
        {
            try
            {
                // Calls fastFoodCounterCheckoutV2 and returns a GetMenuByTableClassModelList, a
                // different type from the other two checkout replies.
                return fastFoodApi.fastFoodCounterCheckoutV2(ffccc, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取营销预约功能配置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel<string> GetFunctionControlConfig(int type, Boolean isBlock = true)
        {
            try
            {
                // type is forwarded unchanged, and the config comes back inside an
                // ApiModel<string>.
                return fastFoodApi.GetFunctionControlConfig(type, isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 更新营销预约功能配置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="configData"></param>
        /// <param name="isBlock"></param>
        /// <returns></returns>
        public ApiModel UpdateFunctionControlConfig(int type, string configData, Boolean isBlock = true)
        {
            try
            {
                // type and configData are sent as given, and the reply is returned without a code
                // check.
                return fastFoodApi.UpdateFunctionControlConfig(type, configData, isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
