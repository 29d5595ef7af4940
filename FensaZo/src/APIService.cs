/*
 * Gives callers one method for fetching the dish list, with a non-blocking default, and forwards
 * it to a single APIClass instance that this object creates and keeps.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;

namespace FensaZo
{
    public class APIService
    {
        /// <summary>
        /// 当前服务接口类
        /// </summary>
        private APIClass apiClass = new APIClass();
        /// <summary>
        /// 获取菜品接口
        /// </summary>
        /// <param name="isBlock"></param>
        public GetDishesForGanYingCPModel GetDishesForGanYingCPService(bool isBlock = false)
        {
            try
            {
                // APIClass already turns its own exceptions into null, so a null here reaches the
                // caller the same way whether the request failed inside APIClass or in this
                // wrapper.
                return apiClass.GetDishesForGanYingCPService(isBlock);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
