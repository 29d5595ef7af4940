/*
 * Wraps DishesPracticeApi for the practice category list and the practice list, returning null
 * when a call throws.
 */
using Pelvavia.Catering.Api.Dishes;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using System;

namespace PelvaVia.Catering.Service.Dishes
{
    public class DishesPracticeService
    {
        private DishesPracticeApi dishesPracticeApi = new DishesPracticeApi();
        /// <summary>
        /// 厨打信息（服务员操作端）
        /// </summary>
        /// <param name="isBlock">阻断线程标识（true:阻断，false:非阻断）</param>
        /// <returns></returns>
        public ApiModel<practiceCategoryClass> GetDishesPracticeCategory(Boolean isBlock = true)
        {
            try
            {
                // Both methods default isBlock to true and forward it unchanged; only the generic
                // type differs, practiceCategoryClass here and DishPractice below.
                return dishesPracticeApi.GetDishesPracticeCategory(isBlock);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 厨打菜的加料备注列表（服务员操作端）
        /// </summary>
        /// <param name="isBlock">阻断线程标识（true:阻断，false:非阻断）</param>
        /// <returns></returns>
        public ApiModel<DishPractice> GetAllDishesPractice(Boolean isBlock = true)
        {
            try
            {
                // An exception and an empty reply both reach the caller as null.
                return dishesPracticeApi.GetAllDishesPractice(isBlock);
            }
            catch
            {
                return null;
            }
        }
    }
}
