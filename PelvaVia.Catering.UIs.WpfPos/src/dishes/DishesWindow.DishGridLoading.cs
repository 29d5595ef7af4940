/*
 * Fills the order window's dish grid and its quick-entry dish panel, and copies the current
 * table's bill to the secondary-screen model. The category callbacks record the chosen one-level
 * or two-level category, reset paging to page 1 and call BeginLoadGridDishes. BeginLoadGridDishes
 * runs LoadGridDishes through an asynchronous delegate, but LoadGridDishes moves all of its work
 * back onto the UI thread with Dispatcher.Invoke. LoadGridDishes filters the dish list and fills
 * the named DishesControl slots of grdDishes for one page. LoadMnemonicGrdDishes fills the
 * MnemonicDishesControl slots of gdDishes, whose quantity TextBox is served by the LostFocus,
 * TextChanged and PreviewKeyDown handlers. The grid methods share window fields such as DishesCtl,
 * dishesClass, dishesPages and the current category ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.WpfControls.DishesCon;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System.Timers;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Security.Cryptography;
using PelvaVia.Catering.Models.DishesModel;
using System.IO.Ports;
using System.Windows.Automation.Peers;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, IPluginHost
    {
        /// <summary>
        /// 拼装副屏单
        /// </summary>
        private static void AssembleFuPingInformation()
        {
            // Rebuilds the secondary-screen bill from the first entry of
            // setRequestsClass.tableInfoList, so that list must hold at least one table. There is
            // no try/catch here, so any exception reaches the caller.
            AuxiliaryScreenClass.clearFuPingBillDetail();
            setRequestsClass.FuPinggetMenuByTableModel.billno = setRequestsClass.tableInfoList[0].billno;
            setRequestsClass.FuPinggetMenuByTableModel.consume = setRequestsClass.tableInfoList[0].consume;
            // totalconsume is filled from the table's consume value, and ShangQianJe is filled
            // from the table's totalconsume value.
            setRequestsClass.FuPinggetMenuByTableModel.totalconsume = setRequestsClass.tableInfoList[0].consume;
            setRequestsClass.FuPinggetMenuByTableModel.ShangQianJe = setRequestsClass.tableInfoList[0].totalconsume;
            setRequestsClass.FuPinggetMenuByTableModel.member = setRequestsClass.tableInfoList[0].member;
            setRequestsClass.FuPinggetMenuByTableModel.printlines = setRequestsClass.tableInfoList[0].printlines;
            setRequestsClass.FuPinggetMenuByTableModel.tablename = setRequestsClass.tableInfoList[0].tablename;
            setRequestsClass.FuPinggetMenuByTableModel.tableno = setRequestsClass.tableInfoList[0].tableno;
            setRequestsClass.FuPinggetMenuByTableModel.useepname = setRequestsClass.tableInfoList[0].useepname;
            setRequestsClass.FuPinggetMenuByTableModel.teaname = setRequestsClass.tableInfoList[0].teaname;
            setRequestsClass.FuPinggetMenuByTableModel.servicename = setRequestsClass.tableInfoList[0].servicename;
            // Each ordered dish line is added in the order it has in the table's orderDishesList.
            foreach (getMenuByTableMenuListItem itemFuPing in setRequestsClass.tableInfoList[0].orderDishesList)
            {
                AuxiliaryScreenClass.FuPinggetMenuByTablesetMentListItemAdd(itemFuPing);
            }
            // The data-source flag is set only after all dish lines have been added.
            setRequestsClass.FuPinggetMenuByTableModel.FuPingDataSource = 1;
            // Passes four localized labels looked up in the application resources. TryFindResource
            // returns null for a missing key, and calling ToString on that null throws.
            AuxiliaryScreenClass.FuPinggetMenuByTableModelListSetdishesname(Application.Current.TryFindResource("str_gift").ToString(), Application.Current.TryFindResource("str_discount").ToString(), Application.Current.TryFindResource("str_special").ToString(), Application.Current.TryFindResource("str_Buyagainsale").ToString());
        }

        /// <summary>
        /// 一级菜类回调
        /// </summary>
        /// <param name="dishesCategoryId"></param>
        public void DishesOneLevelCategory_CallBack(int dishesCategoryId)
        {
            // Handles a click on a one-level category. It rebinds the two-level category plugin to
            // the children of that category, then reloads page 1 of the dish grid with no
            // two-level category selected.
            try
            {
                WriteLog("一级菜类回调事件");
                dishesCurentPage = 1;
                currentOnoLevelCategory = dishesCategoryId;
                List<reportcategory> newTwoLevelCategory = new List<reportcategory>();
                // Id 0 selects every one-level category, so all two-level categories are shown.
                if (dishesCategoryId == 0)
                {
                    // This is the same list object as kdDishesTwoLevelCategory, not a copy.
                    newTwoLevelCategory = kdDishesTwoLevelCategory;
                }
                else
                {
                    foreach (reportcategory temp in kdDishesTwoLevelCategory)
                    {
                        // Keeps only the two-level categories whose fatherid equals the clicked
                        // id. If no category matches, the plugin gets an empty list.
                        if (temp.fatherid == dishesCategoryId)
                        {
                            newTwoLevelCategory.Add(temp);
                        }
                    }
                }
                // The data must be registered before Execute("BindData"), because the plugin binds
                // whatever was registered last.
                twoLevelCatagoryPlugin.Register(new object[] { newTwoLevelCategory, dishesTwoLevelCategoryCountList });
                twoLevelCatagoryPlugin.Execute("BindData");
                // Passes two-level id 0 and class type 0, so LoadGridDishes filters by the
                // one-level category alone.
                BeginLoadGridDishes(setRequestsClass.dihsesListKd, setRequestsClass.colnumber, setRequestsClass.dishesPageSize, 1, 0, 0, dishesCategoryId);
            }
            catch (Exception ex)
            {
                // Errors are only written to the log and are not rethrown, so the grid keeps its
                // earlier content.
                WriteLog("ctrReportCategory_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 二级菜类回调
        /// </summary>
        /// <param name="dishesCategoryId"></param>
        /// <param name="dishesCategoryType"></param>
        public void DishesTwoLevelCategory_CallBack(int dishesCategoryId, int dishesCategoryType)
        {
            // Handles a click on a two-level category. It stores the id and type for later paging,
            // then reloads page 1 inside the one-level category that is still selected.
            try
            {
                WriteLog("二级菜类回调事件");
                currentTwoLevelCategory = dishesCategoryId;
                currentClassType = dishesCategoryType;
                dishesCurentPage = 1;
                // classType chooses the filter in LoadGridDishes: 0 matches rcid, and 1 matches
                // storecategoryid.
                BeginLoadGridDishes(setRequestsClass.dihsesListKd, setRequestsClass.colnumber, setRequestsClass.dishesPageSize, 1, dishesCategoryId, currentClassType, currentOnoLevelCategory);
            }
            catch (Exception ex)
            {
                WriteLog("ctrReportCategory_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 多线程加载菜品

        /// <summary>
        /// 开始加载菜品信息
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        /// <param name="twoLevelCategoryId"></param>
        /// <param name="classType"></param>
        private void BeginLoadGridDishes(List<Dishes> JsonModellist, int colnumber, int number, int currentPage, int twoLevelCategoryId, int classType, int oneLevelCategoryId = 0)
        {
            // The handler passes itself as the AsyncState so that EndLoadGridDishes can cast it
            // back and call EndInvoke. EndInvoke completes the asynchronous call and rethrows
            // anything that escaped LoadGridDishes.
            LoadGridDishesHandler handler = new LoadGridDishesHandler(LoadGridDishes);
            // The delegate runs on a thread-pool thread and returns at once. The grid is only
            // changed later, inside the Dispatcher.Invoke in LoadGridDishes.
            handler.BeginInvoke(JsonModellist, colnumber, number, currentPage, twoLevelCategoryId, classType, oneLevelCategoryId, new AsyncCallback(EndLoadGridDishes), handler);
        }
        /// <summary>
        /// 结束加载菜品信息
        /// </summary>
        /// <param name="ar"></param>
        private void EndLoadGridDishes(IAsyncResult ar)
        {
            {
                ((LoadGridDishesHandler)ar.AsyncState).EndInvoke(ar);
            }
        }
        /// <summary>
        /// 加载菜品信息
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        /// <param name="twoLevelCategoryId"></param>
        /// <param name="classType"></param>
        /// <param name="oneLevelCategoryId"></param>
        private void LoadGridDishes(List<Dishes> JsonModellist, int colnumber, int number, int currentPage, int twoLevelCategoryId, int classType, int oneLevelCategoryId = 0)
        {
            // Shows one page of dishes in the fixed DishesControl slots of grdDishes. It filters
            // the list, hides every slot, then makes visible and fills only the slots for the
            // current page. It also sets the page labels and queues a refresh of the ordered
            // counts.
            try
            {
                // WPF controls may only be touched on the UI thread. The whole body therefore runs
                // through Dispatcher.Invoke, and the calling background thread waits until it has
                // finished.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //不显示估清
                    if (!Public.GuQingOnOffBool)
                    {
                        // When Public.GuQingOnOffBool is off, dishes with guqingflag -2 are
                        // dropped before any other filtering.
                        JsonModellist = JsonModellist.Where(s => s.guqingflag != -2).ToList();
                    }
                    //隐藏动态生成的菜品
                    for (int i = 0; i < grdDishes.Children.Count; i++)
                    {
                        // Slots are reused between calls. Every visible slot is hidden first, so
                        // slots that receive no dish on this page stay hidden.
                        DishesCtl = grdDishes.Children[i] as DishesControl;
                        if (DishesCtl != null && DishesCtl.Visibility == Visibility.Visible)
                        {
                            DishesCtl.Visibility = Visibility.Hidden;
                        }
                    }

                    //获取菜品类别
                    ReportCategoryDishesList = new List<Dishes>();
                    AllDishesList = new List<Dishes>();
                    // AllDishesList now refers to the list filtered above. Later branches filter
                    // from it while JsonModellist is replaced.
                    AllDishesList = JsonModellist;
                    // With no two-level category selected, the filter depends on
                    // Public.IsViewAllDishesCategory and on the one-level category.
                    if (twoLevelCategoryId == 0)
                    {
                        if (Public.IsViewAllDishesCategory)
                        {
                            //一级类型选择全部
                            if (oneLevelCategoryId == 0)
                            {
                                // Keeps dishes whose rcid belongs to any known two-level category.
                                // For example, with categories 5 and 7, dishes with rcid 5, 7 and
                                // 9 leave only the first two.
                                JsonModellist = AllDishesList.Where(s => kdDishesTwoLevelCategory.Where(o => o.rcid == s.rcid).Count() > 0).ToList();
                            }
                            else
                            {
                                // Collects the rcids of the two-level categories under the
                                // selected one-level category, then keeps the dishes whose rcid is
                                // in that set.
                                List<int> towLevelCategroyBuff = new List<int>();
                                foreach (reportcategory temp in kdDishesTwoLevelCategory.Where(s => s.fatherid == oneLevelCategoryId))
                                {
                                    towLevelCategroyBuff.Add(temp.rcid);
                                }
                                JsonModellist = AllDishesList.Where(s => towLevelCategroyBuff.Where(o => o == s.rcid).Count() > 0).ToList();
                            }
                        }
                        else
                        {
                            // With the setting off, every dish is shown and oneLevelCategoryId is
                            // ignored.
                            JsonModellist = AllDishesList;
                        }
                    }
                    else
                    {
                        // Type 0 matches on rcid and accepts only dishes whose storecategoryid is
                        // 0. Type 1 matches on storecategoryid alone.
                        if (classType == 0)
                        {
                            for (int i = 1; i <= JsonModellist.Count; i++)
                            {
                                if (twoLevelCategoryId == JsonModellist[i - 1].rcid && JsonModellist[i - 1].storecategoryid == 0)
                                {
                                    ReportCategoryDishesList.Add(JsonModellist[i - 1]);
                                }
                            }
                        }
                        else if (classType == 1)
                        {
                            for (int i = 1; i <= JsonModellist.Count; i++)
                            {
                                if (twoLevelCategoryId == JsonModellist[i - 1].storecategoryid)
                                {
                                    ReportCategoryDishesList.Add(JsonModellist[i - 1]);
                                }
                            }
                        }
                        // Any other classType leaves ReportCategoryDishesList empty, so nothing is
                        // shown.
                        JsonModellist = ReportCategoryDishesList;
                    }

                    // When no dish is left, the page labels are not updated, GetgdOrderCount is
                    // not queued, and every slot stays hidden.
                    int grdCount = JsonModellist.Count;
                    if (grdCount > 0)
                    {
                        //计算菜品的行数
                        int RowNumTotal = grdCount % colnumber == 0 ? grdCount / colnumber : (grdCount / colnumber + 1);
                        // Both values use ceiling division. With 30 dishes, 4 columns and a page
                        // size of 28, there are 8 rows in total and 2 pages.
                        dishesPages = (grdCount % number == 0 ? (grdCount / number) : (grdCount / number + 1));
                        int NumCount = 0;
                        int NumCount2 = 0;
                        int RowNum = 0;
                        int ColNum = 0;
                        lblPageI.Content = currentPage.ToString();
                        lblPageS.Content = dishesPages.ToString();
                        // Index of the first dish on this page. For page 2 with a page size of 28,
                        // it starts at 28.
                        NumCount = ((currentPage - 1) * number);
                        //计算当前页显示的行数
                        if (currentPage != dishesPages)
                        {
                            // Every page except the last shows exactly 7 rows. The row math agrees
                            // with the page size only when number equals 7 times colnumber.
                            RowNum = 7;
                        }
                        else
                        {
                            // On the last page the rows still needed are the total rows minus 7
                            // per earlier page. For example, 8 - 7 = 1 row on page 2.
                            RowNum = RowNumTotal - ((currentPage - 1) * 7);
                        }
                        for (int i = 1; i <= RowNum; i++)
                        {
                            //计算每一行最多能显示菜品的大小
                            if (i < RowNum)
                            {
                                ColNum = colnumber;
                            }
                            else
                            {
                                if (currentPage != dishesPages)
                                {
                                    ColNum = colnumber;
                                }
                                else
                                {
                                    // On the last row of the last page, the column count is
                                    // whatever remains. For example, 30 - (28 + 0) = 2 dishes in
                                    // that final row.
                                    ColNum = grdCount - (((currentPage - 1) * number) + NumCount2);
                                }
                            }

                            for (int j = 1; j <= ColNum; j++)
                            {
                                // NumCount is the index into the whole filtered list, and
                                // NumCount2 counts the dishes already placed on this page.
                                NumCount++;
                                NumCount2++;
                                //将菜品转化为前台可用的菜品类
                                if (JsonModellist[NumCount - 1].dishesid != -1)
                                {
                                    // Entries with dishesid -1 are not converted. They use their
                                    // spellfood data further down.
                                    dishesClass = DishesMethodClass.DishesToDishesClass(JsonModellist[NumCount - 1], null, 1, 0);
                                    if (null == dishesClass)
                                    {
                                        // When the conversion returns null, the slot for this
                                        // column is left hidden and the next dish goes into the
                                        // next column, so a gap appears.
                                        continue;
                                    }
                                }
                                //查找菜品界面
                                DishesCtl = null; DishesCtl = grdDishes.FindName("dishesControl" + (i - 1).ToString() + j.ToString()) as DishesControl;
                                if (DishesCtl != null)
                                {
                                    DishesCtl.Visibility = Visibility.Visible;
                                    // Normal dishes bind their count badge to the dishesCountList
                                    // entry with DishesType 0 and their dishesId. FirstOrDefault
                                    // gives a null Source when there is no entry.
                                    if (JsonModellist[NumCount - 1].dishesid != -1)
                                    {
                                        DishesCtl.spellfood = null;
                                        DishesCtl.dishesclass = dishesClass;
                                        DishesCtl.Dishes_Load(dishesClass, Public.OrderNoOnOffBool);                                        
                                        DishesCtl.TabIndex = dishesClass.dishesId;
                                        (DishesCtl.FindName("disheCount") as TextBlock).SetBinding(TextBlock.TextProperty, new Binding("Count") { Source = dishesCountList.Where(s => s.DishesId == DishesCtl.dishesclass.dishesId && s.DishesType == 0).FirstOrDefault() });
                                        (DishesCtl.FindName("bddishe") as Border).SetBinding(Border.VisibilityProperty, new Binding("IsView") { Source = dishesCountList.Where(s => s.DishesId == DishesCtl.dishesclass.dishesId && s.DishesType == 0).FirstOrDefault() });
                                    }
                                    else
                                    {
                                        // A dishesid -1 entry is shown under its spellfood name
                                        // with TabIndex -1. Its badge binds to the entry with
                                        // DishesType 1 and its spellfoodid.
                                        DishesCtl.spellfood = JsonModellist[NumCount - 1].spellfood;
                                        DishesCtl.dishesclass = new DishesClass() { dishesName = JsonModellist[NumCount - 1].spellfood.spellfoodname };
                                        DishesCtl.Dishes_Load(DishesCtl.dishesclass, Public.OrderNoOnOffBool);
                                        DishesCtl.TabIndex = -1;
                                        (DishesCtl.FindName("disheCount") as TextBlock).SetBinding(TextBlock.TextProperty, new Binding("Count") { Source = dishesCountList.Where(s => s.DishesId == DishesCtl.spellfood.spellfoodid && s.DishesType == 1).FirstOrDefault() });
                                        (DishesCtl.FindName("bddishe") as Border).SetBinding(Border.VisibilityProperty, new Binding("IsView") { Source = dishesCountList.Where(s => s.DishesId == DishesCtl.spellfood.spellfoodid && s.DishesType == 1).FirstOrDefault() });
                                    }
                                    // A guqingflag of -2 dims the name area with black at 0.5
                                    // opacity and shows dishesGuqing. Any other value restores the
                                    // normal background and collapses dishesGuqing.
                                    if (DishesCtl.dishesclass.guqingflag == -2)
                                    {
                                        txtDishesNameBig = null; txtDishesNameBig = DishesCtl.FindName("dishesNameBig") as TextBlock;
                                        if (txtDishesNameBig != null)
                                        {
                                            gddishesCtr = null; gddishesCtr = txtDishesNameBig.Parent as Grid;
                                            if (gddishesCtr != null)
                                            {
                                                gddishesCtr.Background = new SolidColorBrush(colorblack); gddishesCtr.Background.Opacity = 0.5;
                                            }
                                        }
                                        txtDishesGuqing = null; txtDishesGuqing = DishesCtl.FindName("dishesGuqing") as TextBlock;
                                        if (txtDishesGuqing != null)
                                        {
                                            txtDishesGuqing.Visibility = Visibility.Visible;
                                        }
                                    }
                                    else
                                    {
                                        txtDishesNameBig = null; txtDishesNameBig = DishesCtl.FindName("dishesNameBig") as TextBlock;
                                        if (txtDishesNameBig != null)
                                        {
                                            Grid DishesLidext = txtDishesNameBig.Parent as Grid; DishesLidext.Background = new SolidColorBrush(colord9edf7); DishesLidext.Background.Opacity = 1;
                                        }
                                        txtDishesGuqing = null; txtDishesGuqing = DishesCtl.FindName("dishesGuqing") as TextBlock;
                                        if (txtDishesGuqing != null)
                                        {
                                            txtDishesGuqing.Visibility = Visibility.Collapsed;
                                        }
                                    }
                                    DishesCtl.BorderBrush = new SolidColorBrush(colorb1c4c9);
                                    // Only the first row gets a top border and only the first
                                    // column gets a left border. Every cell has right and bottom
                                    // borders, so neighbouring cells never draw a double line.
                                    if (i == 1)
                                    {
                                        if (j == 1)
                                        {
                                            DishesCtl.BorderThickness = new Thickness(1, 1, 1, 1);
                                        }
                                        else
                                        {
                                            DishesCtl.BorderThickness = new Thickness(0, 1, 1, 1);
                                        }
                                    }
                                    else
                                    {
                                        if (j == 1)
                                        {
                                            DishesCtl.BorderThickness = new Thickness(1, 0, 1, 1);
                                        }
                                        else
                                        {
                                            DishesCtl.BorderThickness = new Thickness(0, 0, 1, 1);
                                        }
                                    }
                                }
                            }
                        }
                        // BeginInvoke queues GetgdOrderCount to run after this dispatcher
                        // operation, once all slots are filled.
                        this.Dispatcher.BeginInvoke(new DelegateDishesWindowI1(GetgdOrderCount));
                    }
                }));
            }
            catch (Exception ex)
            {
                // This catch handles exceptions thrown out of Dispatcher.Invoke, so EndInvoke sees
                // a normal finish.
                WriteLog("LoadGridDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        private void ctrDishes_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Restores the normal background when the pointer leaves a dish. Dishes whose
                // dishesGuqing text is visible keep their dimmed look.
                DishesControl dishesctr = sender as DishesControl;
                TextBlock txtDishesGuqing = dishesctr.FindName("dishesGuqing") as TextBlock;
                if (txtDishesGuqing != null)
                {
                    if ((txtDishesGuqing).Visibility == Visibility.Visible)
                    {
                        return;
                    }
                }
                // A control without a dishesCtrGrid element throws here, and the exception is only
                // logged.
                Grid gddishesCtr = dishesctr.FindName("dishesCtrGrid") as Grid;
                gddishesCtr.Background = new SolidColorBrush(colord9edf7);
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseLeave出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void ctrDishes_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Applies the hover colour colora9cddf. A dish showing dishesGuqing is left
                // untouched, just as in ctrDishes_MouseLeave.
                DishesControl dishesctr = sender as DishesControl;
                TextBlock txtDishesGuqing = dishesctr.FindName("dishesGuqing") as TextBlock;
                if (txtDishesGuqing != null)
                {
                    if ((txtDishesGuqing).Visibility == Visibility.Visible)
                    {
                        return;
                    }
                }
                Grid gddishesCtr = dishesctr.FindName("dishesCtrGrid") as Grid;
                gddishesCtr.Background = new SolidColorBrush(colora9cddf);
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseEnter出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 加载快捷菜品信息
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadMnemonicGrdDishes(List<Dishes> JsonModellist)
        {
            // Fills the quick-entry panel from a dish list. Visible MnemonicDishesControl slots
            // are reset and collapsed first. Then the slot whose name ends with the list index
            // gets each qualifying dish, and the panel scrolls back to the top.
            try
            {
                //1清空数据
                for (int i = 0; i < gdDishes.Children.Count; i++)
                {
                    MnemonicDishesControl mnemonicDishesctr = gdDishes.Children[i] as MnemonicDishesControl;
                    if (mnemonicDishesctr != null && mnemonicDishesctr.Visibility == Visibility.Visible)
                    {
                        // A visible slot whose grid brush reads "#fff2f2f2" goes through
                        // MnemonicDishesCtl_MouseLeave before it is collapsed. Its look is
                        // therefore reset when the slot is reused.
                        if ((mnemonicDishesctr.FindName("MnemonicDishesGrid") as Grid).Background.ToString().ToLower() == "#fff2f2f2")
                        {
                            MnemonicDishesCtl_MouseLeave(mnemonicDishesctr, null);
                        }
                        mnemonicDishesctr.Visibility = Visibility.Collapsed;
                    }
                }
                //2将数据放入容器中,显示菜品
                for (int i = 0; i < JsonModellist.Count; i++)
                {
                    dishesClass = new DishesClass();
                    // Uses the first entry of dishesPrices. A dish with no price entries throws,
                    // and the catch ends the fill for all later dishes.
                    dishesClass = dishesApiClass.MenuClassToDishesClass(new MenuClass { dishesNo = JsonModellist[i].dishesno, price = JsonModellist[i].dishesPrices[0].price, pricea = JsonModellist[i].dishesPrices[0].pricea });
                    dishesClass.dishesName = JsonModellist[i].dishesname.bSubstring(0, 28);
                    dishesClass.packageCount = 1;
                    dishesClass.sendtime = "";
                    dishesClass.remark = "";
                    dishesClass.remarkTemp = "";
                    dishesClass.TaoCanRemark = "";
                    dishesClass.TaoCanRemarkTemp = "";
                    // A dish is shown only when dishesdns is null or has entries, and dishesDps is
                    // not null. An empty non-null dishesdns list skips the dish.
                    if (dishesClass.dishesdns == null || dishesClass.dishesdns.Count != 0)
                    {
                        if (dishesClass.dishesDps != null)
                        {
                            // The slot name uses the list index, so a skipped dish leaves its slot
                            // collapsed instead of moving later dishes forward.
                            MnemonicDishesControl mnemonicDishesctr = gdDishes.FindName("MnemonicDishesCtl" + i.ToString()) as MnemonicDishesControl;
                            if (mnemonicDishesctr != null)
                            {
                                mnemonicDishesctr.Visibility = Visibility.Visible;
                                mnemonicDishesctr.dishesclass = dishesClass;
                                // When the StartnumOrSumnumControl plugin exists, it runs with a
                                // count object that starts at 1. The count is read back after
                                // Execute, so the value the plugin leaves is what gets shown.
                                IPlugger startnumOrSumnumPlugin = Public.GetPluginByName("StartnumOrSumnumControl");
                                if (null != startnumOrSumnumPlugin)
                                {
                                    StartnumOrSumnumClass startnumOrSumnumClass = new StartnumOrSumnumClass();
                                    startnumOrSumnumClass.count = 1;
                                    MenuClass dihesClass = new MenuClass()
                                    {
                                        dishesId = dishesClass.dishesId,
                                        startnum = dishesClass.startnum,
                                        sumnum = dishesClass.sumnum
                                    };
                                    startnumOrSumnumPlugin.Register(new object[] { 0, startnumOrSumnumClass, dihesClass, gdOrder });
                                    startnumOrSumnumPlugin.Execute("Keyboard");
                                    mnemonicDishesctr.Dishes_Load(dishesClass, startnumOrSumnumClass.count);
                                }
                                else
                                {
                                    mnemonicDishesctr.Dishes_Load(dishesClass, 1);
                                }
                                // TabIndex holds the dish id, as in the main grid.
                                mnemonicDishesctr.TabIndex = dishesClass.dishesId;
                                mnemonicDishesctr.Focusable = true;//添加将焦点定位到菜品上的功能
                                //数量输入框事件
                                txtMnemonicDishesCtl = mnemonicDishesctr.FindName("txtbEcou") as TextBox;
                                if (txtMnemonicDishesCtl != null)
                                {
                                    // Handlers are detached and attached again each time a slot is
                                    // refilled, so a reused slot calls each of them once.
                                    txtMnemonicDishesCtl.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(txtMnemonicDishesCtl_PreviewKeyDown);
                                    txtMnemonicDishesCtl.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(txtMnemonicDishesCtl_TextChanged);
                                    txtMnemonicDishesCtl.LostFocus -= new RoutedEventHandler(txtMnemonicDishesCtl_LostFocus);
                                    txtMnemonicDishesCtl.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(txtMnemonicDishesCtl_PreviewKeyDown);
                                    txtMnemonicDishesCtl.TextChanged += new System.Windows.Controls.TextChangedEventHandler(txtMnemonicDishesCtl_TextChanged);
                                    txtMnemonicDishesCtl.LostFocus += new RoutedEventHandler(txtMnemonicDishesCtl_LostFocus);
                                }
                                // Applies the MouseEnter look to the first dish shown.
                                if (i == 0)
                                {
                                    MnemonicDishesCtl_MouseEnter(mnemonicDishesctr, null);
                                }
                            }
                        }
                    }
                }
                // Scrolls the panel back to the top, so a new list starts at its first dish.
                SVgdDishes.ScrollToHome();
            }
            catch (Exception ex)
            {
                WriteLog("LoadMnemonicGrdDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void txtMnemonicDishesCtl_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Walks up from the TextBox through its parent Grid to the MnemonicDishesControl,
                // then resets the quantity to "1" and hides the quantity box and its CountName
                // label.
                Grid gdCount = (sender as TextBox).Parent as Grid;
                MnemonicDishesControl dishes = gdCount.Parent as MnemonicDishesControl;
                if ((dishes.FindName("txtbEcou") as TextBox) != null)
                {
                    (dishes.FindName("txtbEcou") as TextBox).Text = "1";
                    (dishes.FindName("txtbEcou") as TextBox).Visibility = Visibility.Hidden;
                }
                if ((dishes.FindName("CountName") as TextBlock) != null)
                {
                    (dishes.FindName("CountName") as TextBlock).Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtMnemonicDishesCtl_LostFocus出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void txtMnemonicDishesCtl_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Checks each edit of the quantity box. An input that is not a number, is larger
                // than 9999 or has more than two decimal places gets a toast and a reset to "1".
                // Resetting to "1" raises this event again, and "1" passes every check.
                TextBox txtValue = sender as TextBox;
                Grid gdCount = txtValue.Parent as Grid;
                MnemonicDishesControl dishes = gdCount.Parent as MnemonicDishesControl;
                // This check runs before double.Parse below, so Parse is only reached for text
                // that passed IsNumber and is not a lone ".".
                if (!txtValue.Text.ToString().Trim().IsNumber() || txtValue.Text == ".")
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_PleaseenterthecorrectNum").ToString()).show();
                    txtValue.Text = "1";
                    se = txtValue;
                    // The box is stored in the field se, and focus plus select-all are queued at
                    // Background priority. They therefore run after the current text change and
                    // input handling have finished.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { System.Windows.Input.Keyboard.Focus(se); se.SelectAll(); }));
                    return;
                }
                if (txtValue.Text.Length >= 1 && double.Parse(txtValue.Text) > 9999)
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thenumbercannotexceed999").ToString()).show(); txtValue.Text = "1";
                    se = txtValue;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { System.Windows.Input.Keyboard.Focus(se); se.SelectAll(); }));
                    return;
                }
                // Counts the characters after the first "." For example, "1.234" has 3 and is
                // rejected, while "1.23" passes.
                if (txtValue.Text.IndexOf(".") != -1 && txtValue.Text.Substring(txtValue.Text.IndexOf(".") + 1).Length > 2)
                {
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_OnlyTwoDecimalDigitsCanBeEntered").ToString()).show(); txtValue.Text = "1";
                    se = txtValue;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { System.Windows.Input.Keyboard.Focus(se); se.SelectAll(); }));
                    return;
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtMnemonicDishesCtl_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        private void txtMnemonicDishesCtl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Handles keys in the quantity box. On Return, it orders the dish with the derived
                // start and sum numbers, resets the box to "1" and moves focus to
                // DishesNoToSearch.
                TextBox txtValue = sender as TextBox;
                Grid gdCount = txtValue.Parent as Grid;
                MnemonicDishesControl dishes = gdCount.Parent as MnemonicDishesControl;
                double startnum = 0; double sumnum = 0;
                // The text is parsed on every key press before the key takes effect, so startnum
                // and sumnum come from the text as it stood before this keystroke.
                getBarCodeCountOrWeightCount(double.Parse(txtValue.Text), out startnum, out sumnum);
                if (e.Key == System.Windows.Input.Key.Return && startnum > 0)
                {
                    if (txtValue.Visibility == Visibility.Visible)
                    {
                        // Clearing check before the shared order routine is called stops the dish
                        // settings screen from opening for quick-entry dishes.
                        check = false;//菜品快捷键不显示菜品设置界面
                        DishesOrMnemonicDishesMouseDown(dishes, startnum, sumnum, false);
                        txtValue.Text = "1";
                        DishesNoToSearch.Focus();
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Return && startnum == 0)
                {
                    // Return with a startnum of 0 only shows a toast. A negative startnum matches
                    // neither branch, so nothing happens.
                    Toast.makeText(grdDishes, Application.Current.TryFindResource("str_Thenumberofdishescannotbe0").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtMnemonicDishesCtl_PreviewKeyDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
    }
}
