/*
 * Releases the report screen's state when it unloads, sets defaults for the dish time-period sales
 * page, and handles touch input, print data and supervisor authorization for the partial class
 * OmpReportMain. The unload handler empties the main grid, stops the background search thread,
 * drops the references held in the class's many report fields and then asks WindowCommon to flush
 * memory. The touch handlers set Handled and change control state by hand, then call the same
 * checked/unchecked handlers a mouse click would raise. Print data is kept in printList with at
 * most one entry per type, and authorization blocks on a modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Report;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.PublicForms;
using static PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;



namespace PelvaVia.Catering.UIs.WpfPos.Reports
{
    /// <summary>
    /// OmpReportMain.xaml 的交互逻辑
    /// </summary>
    public partial class OmpReportMain
    {
        #region 点击“返回”按钮之后，线程(threadReportsSearchWindow1)终止


        /// <summary>
        /// Runs when the report window is unloaded, for example after the Back button. It clears
        /// the grid, aborts the search thread and sets each cached list, request model and bound
        /// control reference to null before flushing memory. The steps run in order inside one try,
        /// so an exception at any step skips every later assignment and the FlushMemory call, and
        /// the exception is discarded.
        /// </summary>
        private void ReportMainName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The children are removed while GrdMain still refers to the grid; once the field
                // is null on the next line, the grid can no longer be reached to clear it.
                GrdMain.Children.Clear();
                GrdMain = null;
                    
                menuItemBack = null;
                menuItemHelp = null;


                // The thread is aborted only if one was started. The field is then set to null, so
                // a second unload finds nothing to abort.
                if (threadReportsSearchWindow1 != null)
                {
                    threadReportsSearchWindow1.Abort();
                    threadReportsSearchWindow1 = null;
                }
                authorizationRequestsClass = null;
                listPayMent = null;
                listPaymentForHycz = null;  //会员充值获得会员卡列表
                listPaymentForDjbg = null;  //会员等级变更获得会员卡列表
                b = null;
                listBl = null;              //记录餐厅
                listPe = null;             //记录时段
                periodTimeReturns = null;         //用于时段查询条件填充
                periodTimes = null;
                listPrinterInfo = null;    //打印机列表
                listDTA = null;                //单据类型
                em = null;                  //用于记录责任人
                listZCLY = null;          //赠菜类型
                d = null;                 //用于提取界面选择的营业类型
                listBillSourse = null;    //单据来源类型
                listBusinessType = null;    //营业类型
                listTCLY = null;         //退菜原因
                dishesList = null;     //菜品部门的所有菜品信息
                listDishes = null;     //菜品明细的所有菜品信息
                listCaiLei = null;     //菜类集合
                rc = null;           //菜类集合的菜类Id
                zdcxreq = null;     //单笔查询报表请求模型
                yyrbreq = null;   //营业日报报表请求模型
                cpxsreq = null;      //菜品销售情况请求模型
                tcmxreq = null;       //退菜明细请求模型
                idNes = null;               //用于退菜原因的id
                zcmxreq = null;       //赠菜明细请求模型
                reporthycz = null;          //会员充值请求模型
                s = null;                    //用于调用会员充值报表业务方法后，接收参数
                reportdjbg = null;          //会员等级变更请求模型
                brb = null;         //用于绑定单笔查询的类对象
                rplr = null;         //打印日志查询请求模型
                l1 = null;                   //A菜品名称lble
                l2 = null;                     //B菜品名称lble
                l3 = null;                      //C菜品名称lble
                l4 = null;                      //D菜品名称lble
                l5 = null;                  //A菜品的销售比例lbl
                l6 = null;                     //B菜品的销售比例lbl
                l7 = null;                     //C菜品的销售比例lbl
                l8 = null;                     //D菜品的销售比例lbl
                list_yyrb = null;              //用于绑定营业日报
                lists = null;                 //接收营业日报返回值
                bind = null;                    //用于绑定营业日报数值
                list1 = null;                   //用于存放测试数据
                list1b = null;                  //折线统计
                list2b = null;                  //区间统计

                list3b = null;                  //月份统计
                list_cpxs = null;               //菜品销售绑定
                list_tztj = null;               //营业日报绑定
                listCpxsNew = null;             //折线统计绑定菜品销售
                re = null;                      //菜品销售对象
                reLast = null;                  //菜品销售最后一条
                reZj = null;                    //菜品销售总计
                listTcNew = null;               //桌台统计绑定退菜
                tcRe = null;                    //桌台统计对象
                listBillDetails = null;         //单笔查询，绑定菜品信息
                details = null;                 //单笔查询对象
                listItems = null;               //单笔查询绑单信息
                billlst = null;                 //单笔查询实例
                dishesDatalist = null;          //所有处理后菜品对象集合
                cld_timeStart = null;           // 开始日历
                cld_timeEnd = null;             // 结束日历
                lbl_timeStart = null;           
                lbl_timeEnd = null;
                txt_input = null;            
                zdcx_blids = null;           
                zdcx_pmids = null;          
               
                hycz_pmids = null;          
                djbg_pmids = null;          
                yyrb_blidname = null;       
                yyrb_blids = null;          
                yyrb_ptname = null;        
                yyrb_ptids = null;        
                yyrbct_stid = null;         
                cpxsct_stid = null;          
                cpxs_shifts = null;         
                cpxs_rcids = null;         
                cpxs_cdids = null;         
                cpxs_practiceid = null;         
                cpxs_shopshowid = null;      
                practiceidTemp = null;      
                cpxs_blids = null;           
                tcmx_shifts = null;        
                tcmx_backRemarks = null;   
                tcmx_epnos = null;        
                zcmx_giveRemarks = null;   
                zcmx_epnos = null;         
                hycz_epnos = null;          
                djbg_epnos = null;          
                list_tzmx = null;          
                zdcx_pmnames = null;        
                zdcx_blnames = null;      
                zdcx_zdsource = null;     
                zdcx_businesstype =null;  
                yyrb_blnames = null;   
                yyrb_ptnames = null; 
                yyrb_ctnames = null;       
                yyrb_businesstype = null;  
                cpxs_blnames = null;    
                cpxs_deptnames =null;      
                cpxs_ptnames = null;      
                cpxs_ctnames = null;       
                cpxs_dtypenames = null;    
                cpxs_ispractice = null;     
                cpxs_businesstype = null;  
                cpxs_practicenames = null; 
                cpxs_shopshownames = null; 
                practicenamesTemp = null;  
                tcmx_epnames = null;     
                tcmx_reasons = null;      
                zcmx_epnames = null;     
                zcmx_reasons = null;     
                hycz_epnames = null;     
                djbg_epnames = null;     
                pname = null;            
                dtname = null;           
                zcdish = null;           
                tcdish = null;

                list_zdcx = null;                   //单笔查询绑定
                list_hycz = null;                   //会员充值
                list_djbg = null;                   //会员等级变更
                list_rplr = null;                   //打印日志 

                cpsdxsRequestModel = null;
                cpsdxs_data = null;

                // Called last so that it runs after every reference above has been released.
                WindowCommon.FlushMemory();
            }
            catch (Exception)
            {

            }

        }



        #endregion


        #region 菜品时段销售统计页面初始化和触摸事件


        /// <summary>
        /// 菜品时段销售统计页面初始化
        /// </summary>
        private void InitCpsdxs()
        {
            // Any exception here is swallowed. Whatever defaults were set before the failing step
            // stay in place, and the later ones are not applied.
            try
            {
                // Start and end are both set to today's date as "yyyy-MM-dd", so the default range
                // covers a single day.
                cpsdxs_timeEnd.Content = DateTime.Now.ToString("yyyy-MM-dd");
                cpsdxs_timeStart.Content = DateTime.Now.ToString("yyyy-MM-dd");
                // The hour selectors are matched by value strings, so these defaults only take
                // effect if items with exactly "8:00" and "23:00" exist.
                cpsdxs_hourStart.SelectedValue = "8:00";
                cpsdxs_hourEnd.SelectedValue = "23:00";
                // Each option panel has only its first child selected, and only when the panel has
                // any children. The cast must match the child type: a CheckBox in a RadioButton
                // panel gives null and throws at IsChecked, which ends the remaining defaults
                // through the catch.
                if (cpsdxs_ywlx.Children.Count > 0)
                {
                    (cpsdxs_ywlx.Children[0] as RadioButton).IsChecked = true;
                }

                if (cpsdxs_topType.Children.Count > 0)
                {
                    (cpsdxs_topType.Children[0] as CheckBox).IsChecked = true;
                }

                if (cpsdxs_secondType.Children.Count > 0)
                {
                    (cpsdxs_secondType.Children[0] as CheckBox).IsChecked = true;
                }

                if (cpsdxs_ShopShow.Children.Count > 0)
                {
                    (cpsdxs_ShopShow.Children[0] as CheckBox).IsChecked = true;
                }
                if (cpsdxs_3.Children.Count > 0)
                {
                    (cpsdxs_3.Children[0] as RadioButton).IsChecked = true;
                }

                if (cpsdxs_4.Children.Count > 0)
                {
                    (cpsdxs_4.Children[0] as RadioButton).IsChecked = true;
                }
            }
            catch 
            {

            }
        }


        /// <summary>
        /// 菜品时段销售统计，第二个按钮
        /// </summary>
        private void Cpsdxs_allSecond_TouchDown(object sender, TouchEventArgs e)
        {
            // Marking the touch as handled stops it routing further up the tree. The checkbox
            // state is then managed entirely by this method.
            if (e != null)
                e.Handled = true;

            try
            {
                CheckBox btn = sender as CheckBox;
                if (btn != null)
                {
                    // IsChecked is a nullable bool, and .Value requires it to hold a value, so the
                    // box is assumed to be two-state.
                    if (btn.IsChecked.Value)
                    {
                        // The state is flipped first and the unchecked handler is called with the
                        // same sender and touch args, so the handler sees the new state. For
                        // example, a checked box becomes false and then
                        // cpsdxs_secondType_Unchecked runs.
                        btn.IsChecked = false;

                        cpsdxs_secondType_Unchecked(btn, e);
                    }
                    else
                    {
                        // The opposite branch: an unchecked box becomes true, then the checked
                        // handler runs with the touch args passed in as its routed event args.
                        btn.IsChecked = true;

                        cpsdxs_secondType_Checked(btn, e);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        ///  菜品销售统计第二种方式第二个按钮
        /// </summary>
        private void Cb_allSecond_TouchDown(object sender, TouchEventArgs e)
        {
            // Same toggle pattern as the time-period page, but wired to the cb_secondType handlers
            // of the second dish sales statistics layout.
            if (e != null)
                e.Handled = true;

            try
            {
                CheckBox btn = sender as CheckBox;
                if (btn != null)
                {
                    // A true state is turned off and routed to the unchecked handler; any other
                    // state is turned on and routed to the checked handler.
                    if (btn.IsChecked.Value)
                    {
                        btn.IsChecked = false;

                        cb_secondType_Unchecked(btn, e);
                    }
                    else
                    {
                        btn.IsChecked = true;

                        cb_secondType_Checked(btn, e);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        #endregion


        #region 单据类型

        /// <summary>
        /// Gives keyboard focus on touch. The TextBox touch handlers here all cast the sender
        /// directly, so each must be attached only to TextBox controls.
        /// </summary>
        private void Txt_tableno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }


        private void Txt_vipno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }


        private void Txt_billno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion


        #region 菜品销售统计

        private void Txt_cpxsDishes_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion


        #region 退菜


        private void Txt_tcmxDishes_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion


        #region 赠菜


        private void Txt_zcmxDishes_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion


        #region 会员充值

        /// <summary>
        /// Same focus-on-touch behavior, for the member recharge card number box.
        /// </summary>
        private void Txthycz_cardno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        #endregion


        #region 会员等级变更

        private void Txtdjbg_cardno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
        #endregion


        #region  其他

        #region  打印数据生成


        /// <summary>
        /// 添加或更新打印
        /// </summary>
        /// <param name="type"></param>
        /// <param name="jsonData"></param>
        private void addPrintData(int type, string jsonData)
        {
            // Every existing entry with this type is removed before the new one is appended, so
            // each type appears at most once and the newest data sits at the end. Example: with
            // (1,"a") and (2,"b") present, addPrintData(1, "c") leaves (2,"b") followed by
            // (1,"c").
            printList.RemoveAll(s => s.Item1 == type);
            printList.Add(new Tuple<int, string>(type, jsonData));
        }
        #endregion

        #region 主管授权

        /// <summary>
        /// 主管授权
        /// </summary>
        /// <param name="tablenos">   --台位集合</param>
        /// <param name="ibillbackdetailed">   --退菜清台</param>
        /// <param name="privilegeno">   --主管授权</param>
        /// <returns></returns>
        private bool Authorizations(string tablenos, string ibillbackdetailed, string privilegeno)
        {
            // Logs the call under the checkout zeroing authorization resource title. The log
            // records the literal 1 passed as the window's first and fifth arguments, along with
            // the three string parameters.
            SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Checkoutzeroingauthorization").ToString(),
                   string.Format("Authorizations-开始 iAccreditbillType:{0},tablenos:{1},ibillbackdetailed:{2},privilegeno:{3},iAccreditbillType:{4}", 1, tablenos, ibillbackdetailed, privilegeno, 1));
            // The window is created as an owned dialog, hidden from the taskbar, with the
            // authorized-operation resource text as its caption. The nested initializer sets
            // Opacity on the window's existing Background brush rather than assigning a new brush.
            var ii = new PublicForms.AuthorizationWindow(1, tablenos, ibillbackdetailed,
                privilegeno, 1, Application.Current.TryFindResource("str_Authorizedoperation").ToString()) //授权操作  授权操作
            {
                Owner = this,
                ShowInTaskbar = false,
                Background = { Opacity = 0.7 }
            };
            // ShowDialog blocks until the dialog closes and returns a nullable bool. Only an
            // explicit true counts as authorized; false or null both give false.
            var bb = ii.ShowDialog();
            return bb != null && bb.Value;
        }

        #endregion

        #endregion
    }


}
