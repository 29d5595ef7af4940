/*
 * Prepares the dishes window after a table is opened. DishesWindowLoadsInit can reload the menu,
 * seeds zero counters for menu and combination dishes, and regroups each combination's details. It
 * then appends each combination to the shared dish list as a pseudo-dish and sets the waiter
 * label. LoadModelEntityInit derives the category lists and their counters from that same dish
 * list on the UI dispatcher. LoadgdAlreadyOrdersInit fills the order grid from the table's
 * existing orders or from dishes saved per bill number, or auto-adds flagged dishes. It relies on
 * CheckgdOrderRemove to update a matching row instead of adding a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using System.Media;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models.Requests;
using System.Windows.Interop;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Plugger;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using XmlNode = System.Xml.XmlNode;
using XmlDocument = System.Xml.XmlDocument;
using System.Xml;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using DishesModel = PelvaVia.Catering.Models.DishesModel;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DishesWindow : Window, PelvaVia.Catering.Plugger.IPluginHost
    {
        #region 方法

        /// <summary>
        /// 初始化解析菜单数据方法
        /// </summary>
        /// <returns></returns>
        private int DishesWindowLoadsInit()
        {
            // Returns 0 on success and 1 on failure; a missing menu and any thrown exception both
            // give 1, so the caller cannot tell them apart.
            try
            {
                // The menu is fetched and deposit settings copied only while the flag is true.
                // Because the method sets it back to true near the end, these steps are skipped
                // only when other code has cleared it before the call.
                if (setRequestsClass.ShareTableFlag==true)
                {
                    #region 获取返回的菜单存入静态菜单实体

                    // The table number and the reservation order number select the menu to load;
                    // the bool result alone decides whether initialization continues.
                    bool re = PublicClass.DishesMenu_Load(deskClass.strTableNo, deskClass.resv_order, 1, true, 1);

                    if (re) //获取返回的菜单实体
                    {
                        //菜单菜品下载是否成功
                    }
                    else
                    {
                        // The message text comes from application resources. The modal box stays
                        // on top and out of the taskbar, and the early return leaves the dish
                        // lists and ShareTableFlag untouched.
                        new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK) { Topmost = true, ShowInTaskbar = false }.ShowDialog();
                        return 1;
                    }

                    // Deposit fields are refreshed only on the successful load path; when the flag
                    // is false they keep whatever values they already had.
                    isOpenDeposit = setRequestsClass.isOpenDeposit;
                    depositType = setRequestsClass.depositType;
                    depositAmount = setRequestsClass.depositMoney;
                    deposit_amount = setRequestsClass.deposit_amount;
                    depositStatus = setRequestsClass.deposit_status;
                    #endregion
                }

                #region 判断是否异常和快餐店

                // Every menu dish gets a counter entry of type 0 with count 0, keyed by dish id
                // and rcid. A null or empty list adds nothing, and entries are appended to
                // whatever the list already holds.
                if (setRequestsClass.dihsesListKd != null)
                {
                    if (setRequestsClass.dihsesListKd.Count > 0)
                    {
                        foreach (Dishes DisheTmp in setRequestsClass.dihsesListKd)
                        {
                            dishesCountList.Add(new GetDishesCountClass
                            {
                                DishesId = DisheTmp.dishesid,
                                DishesType = 0,
                                Count = 0,
                                RcId = DisheTmp.rcid
                            });
                        }
                    }
                }

                #region ***** 加载餐厅特色组合菜 *****
                
                // Combination dishes get counter entries of type 1, and their store category id is
                // stored in the RcId slot instead of a report category id.
                if (setRequestsClass.spellfoodList != null)
                {
                    if (setRequestsClass.spellfoodList.Count > 0)
                    {
                        foreach (DishesModel.Spellfood DisheTmp in setRequestsClass.spellfoodList)
                        {
                            dishesCountList.Add(new GetDishesCountClass
                            {
                                DishesId = DisheTmp.spellfoodid,
                                DishesType = 1,
                                Count = 0,
                                RcId = DisheTmp.storecategoryid
                            });
                        }
                    }
                }

                // Rebuilds each combination's detail list from the menu. Details whose dish is not
                // on the menu are dropped, and details sharing a dish id are merged into one
                // entry. Example: details (dish 5, size 1), (dish 5, size 2) and (dish 9, size 1)
                // give two entries: dish 5 with prices for sizes 1 and 2, and dish 9 with the size
                // 1 price.
                if (setRequestsClass.spellfoodList != null)
                {
                    foreach (DishesModel.Spellfood spellfoodtmp in setRequestsClass.spellfoodList)
                    {
                        List<DishesModel.SpellfoodDetail> spellfooddetaildishes = new List<DishesModel.SpellfoodDetail>();

                        foreach (DishesModel.SpellfoodDetail sfoodtmp in spellfoodtmp.spellfooddetaildishes)
                        {
                            // The lookup runs against the same list that this loop appends
                            // pseudo-dishes to, but those carry id -1 and so only match a detail
                            // whose dish id is -1.
                            Dishes dishtmp = setRequestsClass.dihsesListKd.Where(s => s.dishesid == sfoodtmp.dishesid).FirstOrDefault();
                            if (dishtmp != null)
                            {
                                // For a repeat dish, the price whose dnid matches this detail is
                                // added to the existing entry's price list. If no price matches,
                                // FirstOrDefault adds null.
                                if (spellfooddetaildishes.Where(s => s.dishesid == dishtmp.dishesid).Count() > 0)
                                {
                                    spellfooddetaildishes.Where(s => s.dishesid == dishtmp.dishesid).FirstOrDefault().dishes.dishesPrices.Add(dishtmp.dishesPrices.Where(s => s.dnid == sfoodtmp.dnid).FirstOrDefault());
                                }
                                else
                                {
                                    DishesModel.SpellfoodDetail spellfoodDetailtmp = new DishesModel.SpellfoodDetail();
                                    // The entry holds the Clone result rather than the menu dish,
                                    // and its price list is then swapped for a new list holding
                                    // only the matching size.
                                    spellfoodDetailtmp.dishes = dishtmp.Clone() as Dishes;
                                    spellfoodDetailtmp.dishesid = dishtmp.dishesid;
                                    spellfoodDetailtmp.dnid = sfoodtmp.dnid;
                                    spellfoodDetailtmp.dishes.dishesPrices = new List<MenuDishesPrice>();
                                    spellfoodDetailtmp.dishes.dishesPrices.Add(dishtmp.dishesPrices.Where(s => s.dnid == sfoodtmp.dnid).FirstOrDefault());
                                    spellfooddetaildishes.Add(spellfoodDetailtmp);
                                }
                            }
                        }
                        // Replaces the received details with the grouped ones. The pseudo-dish
                        // added next has id -1, mnemonic "hg", empty price and practice lists, and
                        // the combination's store category, which lets LoadModelEntityInit count
                        // that category.
                        spellfoodtmp.spellfooddetaildishes = spellfooddetaildishes;

                        //餐厅特殊组合菜也作为一个菜品传给后台
                        setRequestsClass.dihsesListKd.Add(new Dishes
                        {
                            dishesid = -1,
                            dishesno = "",
                            mnemonic = "hg",
                            barcode = "",
                            dishesname = spellfoodtmp.spellfoodname,
                            storecategoryid = spellfoodtmp.storecategoryid,
                            spellfood=spellfoodtmp,
                            dishesPrices = new List<MenuDishesPrice>(),
                            dishesPractices = new List<disheprice>()
                        });
                    }
                }
                #endregion
                #endregion
                // Reached only when nothing above failed, so the next call will fetch the menu
                // again.
                setRequestsClass.ShareTableFlag = true;
                #region ***** 加载全键盘数据 Modify 2014-08-09 *****

                // The new thread does no loading itself. It only queues LoadMnemonicGrdDishes on
                // the UI dispatcher at Background priority and then ends, so the grid is built on
                // the UI thread after higher-priority work. IsBackground keeps the thread from
                // holding the process open.
                if (Public.isFullKeyboard)
                {
                    threadDishesWindow4 = new Thread(() =>
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                        {
                            LoadMnemonicGrdDishes(setRequestsClass.dihsesListKd);
                        });
                    });
                    threadDishesWindow4.SetApartmentState(ApartmentState.STA);
                    threadDishesWindow4.IsBackground = true;
                    threadDishesWindow4.Start();
                }
                #endregion

                #region 初始化菜品已点份数的方法，已下单菜的TAG值为0，已退菜的TAG值为1

                gdAlreadyOrder.Tag = 0;
                #endregion

                #region  初始化菜单大类分类及各类下菜品个数
                //0表示菜单大类，1表示菜子大类
                dishesCurentPage = 1;
                // Both paging positions restart at the first page each time the window is
                // initialized.
                reportcategorypage = 1;
                #endregion

                #region 服务员信息修改 Modify 2015.3.4


                // With defaultOrderer 0, the table's recorded sender wins when senduserid is
                // non-zero, and its id also goes into TabIndex. With no sender, a waiter picked at
                // table opening (openFlag 1) is used once and the flag is consumed; otherwise the
                // logged-in user is used. Example: senduserid 0 and openFlag 0 shows the login
                // name. tableInfoList must hold at least one table.
                if (Public.defaultOrderer == 0)
                {
                    if (setRequestsClass.tableInfoList[0].senduserid == 0 && WaiterNos.openFlag == 1)
                    {
                        WaiterName.Content = WaiterNos.WaiterName;
                        WaiterName.Tag = WaiterNos.WaiterNo;
                        WaiterNos.openFlag = 0;
                    }
                    else if (setRequestsClass.tableInfoList[0].senduserid == 0 && WaiterNos.openFlag == 0)
                    {
                        WaiterName.Content = Public.loginName;
                        WaiterName.Tag = Public.LoginNo;
                    }
                    else
                    {
                        WaiterName.Content = setRequestsClass.tableInfoList[0].sendusername;
                        WaiterName.TabIndex = setRequestsClass.tableInfoList[0].senduserid;
                        WaiterName.Tag = setRequestsClass.tableInfoList[0].senduserno;
                    }
                }
                else
                {
                    // With a non-zero defaultOrderer the table's recorded sender is ignored; only
                    // a waiter picked at opening or the logged-in user is shown.
                    if (WaiterNos.openFlag == 1)
                    {
                        WaiterName.Content = WaiterNos.WaiterName;
                        WaiterName.Tag = WaiterNos.WaiterNo;
                        WaiterNos.openFlag = 0;
                    }
                    else
                    {
                        WaiterName.Content = Public.loginName;
                        WaiterName.Tag = Public.LoginNo;
                    }
                }
                #endregion

                return 0;
            }
            catch (Exception exp)
            {
                // Source, inner exception, message and stack trace are concatenated into a single
                // log entry before the failure code is returned.
                WriteLog("DishesWindowLoadsInit出错:"
                    + exp.Source + exp.InnerException + exp.Message + exp.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// 加载页面初始化对象
        /// </summary>
        private void LoadModelEntityInit()
        {
            // Invoke blocks the calling thread until the whole body has run on the UI thread; all
            // list rebuilding below happens there.
            this.Dispatcher.Invoke((Action)(() =>
            {
                // These three lists are recreated on every call, while the counter lists filled at
                // the end are only appended to.
                setRequestsClass.reportcategoryValidErJiLists = new List<reportcategory>();

                kdDishesOneLevelCategory = new List<reportcategory>();
                kdDishesTwoLevelCategory = new List<reportcategory>();

                // When all categories are shown and the menu is not empty, each second-level
                // category used by at least one dish is kept. Its parent is added once, checked by
                // rcid against fatherid, taking the first used child's order. Example: used
                // children A and B under parent 1 give one parent entry and two child entries.
                if (setRequestsClass.dihsesListKd.Count > 0 && Public.IsViewAllDishesCategory)
                {
                    foreach (var item in BasicsStaticInformationClass.reportcategoryErJiLists)
                    {
                        if (setRequestsClass.dihsesListKd.Where(o => o.rcid == item.rcid).Count() > 0)
                        {
                            if (kdDishesOneLevelCategory.Where(s => s.rcid == item.fatherid).Count() == 0)
                            {
                                kdDishesOneLevelCategory.Add(new reportcategory
                                {
                                    classType = 0,
                                    rcid = item.fatherid,
                                    rcname = item.fathername,
                                    rcno = item.fatherno,
                                    order = item.order
                                });
                            }
                            kdDishesTwoLevelCategory.Add(new reportcategory
                            {
                                fatherid = item.fatherid,
                                classType = 0,
                                rcid = item.rcid,
                                rcname = item.rcname,
                                rcno = item.rcno,
                                order = item.order
                            });
                        }
                    }
                    kdDishesOneLevelCategory = kdDishesOneLevelCategory.Distinct().ToList();
                    kdDishesTwoLevelCategory = kdDishesTwoLevelCategory.Distinct().ToList();
                }

                // Store categories come first in the valid list. Each one with at least one dish
                // whose storecategoryid equals its id becomes a classType 1 entry, and that
                // includes combination pseudo-dishes.
                if (BasicsStaticInformationClass.sdclist.Count > 0)
                {
                    for (int i = 0; i < BasicsStaticInformationClass.sdclist.Count; i++)
                    {
                        if (setRequestsClass.dihsesListKd.Where(o => o.storecategoryid == BasicsStaticInformationClass.sdclist[i].id).Count() > 0)
                        {
                            reportcategory reportcategoryTmp = new reportcategory();
                            reportcategoryTmp.classType = 1;
                            reportcategoryTmp.rcid = BasicsStaticInformationClass.sdclist[i].id;
                            reportcategoryTmp.rcname = BasicsStaticInformationClass.sdclist[i].storecategoryname;
                            reportcategoryTmp.rcno = BasicsStaticInformationClass.sdclist[i].storecategoryno;
                            reportcategoryTmp.order = BasicsStaticInformationClass.sdclist[i].order;
                            setRequestsClass.reportcategoryValidErJiLists.Add(reportcategoryTmp);
                        }
                    }
                }

                // Report categories are added only for dishes without a store category
                // (storecategoryid 0). A dish assigned to a store category therefore counts only
                // under that store category.
                for (int i = 0; i < BasicsStaticInformationClass.reportcategoryErJiLists.Count; i++)
                {
                    if (setRequestsClass.dihsesListKd.Where(o => o.rcid == BasicsStaticInformationClass.reportcategoryErJiLists[i].rcid && o.storecategoryid == 0).Count() > 0)
                    {
                        setRequestsClass.reportcategoryValidErJiLists.Add(BasicsStaticInformationClass.reportcategoryErJiLists[i]);
                    }
                }

                // All counters start at 0 and hidden. In view-all mode both category levels get
                // counters. Otherwise the counters follow the valid list, so store-category
                // entries appear here with an unset fatherid.
                if (Public.IsViewAllDishesCategory)
                {
                    foreach (reportcategory itmOne in kdDishesOneLevelCategory)
                    {
                        dishesOneLevelCategoryCountList.Add(new GetDishesTypeCountClass
                        {
                            ParentId = itmOne.fatherid,
                            RcId = itmOne.rcid,
                            Count = 0,
                            IsView = Visibility.Hidden
                        });
                    }

                    foreach (reportcategory itmTwo in kdDishesTwoLevelCategory)
                    {
                        dishesTwoLevelCategoryCountList.Add(new GetDishesTypeCountClass
                        {
                            ParentId = itmTwo.fatherid,
                            RcId = itmTwo.rcid,
                            Count = 0,
                            IsView = Visibility.Hidden
                        });
                    }
                }
                else
                {
                    foreach (reportcategory itmTwo in setRequestsClass.reportcategoryValidErJiLists)
                    {
                        dishesTwoLevelCategoryCountList.Add(new GetDishesTypeCountClass
                        {
                            ParentId = itmTwo.fatherid,
                            RcId = itmTwo.rcid,
                            Count = 0,
                            IsView = Visibility.Hidden
                        });
                    }
                }
            }));
        }
        /// <summary>
        /// 初始化餐台转菜方法
        /// </summary>
        private void LoadgdAlreadyOrdersInit()
        {
            // The whole grid setup runs synchronously on the UI thread, because it adds controls
            // to gdOrder.
            this.Dispatcher.Invoke((Action)(() =>
            {
                #region 初始化餐台转菜或加订菜方法

                // Existing ordered dishes of the first table are loaded first, so
                // CheckgdOrderRemove can find their rows when auto-added dishes are processed
                // later.
                LoadgdAlreadyOrders(setRequestsClass.tableInfoList[0].orderDishesList, 0);
                #endregion

                #region  在打开套菜界面打开获取界面传来的参数后自动组装菜品

                // Any exception from assembling the passed-in data is swallowed, so the rest of
                // the grid setup still runs.
                try
                {
                    if (getfromWindowFlagClass.FuPingOpenFlag)
                    {
                        AssembleFuPingInformation();
                    }
                }
                catch (Exception)
                {
                }
                #endregion

                #region 设置已点菜品已和未点菜品的区域是否需要展示
                // A table with existing orders shows the unsent view only when dishes were saved
                // for its bill number. Those dishes are then replayed into gdOrder; otherwise the
                // ordered view is shown.
                if (setRequestsClass.tableInfoList[0].orderDishesList.Count != 0)
                {
                    if (getFormReturnsCls.saveDish.Count > 0)
                    {
                        string billno = setRequestsClass.tableInfoList[0].billno;
                        if (getFormReturnsCls.saveDish.ContainsKey(billno))
                        {
                            // The click handler is called directly with null arguments just to
                            // switch the visible list.
                            lblWxd_MouseDown(null, null);
                            List<MenuClass> listTmp = getFormReturnsCls.saveDish[billno];
                            for (int i = 0; i < listTmp.Count; i++)
                            {
                                // LoadNoOrder and CurrentLine are applied in turn to the orderEdit
                                // field, which the next lines place into the grid.
                                LoadNoOrder(listTmp[i]);
                                CurrentLine(orderEdit);

                                // Each row goes to the current counter value, which then advances
                                // by one. Example: starting at 0, three saved dishes land in rows
                                // 0, 1 and 2.
                                Grid.SetRow(orderEdit, dishesListWRow);
                                gdOrder.Children.Add(orderEdit);

                                //清台加菜位置始终从1开始，数据库是由小到大，所以往大的方面进行累加
                                if (dishesListWRow == 0)
                                {
                                    dishesListWRow = 1;
                                }
                                else
                                {
                                    dishesListWRow = dishesListWRow + 1;
                                }
                            }
                            // The recount, the scroll to the newest row and DeleteByOrderNo run
                            // only once, after every saved dish has been placed.
                            gdOrderCount();
                            gdOrderSV.ScrollToBottom();
                            DeleteByOrderNo();
                        }
                        else
                        {
                            lblYxd_MouseDown(null, null);
                        }
                    }
                    else
                    {
                        lblYxd_MouseDown(null, null);
                    }
                }
                else
                {
                    // With no existing orders the unsent view is shown. Auto-adding below happens
                    // only for _source 1, and only when some dish is flagged per person, per
                    // table, as tick, or has a reservation price.
                    lblWxd_MouseDown(null, null);
                    if (_source == 1)
                    {
                        //点套菜
                        // 增加 isyudingdishes == 1 条件
                        if (setRequestsClass.dihsesListKd.Where(o => o.isautoloadingpeople == 1 || o.isautoloadingtable == 1 || o.dishesPrices.Where(s => s.isyudingdishes == 1).ToList().Count > 0 || o.istick == 1).Count() > 0)
                        {
                            // Dishes already saved for this bill are replayed further down instead
                            // of being auto-added again.
                            if (!getFormReturnsCls.saveDish.ContainsKey(setRequestsClass.tableInfoList[0].billno)) //修复自动加载的菜
                            {
                                // This flag stays false and is passed unchanged to every auto-add
                                // call below.
                                bool CheckgdOrderOK = false;
                                BeneFitClass BeneFitClasstmp;
                                // Per-person and tick dishes are added with the guest count as
                                // quantity. Example: 4 guests add each such dish at 4 portions. If
                                // a row for the dish already exists, CheckgdOrderRemove updates it
                                // and no new row is added.
                                if (setRequestsClass.tableInfoList[0].member > 0)
                                {
                                    foreach (Dishes DishesTmp in setRequestsClass.dihsesListKd.Where(o => o.isautoloadingpeople == 1))
                                    {
                                        if (DishesTmp != null)
                                        {
                                            if (!CheckgdOrderRemove(DishesTmp, setRequestsClass.tableInfoList[0].member))
                                            {
                                                BeneFitClasstmp = new BeneFitClass();
                                                dishesTurnDishesClassGrdOrderAdd(CheckgdOrderOK, BeneFitClasstmp, DishesTmp, setRequestsClass.tableInfoList[0].member, 0);
                                            }
                                        }
                                    }
                                    foreach (Dishes DishesTmp in setRequestsClass.dihsesListKd.Where(o => o.istick == 1))
                                    {
                                        if (DishesTmp != null)
                                        {
                                            if (!CheckgdOrderRemove(DishesTmp, setRequestsClass.tableInfoList[0].member))
                                            {
                                                BeneFitClasstmp = new BeneFitClass();
                                                dishesTurnDishesClassGrdOrderAdd(CheckgdOrderOK, BeneFitClasstmp, DishesTmp, setRequestsClass.tableInfoList[0].member, 0);
                                            }
                                        }
                                    }
                                }
                                // Per-table dishes use the table count as quantity, under the same
                                // update-or-add rule.
                                if (setRequestsClass.tableInfoList[0].tablecount > 0)
                                {
                                    foreach (Dishes DishesTmp in setRequestsClass.dihsesListKd.Where(o => o.isautoloadingtable == 1))
                                    {
                                        if (DishesTmp != null)
                                        {
                                            if (!CheckgdOrderRemove(DishesTmp, setRequestsClass.tableInfoList[0].tablecount))
                                            {
                                                BeneFitClasstmp = new BeneFitClass();
                                                dishesTurnDishesClassGrdOrderAdd(CheckgdOrderOK, BeneFitClasstmp, DishesTmp, setRequestsClass.tableInfoList[0].tablecount, 0);
                                            }
                                        }
                                    }
                                }

                                // With a reservation order, every reservation price of a dish is
                                // handled in turn. Each one is added with its own reservation
                                // count and remark. A second price for the same dish finds the
                                // first row and only updates it to count 1.
                                if (deskClass.resv_order != null && deskClass.resv_order != "")
                                {
                                    foreach (Dishes DishesTmp in
                                    setRequestsClass.dihsesListKd.Where(o => o.dishesPrices.Where(s => s.isyudingdishes == 1).ToList().Count > 0)) //预定价
                                    {
                                        if (DishesTmp != null)
                                        {
                                            foreach (var item in DishesTmp.dishesPrices)
                                            {
                                                if (item.isyudingdishes == 1) //是预定价  满足测试菜的需求  所以当isyudingdishes 都默认传1，页面在判断SC栏位是否为0的菜加入到已点菜里面
                                                {
                                                    // For dishes whose name may be changed, the current
                                                    // name and price are handed to the name-change
                                                    // editor state before the add.
                                                    if (DishesTmp.changenameflag == 1)  //是否允许更改菜品名称
                                                    {
                                                        //点菜品修改 把菜品名称和价格送过去
                                                        dishesChangNameEditFromcls.DisheschangName = DishesTmp.dishesname;
                                                        dishesChangNameEditFromcls.DisheschangPrice = DishesTmp.price;
                                                    }

                                                    //获取预定菜品的洗准做法列表错做法映射菜中
                                                    if (!string.IsNullOrEmpty(item.yudingpracticeids))
                                                    {
                                                        // The comma-separated practice ids are matched
                                                        // against the dish's practices, and ids with no
                                                        // match are skipped. Example: "3,7" where only
                                                        // practice 3 exists yields a list holding practice
                                                        // 3. The list is rebuilt only when ids are present.
                                                        DPracticeTmpList = new List<disheprice>();
                                                        string[] tmpids = item.yudingpracticeids.Split(new char[] { ',' });
                                                        for (int j = 0; j < tmpids.Length; j++)
                                                        {
                                                            string zf_id = tmpids[j];
                                                            disheprice dtmp =
                                                            DishesTmp.dishesPractices
                                                            .Where(s => s.practiceid == int.Parse(zf_id)).FirstOrDefault();
                                                            if (dtmp != null)
                                                            {
                                                                DPracticeTmpList.Add(dtmp);
                                                            }
                                                        }
                                                    }

                                                    // For dishes with several sizes, the chosen size's
                                                    // prices, commissions, limit, cost and packing are
                                                    // put into getFormReturnsCls for the add routine to
                                                    // use.
                                                    if (DishesTmp.dishesPrices.Count > 1)
                                                    {
                                                        getFormReturnsCls.raddnTabIndex = item.dnid;
                                                        getFormReturnsCls.raddnname = item.dnname;
                                                        getFormReturnsCls.raddnprice = item.price;
                                                        getFormReturnsCls.raddnpricea = item.pricea;
                                                        getFormReturnsCls.raddnpricea = item.price;
                                                        getFormReturnsCls.raddnmemberprice = item.memberprice;
                                                        getFormReturnsCls.raddnSpecialOffer = item.specialOffer;
                                                        getFormReturnsCls.raddnChefPrice = item.cookcommission;
                                                        getFormReturnsCls.raddnOrderPrice = item.ordercommission;
                                                        getFormReturnsCls.raddnDeliveryPrice = item.deliverycommission;
                                                        getFormReturnsCls.raddnlimitnum = item.limitnum;
                                                        getFormReturnsCls.raddnradecost = item.radecost;
                                                        getFormReturnsCls.raddnpacking = item.packing;
                                                    }
                                                    if (!CheckgdOrderRemove(DishesTmp, 1))
                                                    {
                                                        dishesTurnDishesClassGrdOrderAdd(false,
                                                        new BeneFitClass(),
                                                        DishesTmp,
                                                        item.yudingcount,
                                                        0, item.remark);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Dishes saved for this bill are replayed into the grid in the same way as
                    // above, after any auto-added rows. The order count check always holds inside
                    // this branch.
                    if (getFormReturnsCls.saveDish.Count > 0
                        && setRequestsClass.tableInfoList[0].orderDishesList.Count == 0)
                    {
                        string billno = setRequestsClass.tableInfoList[0].billno;
                        if (getFormReturnsCls.saveDish.ContainsKey(billno))
                        {
                            List<MenuClass> listTmp = getFormReturnsCls.saveDish[billno];

                            for (int i = 0; i < listTmp.Count; i++)
                            {
                                LoadNoOrder(listTmp[i]);
                                CurrentLine(orderEdit);

                                Grid.SetRow(orderEdit, dishesListWRow);
                                gdOrder.Children.Add(orderEdit);

                                //清台加菜位置始终从1开始，数据库是由小到大，所以往大的方面进行累加
                                if (dishesListWRow == 0)
                                {
                                    dishesListWRow = 1;
                                }
                                else
                                {
                                    dishesListWRow = dishesListWRow + 1;
                                }
                            }
                            gdOrderCount();
                            gdOrderSV.ScrollToBottom();
                            DeleteByOrderNo();
                        }
                    }
                }
                #endregion
            }));
        }
        /// <summary>
        /// 检查订菜或者已下单已找到的菜改变了其做法信息或者备注中的份数重新赋值
        /// </summary>
        /// <param name="DishesTmp"></param>
        /// <param name="dishesEditorFromclsCount"></param>
        /// <returns></returns>
        private bool CheckgdOrderRemove(Dishes DishesTmp, double dishesEditorFromclsCount)
        {
            // Returns true when an existing row was updated, so callers skip adding a new row. Any
            // exception returns false, and callers then add the dish as a new row.
            try
            {
                bool CheckgdOrderOK = false;
                // Only the first row matching the dish number is updated, because the loop breaks
                // after it.
                foreach (OrderEdit DishesTemp in gdOrder.Children)
                {
                    // Rows with a non-zero packageZfFlag are never matched, so those dishes still
                    // get a row of their own.
                    if (DishesTemp != null && DishesTemp.menuclass.dishesNo == DishesTmp.dishesno
                        && DishesTemp.menuclass.packageZfFlag == 0)
                    {
                        CheckgdOrderOK = true;
                        // The editor state is loaded with the new count and the row's own remark
                        // and status, so applying it below changes only the quantity. The other
                        // count field (czcount) is reset to 0.
                        dishesEditorFromcls.count = dishesEditorFromclsCount;
                        dishesEditorFromcls.czcount = 0;
                        dishesEditorFromcls.remark = DishesTemp.menuclass.remark;
                        dishesEditorFromcls.remarkTemp = DishesTemp.menuclass.remarkTemp;
                        dishesEditorFromcls.dishesstatus = DishesTemp.menuclass.detailStatus;
                        // The staged editor values are applied to the found row first; the editor
                        // remark state is cleared only afterwards, and then
                        // MaiZengAddOrDeleteClass is called with the row's menu entry.
                        orderEditRemarkMouseDown(DishesTemp, DishesTemp.menuclass, DishesTemp.menuclass.orderPractices, DishesTemp.menuclass.toppingsList);
                        dishesApiClass.ClsdishesEditorremark();
                        MaiZengAddOrDeleteClass(DishesTemp.menuclass);
                        break;
                    }
                }
                // False means no plain row with this dish number exists yet.
                return CheckgdOrderOK;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

    }
}
