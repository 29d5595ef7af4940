/*
 * Runs the whole-order edit for a combo-pack dish as part of DishesPackDetailsWindow. It opens a
 * modal DishesEditor owned by this window. If the editor raises OnSuccessed, the chosen practices
 * and toppings are stored in the window's DPracticeTmpList and toppingsChoiceList fields for later
 * steps. The dialog's result goes back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.WpfControls.PackageDishes;

using PelvaVia.Catering.Plugger;
using System.Linq.Expressions;
using ElectronicScale;
using PelvaVia.Catering.BusinessMethodService;
using System.Windows.Forms;
namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesPackDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesPackDetailsWindow : Window
    {

        #region 全单改单

        /// <summary>
        /// 全单改单
        /// </summary>

        private bool gdorderEdit(MenuClass orderEditMenuCls)
        {
            // Any exception from building or showing the editor is caught below, so callers only
            // ever get true or false.
            try
            {
                //关闭键盘
                CloseKeyboards();

                //将点击菜品弹出菜品编辑界面
                DishesEditor dishesEditor = new DishesEditor("", orderEditMenuCls, new List<MenuClass>(), null, "0", 1) //改单不算MAP价
                {
                    Owner = this,
                    ShowInTaskbar = false,
                    Background = { Opacity = 0.7 }
                };

                //用于接收编辑后的价格、做法等一系列临时值
                dishesEditor.OnSuccessed += ((List<disheprice> PracticeTmpList, List<Toppings> toppingsList) =>
                {
                    #region 将改单后接收的做法集合赋值

                    DPracticeTmpList = new List<disheprice>();       //先清除
                    // The field now refers to the same list object the editor passed in, unlike
                    // the toppings, which go through DishesMethodClass.setToppingListTmp.
                    DPracticeTmpList = PracticeTmpList;              //赋值

                    toppingsChoiceList = new List<Toppings>();     //先清除

                    //为什么？ 因为最后是要将toppingsList集合重新赋值，下面的 toppingsList[i].ischoice = '0'; 调用到了原集合，重新赋值，就影响前端显示
                    //防止影响原来的集合 用局部值
                    toppingsChoiceList = DishesMethodClass.setToppingListTmp(toppingsList);            //toppings赋值  

                    #endregion
                });
                // The OnSuccessed handler only fills the fields if the editor raises it before it
                // closes. Callers should read DPracticeTmpList and toppingsChoiceList only after
                // this returns true.
                return dishesEditor.ShowDialog().Value;
            }
            catch (Exception ex)
            {
                // The log entry combines the exception's source, inner exception, message and
                // stack trace into one line.
                WebUtils.WriteLog("随心配套餐", "gdorderEdit出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                // Returning false makes a failure look the same as a cancelled edit to the caller.
                return false;
            }
        }

        #endregion
    }
}
