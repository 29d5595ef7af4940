/*
 * Wraps two parameterless server calls for dish preparation data. Each call builds the endpoint
 * address from ApiURL and Commons.Public.ServerIP, posts an empty request under a method name
 * through the inherited Get, and returns the typed result, or null if anything throws.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using System.Windows;
using PelvaVia.Catering.Api;
using PelvaVia.Catering.Models.Common;
using Commons = PelvaVia.Catering.Commons;

namespace Pelvavia.Catering.Api.Dishes
{
    /// <summary>
    /// 菜品做法
    /// </summary>
    public class DishesPracticeApi : BaseApi
    {
        /// <summary>
        /// 获取菜品做法分组列表
        /// </summary>
        /// <returns></returns>
        public ApiModel<practiceCategoryClass> GetDishesPracticeCategory(bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                // An empty anonymous object is the payload, so the method name alone selects what
                // the server returns.
                object requestInfo = new
                {
                };
                return Get<ApiModel<practiceCategoryClass>>(url, "practice.category", requestInfo, "post",isBlock);
            }
            catch
            {
                // Any exception is swallowed here, including one thrown while building the
                // address, so null can mean either a failure or a null result from Get.
                return null;
            }
        }
        /// <summary>
        /// 获取全部菜品做法
        /// </summary>
        /// <returns></returns>
        public ApiModel<DishPractice> GetAllDishesPractice(bool isBlock)
        {
            try
            {
                string url = GetApiUrl(ApiURL, Commons.Public.ServerIP);
                object requestInfo = new
                {
                };
                return Get<ApiModel<DishPractice>>(url, "getMenuPractice", requestInfo, "post",isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
