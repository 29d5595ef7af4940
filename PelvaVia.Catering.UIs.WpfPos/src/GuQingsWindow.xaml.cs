/*
 * Drives a full-screen window where staff mark dishes, practices and toppings as sold out or
 * limited, and lift those marks again. GetSellOffDishesVoid fetches the list for the current type
 * flag (1 dishes, 2 practices, 3 toppings) into one of three master lists. LoadGridDishes,
 * LoadGridDishesDp or LoadGridDishesTp then draws a seven-row page of tiles from that list, and
 * the dish grid also has category buttons and search filtering. A side panel, filled by gdYiGuQing
 * and LoadgdGuQings, lists entries already marked under tab types 1 to 4. Clicking a tile or a
 * side row checks the privilege, may open a dialog, sends the change through ApiSetSaleOff and
 * fetches both views again. The type flag, type, dish, units, count and reason are read from the
 * static Returns.GuQingReasonFromcls when sending, so those fields must hold the current change
 * first.
 */
using Returns = PelvaVia.Catering.Models.Returns;
using Requests = PelvaVia.Catering.Models.Requests;
using DishesModel = PelvaVia.Catering.Models.DishesModel;
using PublicFormDll = PelvaVia.Catering.UIs.PublicForms;
using IAComponents = PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service.Print;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// GuQingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuQingsWindow : Window
    {
        //DishesControl : UserControl 类
        DishesControl DishesCtl;

        //GuQingSUserControl : UserControl 类
        GuQingSUserControl GuQingSUserCtl;

        /// <summary>
        /// Scratch entry reused by LoadgdGuQings; on each pass it points at the server entry of the
        /// row being built, so dnX is written onto that entry itself.
        /// </summary>
        Returns.getSaleOffInfos getSaleOffInfo = new Returns.getSaleOffInfos();

        /// <summary>
        /// Entries of the picked category, rebuilt on every LoadGridDishes call; when a category is
        /// chosen, the page is drawn from this list.
        /// </summary>
        List<Returns.getSaleOffInfos> ReportCategoryDishesList = new List<Returns.getSaleOffInfos>();
        /// <summary>
        /// The last list handed to LoadGridDishes; while search text is present, Binding pages
        /// through this list, so paging stays inside the search results instead of jumping back to
        /// the full list.
        /// </summary>
        List<Returns.getSaleOffInfos> AllDishesList = new List<Returns.getSaleOffInfos>();

        /// <summary>
        /// Button data for the category control being loaded; each control keeps its own instance
        /// through buttoncr, so replacing this field does not change controls already loaded.
        /// </summary>
        ButtonControlClass btnReportCategory;

        /// <summary>
        /// Request object rebuilt before every fetch; the sold-out list sets its type field, while
        /// the tile lists set guqingtype.
        /// </summary>
        Requests.SaleOffInfoReq SaleOffInfo;

        /// <summary>
        /// Master list for type flag 1 (dishes), replaced on each GetSellOffDishesVoid; search,
        /// paging and the category filter all start from it.
        /// </summary>
        List<Returns.getSaleOffInfos> getSaleOffInfosLists = new List<Returns.getSaleOffInfos>();
        /// <summary>
        /// Master list for type flag 2 (practices); null text fields are replaced with empty
        /// strings right after loading.
        /// </summary>
        List<Returns.getSaleOffDpInfos> getSaleOffDpInfosLists = new List<Returns.getSaleOffDpInfos>();
        /// <summary>
        /// Master list for type flag 3 (toppings); only barcode is replaced with an empty string
        /// after loading.
        /// </summary>
        List<Returns.getSaleOffTpInfos> getSaleOffTpInfosLists = new List<Returns.getSaleOffTpInfos>();

        /// <summary>
        /// Entries already marked under the current side tab, as returned by
        /// getSellOffDishesOrpracticeVoid and drawn by LoadgdGuQings.
        /// </summary>
        List<Returns.getSaleOffInfos> getYiGuQingOrXianShouLists = new List<Returns.getSaleOffInfos>();

        //总页数 - 菜品
        int dishesPages;
        //当前菜类
        int currentReportCategory;
        //当前页码 - 菜品
        int dishesCurentPage;
        //总页数 - 菜类
        int reportcategoryPages;
        //当前页码 - 菜类
        int reportcategorypage;

        /// <summary>
        /// Second-level categories that have at least one dish in getSaleOffInfosLists, sorted by
        /// order; built in the constructor and paged by the two-argument Binding.
        /// </summary>
        List<reportcategory> reportcategoryErJiList = new List<reportcategory>();

        /// <summary>
        /// Search results for dishes; SearchDishesList fills this list, passes it to LoadGridDishes
        /// and then drops its reference.
        /// </summary>
        List<Returns.getSaleOffInfos> searchDishesInfoList = new List<Returns.getSaleOffInfos>();
        /// <summary>
        /// Search results for practices, built by SearchDishesList from getSaleOffDpInfosLists.
        /// </summary>
        List<Returns.getSaleOffDpInfos> searchDishesDpInfoList = new List<Returns.getSaleOffDpInfos>();
        /// <summary>
        /// Search results for toppings, built by SearchDishesList from getSaleOffTpInfosLists.
        /// </summary>
        List<Returns.getSaleOffTpInfos> searchDishesTpInfoList = new List<Returns.getSaleOffTpInfos>();

        string bodyString = string.Empty;

        /// <summary>
        /// Shared tile model: ctrDishes_MouseDown stores the clicked tile's model here, and
        /// CancelGuQingVoid reads it afterwards, so these two must run in that order with nothing
        /// in between that rebuilds it.
        /// </summary>
        DishesClass dishesClass;
        /// <summary>
        /// Scratch unit entry, filled per unit when tiles are built and once per edit in
        /// lblXuGai_MouseDown.
        /// </summary>
        MenuDishesPrice MenuDishesPriceCls;
        /// <summary>
        /// Next row index in the side panel grid; it starts at 0 and goes up by one for every row
        /// added.
        /// </summary>
        int dishesListYRow;

        /// <summary>
        /// Authorization data passed in by the constructor; Authorize overwrites it with whatever
        /// the authorization dialog returns.
        /// </summary>
        Requests.AuthorizationRequestsClass AuthorizationRequestsClass;

        /// <summary>
        /// Grey used for the text of side tabs that are not chosen.
        /// </summary>
        Color colorFF666666 = (Color)ColorConverter.ConvertFromString("#FF666666");
        /// <summary>
        /// Pink used for the chosen side tab's text and its 2-pixel underline.
        /// </summary>
        Color coloFFFC6878 = (Color)ColorConverter.ConvertFromString("#FFFC6878");

        /// <summary>
        /// Action label of the side row built most recently; only used while that row's handlers
        /// are attached.
        /// </summary>
        Label lblS;

        /// <summary>
        /// Scratch references to the parts of a tile (name block, mark text, price text and the
        /// name's parent grid), looked up with FindName on each tile.
        /// </summary>
        TextBlock txtDishesNameBig;
        TextBlock txtDishesGuqing;
        TextBlock txtDishesPrice;
        Grid gddishesCtr;

        /// <summary>
        /// The set or edit dialog last opened by OpenGuQingReasonWindow.
        /// </summary>
        guQingReasonWindow guQingReason;

        MenuItem menuItemBack;
        /// <summary>
        /// Help menu item built by MenuItem_BackOrHelp; its header text is also passed to the
        /// command it binds to F1.
        /// </summary>
        MenuItem menuItemHelp;

        /// <summary>
        /// Soft keyboard popup; it exists only when CreateKeyboards ran on load, which happens only
        /// without a full keyboard.
        /// </summary>
        System.Windows.Controls.Primitives.Popup popupKeyboards;
        /// <summary>
        /// Text box the soft keyboard was last opened for, set by OpenKeyboards.
        /// </summary>
        TextBox focusedTextBox;

        /// <summary>
        /// White is the normal tile background; black at half opacity darkens marked tiles; light
        /// grey is the tile border; f2f2f2 is the hover background.
        /// </summary>
        Color colorWhite = (Color)ColorConverter.ConvertFromString("White");
        Color colorblack = (Color)ColorConverter.ConvertFromString("black");
        Color colorLightGray = (Color)ColorConverter.ConvertFromString("LightGray");
        Color colorf2f2f2 = (Color)ColorConverter.ConvertFromString("#f2f2f2");

        /// <summary>
        /// Parameterless delegate used to queue InitQuickBack on the dispatcher from the
        /// constructor.
        /// </summary>
        private delegate void delegateGuQingWindow();

        /// <summary>
        /// GuQingsWindow弹出式Model窗口类的重载构造函数
        /// </summary>
        /// <param name="AuthorizationRequestsClass">权限授权类</param>
        public GuQingsWindow(Requests.AuthorizationRequestsClass AuthorizationRequestsClass)
        {
            // Any failure during setup is logged and the constructor returns, leaving the window
            // open with whatever parts were already loaded.
            try
            {
                _AppCode.ShortcutMenu.CurrentShortcutMenuWindow = 7;
                this.InitializeComponent();
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
                // The width is set to the primary screen; Window_SizeChanged also forces the
                // maximized state on every resize.
                this.Width = SystemParameters.PrimaryScreenWidth;
                // Queued at Render priority, so the F1 binding is set up after the constructor
                // finishes and the XAML content exists.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateGuQingWindow(InitQuickBack));
                // With a null argument the field keeps its default null until Authorize assigns
                // it.
                if (AuthorizationRequestsClass != null)
                    this.AuthorizationRequestsClass = AuthorizationRequestsClass;
                // Both the dish page and the category page start at 1; Binding clamps later moves
                // into the range 1 to the page count.
                dishesCurentPage = 1;
                reportcategorypage = 1;

                // Flag 1 (dishes) must be stored before the first fetch, because
                // GetSellOffDishesVoid, paging, hover and click handlers all branch on this static
                // value.
                Returns.GuQingReasonFromcls.GuQingTypeFlag = 1;
                // Fills getSaleOffInfosLists before the call returns and only queues the drawing,
                // so the category filter below already sees the loaded dishes.
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                // Selects side tab 1 and fetches its list of marked entries.
                gdYiGuQing(1);

                //读取有估清菜品的菜类
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Keeps only categories that own at least one loaded dish, so empty categories
                    // get no button.
                    reportcategoryErJiList = new List<reportcategory>();
                    for (int i = 0; i < BasicsStaticInformationClass.reportcategoryErJiLists.Count; i++)
                    {
                        // For example, if categories 3 and 5 exist but only dishes with rcid 5
                        // were loaded, only category 5 is added.
                        if (getSaleOffInfosLists.Where(o => o.rcid == BasicsStaticInformationClass.reportcategoryErJiLists[i].rcid).Count() > 0) { reportcategoryErJiList.Add(BasicsStaticInformationClass.reportcategoryErJiLists[i]); }
                    }

                    reportcategoryErJiList = reportcategoryErJiList.OrderBy(o => o.order).ToList();
                    // One column and 7 per page match the seven category controls below the fixed
                    // "All" button; page 1 is drawn first.
                    LoadGridReportCategory(reportcategoryErJiList, 1, 7, 1);
                }));
                // With a full keyboard, the search box takes focus so typing starts a search at
                // once.
                isFullKeyboardsetDishesNoToSearchFocus();

                // Runs after the first render, so the call below does not delay showing the
                // window.
                this.ContentRendered += (cro, cre) =>
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Runs on a background task with both arguments null; any exception it
                        // throws stays inside the task.
                        Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                    });
                };

            }
            catch (Exception ex)
            {
                // The log line joins source, inner exception, message and stack trace into one
                // string; every handler in this window logs this way.
                WriteLog("GuQingsWindow出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Called after construction and after each type switch, so focus goes back to the search
        /// box only with a full keyboard.
        /// </summary>
        private void isFullKeyboardsetDishesNoToSearchFocus()
        {
            if (Public.isFullKeyboard)
                DishesNoToSearch.Focus();
        }

        /// <summary>
        /// Fetches the entries already marked under a side tab type (1 to 4) and queues the side
        /// panel rebuild.
        /// </summary>
        private void getSellOffDishesOrpracticeVoid(int guqingtype)
        {
            try
            {

                // The tab type goes into the request's type field; GetSellOffDishesVoid fills
                // guqingtype instead.
                SaleOffInfo = new Requests.SaleOffInfoReq();
                SaleOffInfo.type = guqingtype;
                bodyString = string.Empty;
                Models.Common.ApiModel<Returns.getSaleOffInfos> responseApiModels = new DishesQueryService().GetSaleOffDishesByOrpractice(SaleOffInfo, true);
                // A null response or a non-zero code shows a message box; with a null response the
                // ?. operator gives a null message.
                if (responseApiModels == null || responseApiModels.code != "0")
                {
                    new PublicFormDll.MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), responseApiModels?.msg, IAComponents.MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }

                // The list is stored before drawing, so the field always matches the panel that
                // will be drawn.
                getYiGuQingOrXianShouLists = responseApiModels.list;
                // Queued at Background priority, so the panel is rebuilt after pending
                // higher-priority dispatcher work, such as the grid drawing queued just before.
                gdGuQing.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadgdGuQingsDelegate(LoadgdGuQings), getYiGuQingOrXianShouLists);
            }
            catch (Exception ex)
            {
                WriteLog("getSellOffDishesOrpracticeVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Fetches the tile list for type flag 1, 2 or 3, stores it in the matching master list and
        /// then either reapplies the current search or draws the grid.
        /// </summary>
        private void GetSellOffDishesVoid(int guqingtype)
        {
            try
            {
                // A fresh request carries only guqingtype; any other flag value sends no request
                // and leaves every list unchanged.
                SaleOffInfo = new Requests.SaleOffInfoReq();
                SaleOffInfo.guqingtype = guqingtype;

                // Held as object because each type flag returns a different generic response type;
                // it is cast back to that type further down.
                object responseApiModels = null;
                if (guqingtype == 1)
                    responseApiModels = new DishesQueryService().GetSaleOffDishes<Models.Common.ApiModel<DishesModel.SaleOffDishesByDishesDetail>>(SaleOffInfo, true);
                else if (guqingtype == 2)
                    responseApiModels = new DishesQueryService().GetSaleOffDishes<Models.Common.ApiModel<Returns.getSaleOffDpInfos>>(SaleOffInfo, true);
                else if (guqingtype == 3)
                    responseApiModels = new DishesQueryService().GetSaleOffDishes<Models.Common.ApiModel<Returns.getSaleOffTpInfos>>(SaleOffInfo, true);

                // A null response shows the network message and a non-zero code shows the service
                // message; the code afterwards still runs inside the try.
                if (responseApiModels == null)
                {
                    new PublicFormDll.MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), System.Windows.Application.Current.TryFindResource("str_Pleasecheckiftheinternetworksnormally").ToString(), IAComponents.MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }
                else if (((Models.Common.ApiModel)responseApiModels).code != "0")
                {
                    new PublicFormDll.MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), ((Models.Common.ApiModel)responseApiModels).msg, IAComponents.MsgBoxButton.OK) { Owner = this, ShowInTaskbar = false }.ShowDialog();
                }

                if (guqingtype == 1)
                {
                    // The dish response wraps its entries in the newlist of the first list
                    // element, unlike the practice and topping responses.
                    getSaleOffInfosLists = ((Models.Common.ApiModel<DishesModel.SaleOffDishesByDishesDetail>)responseApiModels).list[0].newlist;

                    // With search text present, the refreshed list is filtered again, so a change
                    // made during a search keeps showing the search results.
                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        SearchDishesList(null);
                    }
                    else
                    {
                        // Redraws with the stored page and category, so after a set or cancel the
                        // user stays on the same page and category.
                        grdDishesDp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadGridDishesDelegate(LoadGridDishes), getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, dishesCurentPage, currentReportCategory);
                    }
                    
                }
                else if (guqingtype == 2)
                {
                    getSaleOffDpInfosLists = ((Models.Common.ApiModel<Returns.getSaleOffDpInfos>)responseApiModels).list;

                    // Empty practice fields are set to "" because the practice search calls
                    // Contains and ToUpper on barcode, practiceno and mnemonic directly.
                    foreach (var item in getSaleOffDpInfosLists)
                    {
                        if (string.IsNullOrEmpty(item.barcode))
                            item.barcode = "";
                        if (string.IsNullOrEmpty(item.practiceno))
                            item.practiceno = "";
                        if (string.IsNullOrEmpty(item.mnemonic))
                            item.mnemonic = "";
                    }

                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        SearchDishesList(null);
                    }
                    else
                    {
                        // Practices use 5 columns and 35 per page, and a refresh always goes back
                        // to page 1.
                        grdDishesDp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadGridDishesDpDelegate(LoadGridDishesDp), getSaleOffDpInfosLists, 5, 35, 1);
                    }
                }
                else if (guqingtype == 3)
                {
                    getSaleOffTpInfosLists = ((Models.Common.ApiModel<Returns.getSaleOffTpInfos>)responseApiModels).list;

                    // Only barcode is normalized for toppings; tpno and firstspell are used as the
                    // service sends them.
                    foreach (var item in getSaleOffTpInfosLists)
                    {
                        if (string.IsNullOrEmpty(item.barcode))
                            item.barcode = "";

                    }

                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        SearchDishesList(null);
                    }
                    else
                    {
                        // Same paging as practices: 5 columns, 35 per page, page 1.
                        grdDishesTp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadGridDishesTpDelegate(LoadGridDishesTp), getSaleOffTpInfosLists, 5, 35, 1);
                    }

                }


            }
            catch (Exception ex)
            {
                WriteLog("GetSellOffDishesVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }


        }

        /// <summary>
        /// Signature used to queue LoadGridDishes through Dispatcher.BeginInvoke with its five
        /// arguments.
        /// </summary>
        private delegate void LoadGridDishesDelegate(List<Returns.getSaleOffInfos> JsonModellist, int colnumber, int number, int currentPage, int ReportCategoryId);
        /// <summary>
        /// 显示菜品
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        /// <param name="ReportCategoryId"></param>
        private void LoadGridDishes(List<Returns.getSaleOffInfos> JsonModellist, int colnumber, int number, int currentPage, int ReportCategoryId)
        {
            try
            {
                // Every tile visible from the last page is hidden first; this page then shows only
                // the tiles it fills, so unused slots stay hidden.
                for (int iii = 0; iii < grdDishes.Children.Count; iii++)
                {
                    DishesCtl = null;
                    DishesCtl = grdDishes.Children[iii] as DishesControl;
                    if (DishesCtl != null)
                    {
                        if (DishesCtl.Visibility == Visibility.Visible)
                        {
                            DishesCtl.Visibility = Visibility.Hidden;
                        }
                    }
                }
                // Both lists are replaced on each call; AllDishesList keeps the unfiltered input
                // for Binding to page through later.
                ReportCategoryDishesList = new List<Returns.getSaleOffInfos>();
                AllDishesList = new List<Returns.getSaleOffInfos>();
                AllDishesList = JsonModellist;
                // iCount is the number of entries to lay out, either the whole input or only those
                // of the chosen category.
                int iCount = 0;
                // Category 0 means "all": every item counts and no rcid filter is applied.
                if (ReportCategoryId == 0) { iCount = JsonModellist.Count; JsonModellist = AllDishesList; }
                else
                {
                    // One-based scan over the input; each entry whose rcid equals the chosen
                    // category is copied and counted.
                    for (int ii = 1; ii <= JsonModellist.Count; ii++)
                    {
                        if (ReportCategoryId == JsonModellist[ii - 1].rcid)
                        {
                            ReportCategoryDishesList.Add(JsonModellist[ii - 1]);
                            iCount++;
                        }
                    }
                    // When a category is picked, JsonModellist becomes the filtered list here, yet
                    // the scan below still compares rcid, so each scan step advances by one within
                    // the filtered list.
                    JsonModellist = ReportCategoryDishesList;
                }


                if (iCount > 0)
                {
                    // Rows needed for the whole filtered list, rounded up; with 4 columns, 30
                    // items give 8 rows.
                    int iColnumber = iCount % colnumber == 0 ? iCount / colnumber : iCount / colnumber + 1;
                    // Total pages, rounded up; with 28 per page, 30 items give 2 pages, 28 give 1.
                    dishesPages = iCount % number == 0 ? iCount / number : iCount / number + 1;

                    // iij is the one-based index of the entry being placed and iiji counts entries
                    // placed on this page; iFor_i is the number of rows and iFor_j the number of
                    // tiles in the current row.
                    int iij = 0;
                    int iiji = 0;
                    int iFor_i = 0;
                    int iFor_j = 0;
                    // The same two labels show the page for all three grids, so the last grid
                    // drawn owns them.
                    lblPageI.Content = currentPage.ToString();
                    lblPageS.Content = dishesPages.ToString();
                    //本页起始序号
                    iij = (currentPage - 1) * number;
                    // Any page before the last fills all 7 grid rows.
                    if (currentPage != dishesPages)
                    {
                        iFor_i = 7;
                    }
                    else
                    {
                        // On the last page only the rows left over are drawn; 30 items in 4
                        // columns need 8 rows, so page 2 draws 8 - 7 = 1 row. The fixed 7 matches
                        // the seven grid rows in the XAML.
                        iFor_i = iColnumber - (currentPage - 1) * 7;
                    }
                    // Rows are one-based here but zero-based in the tile names, which is why
                    // FindName below uses iii - 1.
                    for (int iii = 1; iii <= iFor_i; iii++)
                    {
                        if (iii < iFor_i)
                        {
                            iFor_j = colnumber;
                        }
                        else if (currentPage != dishesPages)
                        {
                            iFor_j = colnumber;
                        }
                        else
                        {
                            // The last row of the last page holds what remains after the items
                            // already placed; for 30 items, page 2 starts after 28, so the single
                            // row holds 2.
                            iFor_j = iCount - ((currentPage - 1) * number + iiji);
                        }
                        for (int iiii = 1; iiii <= iFor_j; iiii++)
                        {
                            // With no category filter the next entry is simply the next index,
                            // starting after (currentPage - 1) * number; on page 2 with 28 per
                            // page the first tile shows entry 29.
                            if (ReportCategoryId == 0)
                            {
                                iij = iij + 1;
                                iiji = iiji + 1;
                            }
                            else
                            {
                                // With a category filter, iij is an index into the unfiltered
                                // list, so the scan skips forward to the next item of this
                                // category instead of just adding one.
                                for (int iiiii = iij + 1; iiiii <= JsonModellist.Count; iiiii++)
                                {

                                    if (ReportCategoryId == JsonModellist[iiiii - 1].rcid)
                                    {
                                        iij = iiiii;
                                        iiji = iiji + 1;
                                        break;
                                    }
                                }


                            }

                            // A new model per tile, so tiles never share unit lists with each
                            // other.
                            dishesClass = new DishesClass();
                            MenuDishesPriceCls = new MenuDishesPrice();
                            dishesClass.dishesdns = new List<MenuDishesPrice>();
                            dishesClass.dishesDps = new List<disheprice>();
                            // Each unit of the dish becomes one price entry; price and pricea both
                            // take dishesidprice, and the per-unit guqingstaus and salenum are
                            // kept for the tile.
                            foreach (var item in JsonModellist[iij - 1].menudishescosts)
                            {
                                MenuDishesPriceCls = new MenuDishesPrice();
                                MenuDishesPriceCls.dishesid = item.dishesid;
                                MenuDishesPriceCls.dnid = item.dnid;
                                MenuDishesPriceCls.dnname = item.dnname;
                                MenuDishesPriceCls.price = item.dishesidprice;
                                MenuDishesPriceCls.pricea = item.dishesidprice;
                                MenuDishesPriceCls.radecost = item.ratedcost;
                                MenuDishesPriceCls.guqingflag = item.guqingstaus;
                                MenuDishesPriceCls.type = item.type;
                                MenuDishesPriceCls.salenum = item.salenum;
                                dishesClass.dishesdns.Add(MenuDishesPriceCls);
                            }
                            if (dishesClass.dishesdns != null)
                            {
                                // An entry with no units is skipped, which leaves its tile slot
                                // hidden and empty.
                                if (dishesClass.dishesdns.Count == 0) { continue; }
                            }
                            dishesClass.dishesId = JsonModellist[iij - 1].dishesid;
                            dishesClass.dishesNo = JsonModellist[iij - 1].dishesno;
                            dishesClass.barcode = string.IsNullOrEmpty(JsonModellist[iij - 1].barcode) ? "" : JsonModellist[iij - 1].barcode;
                            // The name is passed through bSubstringClass.bSubstring with start 0
                            // and length 28 before it is stored for display.
                            dishesClass.dishesName = bSubstringClass.bSubstring(JsonModellist[iij - 1].dishesname, 0, 28);
                            dishesClass.Mnemonic = JsonModellist[iij - 1].mnemonic;
                            dishesClass.dishesRcid = JsonModellist[iij - 1].rcid;

                            // These ordering-related fields get fixed values here and are not
                            // taken from the sale-off entry.
                            dishesClass.fatherrcid = -1;
                            dishesClass.dishesMinimum = 0;
                            dishesClass.dishesProportionservice = 0;
                            dishesClass.dishesChangpriceFlag = 0;
                            dishesClass.dishesChangnameFlag = 0;
                            dishesClass.dishesLengthTime = 30;
                            dishesClass.dishesWeighing = 0;
                            dishesClass.dishesTakeAway = 0;
                            dishesClass.dishesPackFlag = 0;
                            // The dish-level status picks the tile's mark below: -2 and -3 are
                            // marked, anything else is drawn plain.
                            dishesClass.guqingflag = JsonModellist[iij - 1].guqingstaus;

                            dishesClass.menuid = 0;
                            dishesClass.packageCount = 0;
                            dishesClass.sendtime = "";

                            DishesCtl = null;
                            // Tile names are built as row index from 0 followed by column from 1,
                            // so row 3, column 2 finds "dishesControl22"; the XAML names must keep
                            // this pattern.
                            DishesCtl = grdDishes.FindName("dishesControl" + (iii - 1).ToString() + iiii.ToString()) as DishesControl;

                            if (DishesCtl != null)
                            {
                                DishesCtl.Visibility = Visibility.Visible;
                                DishesCtl.dishesclass = dishesClass;
                                // Dishes_Load draws the tile from the model, with
                                // Public.OrderNoOnOffBool as its second argument.
                                DishesCtl.Dishes_Load(dishesClass, Public.OrderNoOnOffBool);
                                // TabIndex carries the dish id on the tile.
                                DishesCtl.TabIndex = dishesClass.dishesId;

                                // A flag of -2 shows the sold-out mark and -3 the limited mark;
                                // both darken the tile to half-opaque black.
                                if (DishesCtl.dishesclass.guqingflag == -2 || DishesCtl.dishesclass.guqingflag == -3)
                                {
                                    txtDishesNameBig = null;
                                    txtDishesNameBig = DishesCtl.FindName("dishesNameBig") as TextBlock;
                                    if (txtDishesNameBig != null)
                                    {
                                        gddishesCtr = null;
                                        gddishesCtr = txtDishesNameBig.Parent as Grid;
                                        if (gddishesCtr != null)
                                        {
                                            gddishesCtr.Background = new SolidColorBrush(colorblack);
                                            gddishesCtr.Background.Opacity = 0.5;
                                        }
                                    }

                                    txtDishesGuqing = null;
                                    txtDishesGuqing = DishesCtl.FindName("dishesGuqing") as TextBlock;

                                    if (txtDishesGuqing != null)
                                    {
                                        txtDishesGuqing.Visibility = System.Windows.Visibility.Visible;
                                        if (DishesCtl.dishesclass.guqingflag == -3)
                                        {
                                            txtDishesGuqing.Text = System.Windows.Application.Current.TryFindResource("str_Limited").ToString();
                                        }
                                        else if (DishesCtl.dishesclass.guqingflag == -2)
                                        {
                                            txtDishesGuqing.Text = System.Windows.Application.Current.TryFindResource("str_Soldout").ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // Tiles are reused from page to page, so the non-marked branch
                                    // must reset the background and hide the mark left by an
                                    // earlier item.
                                    txtDishesNameBig = null;
                                    txtDishesNameBig = DishesCtl.FindName("dishesNameBig") as TextBlock;
                                    if (txtDishesNameBig != null)
                                    {
                                        Grid gdP = txtDishesNameBig.Parent as Grid;
                                        gdP.Background = new SolidColorBrush(colorWhite);
                                        gdP.Background.Opacity = 1;
                                    }

                                    txtDishesGuqing = null;
                                    txtDishesGuqing = DishesCtl.FindName("dishesGuqing") as TextBlock;
                                    if (txtDishesGuqing != null)
                                    {
                                        txtDishesGuqing.Visibility = System.Windows.Visibility.Hidden;
                                    }
                                }

                                // Price text and the price panel are hidden, so a tile here shows
                                // only the name and the mark.
                                txtDishesPrice = null;
                                txtDishesPrice = DishesCtl.FindName("dishesPrice") as TextBlock;
                                if (txtDishesPrice != null)
                                {
                                    txtDishesPrice.Visibility = Visibility.Hidden;
                                    txtDishesPrice = null;
                                }

                                StackPanel sp = DishesCtl.FindName("spPrice") as StackPanel;

                                if (sp != null)
                                {
                                    sp.Visibility = System.Windows.Visibility.Hidden;
                                }




                                // Only the first row draws a top border and only the first column
                                // a left border, so shared edges between tiles stay one pixel
                                // wide.
                                DishesCtl.BorderBrush = new SolidColorBrush(colorLightGray);
                                if (iii == 1)
                                {
                                    if (iiii == 1)
                                    {
                                        DishesCtl.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                                    }
                                    else
                                    {
                                        DishesCtl.BorderThickness = new System.Windows.Thickness(0, 1, 1, 1);
                                    }
                                }
                                else
                                {
                                    if (iiii == 1)
                                    {
                                        DishesCtl.BorderThickness = new System.Windows.Thickness(1, 0, 1, 1);
                                    }
                                    else
                                    {
                                        DishesCtl.BorderThickness = new System.Windows.Thickness(0, 0, 1, 1);
                                    }
                                }
                            }

                        }


                    }


                }
            }
            catch (Exception ex)
            {
                WriteLog("GuQingLoadGridDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Signature used to queue LoadGridDishesDp through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void LoadGridDishesDpDelegate(List<Returns.getSaleOffDpInfos> JsonModellist, int colnumber, int number, int currentPage);
        /// <summary>
        /// 显示做法
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        private void LoadGridDishesDp(List<Returns.getSaleOffDpInfos> JsonModellist, int colnumber, int number, int currentPage)
        {
            try
            {
                // Practice tiles are created fresh each time, so the grid is emptied first;
                // otherwise old tiles would stay under new ones.
                grdDishesDp.Children.Clear();
                
                DishesDpControl ctrDishesDp = null;
                // The empty case draws nothing and leaves the page labels and dishesPages as they
                // were.
                int iCount = JsonModellist.Count;

                if (iCount > 0)
                {
                    int iColnumber = iCount % colnumber == 0 ? iCount / colnumber : iCount / colnumber + 1;
                    // The page count goes into the same dishesPages field as the dish grid, so
                    // paging bounds follow whichever list was loaded last.
                    dishesPages = iCount % number == 0 ? iCount / number : iCount / number + 1;

                    // ii is the one-based index of the next practice, starting after (currentPage
                    // - 1) * number; iicount counts practices placed on this page.
                    int ii = 0;
                    int iicount = 0;
                    int pri = 0;//行数
                    int prii = 0;//列数
                    lblPageI.Content = currentPage.ToString();
                    lblPageS.Content = dishesPages.ToString();
                    ii = (currentPage - 1) * number;//本页起始序号

                    if (currentPage != dishesPages)
                    {
                        pri = 7;
                    }
                    else
                    {
                        // Same paging rule as the dish grid: 7 rows per page, 5 columns here, 35
                        // items per page; 40 practices give 8 rows, and page 2 draws 1.
                        pri = iColnumber - (currentPage - 1) * 7;
                    }
                    // Rows are one-based; Grid.SetRow below uses ri - 1, so row 1 lands in grid
                    // row 0.
                    for (int ri = 1; ri <= pri; ri++)
                    {
                        // The method already runs on the window's dispatcher, so Invoke runs the
                        // row body at once, and ri, prii, ii and iicount hold current values
                        // inside the lambda.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (ri < pri)
                            {
                                prii = colnumber;
                            }
                            else if (currentPage != dishesPages)
                            {
                                prii = colnumber;
                            }
                            else
                            {
                                // Items left for the last row; with 40 practices, page 2 starts
                                // after 35, so it holds 5.
                                prii = iCount - ((currentPage - 1) * number + iicount);
                            }
                            for (int i = 1; i <= prii; i++)
                            {
                                ii = ii + 1;
                                iicount = iicount + 1;
                                dishesClass = new DishesClass();
                                dishesClass.dishesdns = new List<MenuDishesPrice>();
                                dishesClass.dishesDps = new List<disheprice>();
                                // The practice id, number, name, flag and type fill the shared
                                // tile model so DishesDpControl can draw it like a dish.
                                dishesClass.dishesId = JsonModellist[ii - 1].practiceid;
                                dishesClass.dishesNo = JsonModellist[ii - 1].practiceno;
                                dishesClass.dishesName = JsonModellist[ii - 1].practicename;
                                dishesClass.guqingflag = JsonModellist[ii - 1].guqingflag;
                                dishesClass.type = JsonModellist[ii - 1].type;
                                dishesClass.sendtime = "";
                                // A new control per practice, placed by row and column instead of
                                // being looked up by name like the dish tiles.
                                ctrDishesDp = new DishesDpControl(dishesClass);
                                Grid.SetRow(ctrDishesDp, ri - 1);
                                Grid.SetColumn(ctrDishesDp, i - 1);
                                // TabIndex carries the practice id.
                                ctrDishesDp.TabIndex = dishesClass.dishesId;
                                // Only -2 marks a practice; unlike dishes and toppings, no -3
                                // limited text is set.
                                if (ctrDishesDp.dishesclass.guqingflag == -2)
                                {
                                    txtDishesNameBig = null;
                                    txtDishesNameBig = ctrDishesDp.FindName("dishesNameBig") as TextBlock;
                                    if (txtDishesNameBig != null)
                                    {
                                        gddishesCtr = null;
                                        gddishesCtr = txtDishesNameBig.Parent as Grid;
                                        if (gddishesCtr != null)
                                        {
                                            gddishesCtr.Background = new SolidColorBrush(colorblack);
                                            gddishesCtr.Background.Opacity = 0.5;
                                        }
                                    }
                                    txtDishesGuqing = null;
                                    txtDishesGuqing = ctrDishesDp.FindName("dishesGuqing") as TextBlock;
                                    if (txtDishesGuqing != null)
                                    {
                                        txtDishesGuqing.Visibility = System.Windows.Visibility.Visible;
                                    }
                                }

                                ctrDishesDp.BorderBrush = new SolidColorBrush(colorLightGray);
                                if (ri == 1)
                                {
                                    if (i == 1)
                                    {
                                        ctrDishesDp.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                                    }
                                    else
                                    {
                                        ctrDishesDp.BorderThickness = new System.Windows.Thickness(0, 1, 1, 1);
                                    }
                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        ctrDishesDp.BorderThickness = new System.Windows.Thickness(1, 0, 1, 1);
                                    }
                                    else
                                    {
                                        ctrDishesDp.BorderThickness = new System.Windows.Thickness(0, 0, 1, 1);
                                    }
                                }




                                // Handlers go onto freshly created controls, so each control gets
                                // exactly one set; the previous controls were removed by
                                // Children.Clear.
                                ctrDishesDp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ctrDishes_MouseDown);
                                ctrDishesDp.TouchDown += new EventHandler<TouchEventArgs>(ctrDishes_MouseDown);
                                ctrDishesDp.MouseEnter += new System.Windows.Input.MouseEventHandler(ctrDishes_MouseEnter);
                                ctrDishesDp.MouseLeave += new System.Windows.Input.MouseEventHandler(ctrDishes_MouseLeave);
                                grdDishesDp.Children.Add(ctrDishesDp);
                            }

                        }), new object[] { });

                    }


                }
            }
            catch (Exception ex)
            {
                WriteLog("GuQingLoadGridDishesDp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Signature used to queue LoadGridDishesTp through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void LoadGridDishesTpDelegate(List<Returns.getSaleOffTpInfos> JsonModellist, int colnumber, int number, int currentPage);
        /// <summary>
        /// 显示配料
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        private void LoadGridDishesTp(List<Returns.getSaleOffTpInfos> JsonModellist, int colnumber, int number, int currentPage)
        {
            try
            {
                // Topping tiles are created fresh each time, so the grid is emptied first.
                grdDishesTp.Children.Clear();
                
                DishesDpControl ctrDishesTp = null;
                int iCount = JsonModellist.Count;

                if (iCount > 0)
                {
                    int iColnumber = iCount % colnumber == 0 ? iCount / colnumber : iCount / colnumber + 1;
                    // Also writes the shared dishesPages, so left and right paging clamp against
                    // the topping page count while flag 3 is active.
                    dishesPages = iCount % number == 0 ? iCount / number : iCount / number + 1;

                    int ii = 0;
                    int iicount = 0;
                    int pri = 0;//行数
                    int prii = 0;//列数
                    lblPageI.Content = currentPage.ToString();
                    lblPageS.Content = dishesPages.ToString();
                    // ii starts after the entries of the earlier pages; page 2 with 35 per page
                    // starts at topping 36.
                    ii = (currentPage - 1) * number;//本页起始序号

                    if (currentPage != dishesPages)
                    {
                        pri = 7;
                    }
                    else
                    {
                        pri = iColnumber - (currentPage - 1) * 7;
                    }
                    for (int ri = 1; ri <= pri; ri++)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (ri < pri)
                            {
                                prii = colnumber;
                            }
                            else if (currentPage != dishesPages)
                            {
                                prii = colnumber;
                            }
                            else
                            {
                                // Entries left for the last row; 40 toppings on page 2 give 40 -
                                // (35 + 0) = 5.
                                prii = iCount - ((currentPage - 1) * number + iicount);
                            }
                            for (int i = 1; i <= prii; i++)
                            {
                                ii = ii + 1;
                                iicount = iicount + 1;
                                dishesClass = new DishesClass();
                                dishesClass.dishesdns = new List<MenuDishesPrice>();
                                // A topping carries its sale count and flag in a single unit
                                // entry, so code that reads unit entries finds the same shape as
                                // for dishes.
                                dishesClass.dishesdns.Add(new MenuDishesPrice() { salenum = JsonModellist[ii - 1].salenum, guqingflag = JsonModellist[ii - 1].guqingflag, type = JsonModellist[ii - 1].type });
                                dishesClass.dishesDps = new List<disheprice>();
                                dishesClass.dishesId = JsonModellist[ii - 1].tpid;
                                dishesClass.dishesNo = JsonModellist[ii - 1].tpno;
                                dishesClass.dishesName = JsonModellist[ii - 1].tpname;
                                dishesClass.guqingflag = JsonModellist[ii - 1].guqingflag;
                                dishesClass.type = JsonModellist[ii - 1].type;
                                dishesClass.sendtime = "";
                                // Toppings reuse DishesDpControl, the same control as practices.
                                ctrDishesTp = new DishesDpControl(dishesClass);
                                Grid.SetRow(ctrDishesTp, ri - 1);
                                Grid.SetColumn(ctrDishesTp, i - 1);
                                ctrDishesTp.TabIndex = dishesClass.dishesId;
                                // Toppings show both the sold-out (-2) and limited (-3) marks, as
                                // dishes do.
                                if (ctrDishesTp.dishesclass.guqingflag == -2 || ctrDishesTp.dishesclass.guqingflag == -3)
                                {
                                    txtDishesNameBig = null;
                                    txtDishesNameBig = ctrDishesTp.FindName("dishesNameBig") as TextBlock;
                                    if (txtDishesNameBig != null)
                                    {
                                        gddishesCtr = null;
                                        gddishesCtr = txtDishesNameBig.Parent as Grid;
                                        if (gddishesCtr != null)
                                        {
                                            gddishesCtr.Background = new SolidColorBrush(colorblack);
                                            gddishesCtr.Background.Opacity = 0.5;
                                        }
                                    }
                                    txtDishesGuqing = null;
                                    txtDishesGuqing = ctrDishesTp.FindName("dishesGuqing") as TextBlock;
                                    if (txtDishesGuqing != null)
                                    {
                                        if (ctrDishesTp.dishesclass.guqingflag == -3)
                                        {
                                            txtDishesGuqing.Text = System.Windows.Application.Current.TryFindResource("str_Limited").ToString();
                                        }
                                        else if (ctrDishesTp.dishesclass.guqingflag == -2)
                                        {
                                            txtDishesGuqing.Text = System.Windows.Application.Current.TryFindResource("str_Soldout").ToString();
                                        }
                                        txtDishesGuqing.Visibility = System.Windows.Visibility.Visible;
                                    }
                                }

                                ctrDishesTp.BorderBrush = new SolidColorBrush(colorLightGray);
                                if (ri == 1)
                                {
                                    if (i == 1)
                                    {
                                        ctrDishesTp.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                                    }
                                    else
                                    {
                                        ctrDishesTp.BorderThickness = new System.Windows.Thickness(0, 1, 1, 1);
                                    }
                                }
                                else
                                {
                                    if (i == 1)
                                    {
                                        ctrDishesTp.BorderThickness = new System.Windows.Thickness(1, 0, 1, 1);
                                    }
                                    else
                                    {
                                        ctrDishesTp.BorderThickness = new System.Windows.Thickness(0, 0, 1, 1);
                                    }
                                }



                                // Same click, touch and hover handlers as the other grids;
                                // ctrDishes_MouseDown reads the control as DishesDpControl because
                                // the flag is not 1.
                                ctrDishesTp.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ctrDishes_MouseDown);
                                ctrDishesTp.TouchDown += new EventHandler<TouchEventArgs>(ctrDishes_MouseDown);
                                ctrDishesTp.MouseEnter += new System.Windows.Input.MouseEventHandler(ctrDishes_MouseEnter);
                                ctrDishesTp.MouseLeave += new System.Windows.Input.MouseEventHandler(ctrDishes_MouseLeave);
                                grdDishesTp.Children.Add(ctrDishesTp);
                            }

                        }), new object[] { });

                    }


                }
            }
            catch (Exception ex)
            {
                WriteLog("GuQingLoadGridDishesTp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Signature used to queue LoadgdGuQings through Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void LoadgdGuQingsDelegate(List<Returns.getSaleOffInfos> JsonModellist);
        /// <summary>
        /// 新开页查看已估清/已限售
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadgdGuQings(List<Returns.getSaleOffInfos> JsonModellist)
        {
            try
            {

                // Old rows are removed before the new list is drawn.
                gdGuQing.Children.Clear();

                // A null list clears the panel and returns before the count label is updated, so
                // the count keeps its old value.
                if (JsonModellist == null)
                {
                    return;
                }

                int iCount = 0;

                iCount = JsonModellist.Count;



                // An empty list adds no rows but still scrolls and sets the count to 0.
                if (iCount > 0)
                {

                    for (int i = 0; i <= iCount - 1; i++)
                    {

                        getSaleOffInfo = new Returns.getSaleOffInfos();
                        getSaleOffInfo = JsonModellist[i];

                        // dnX is true when the same dish has more than one unit in the currently
                        // loaded dish list; when the dish is missing from that list it is false.
                        var listHave = getSaleOffInfosLists.Where(o => o.dishesid == JsonModellist[i].dishesid).FirstOrDefault();
                        if (listHave != null)
                        {
                            // For example, a dish loaded with units for small and large gets dnX
                            // true; a dish with one unit gets false.
                            if (listHave.menudishescosts.Count == 1) //只点了菜品的一个单位
                                getSaleOffInfo.dnX = false;
                            else
                                getSaleOffInfo.dnX = true;
                        }
                        else { getSaleOffInfo.dnX = false; }
                        listHave = null;

                        //RowDefinition 类
                        gdGuQing.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());

                        // The row control keeps the entry as getSaleOffInfo; both row handlers
                        // read it back through that property.
                        GuQingSUserCtl = new GuQingSUserControl(getSaleOffInfo);

                        // Type 4 rows (limited sale) get an edit action; every other type gets a
                        // cancel action.
                        if (getSaleOffInfo.type == 4)
                        {
                            lblS = GuQingSUserCtl.FindName("lblXuGai") as Label;
                            lblS.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(lblXuGai_MouseDown);
                            lblS.TouchDown += new EventHandler<TouchEventArgs>(lblXuGai_MouseDown);
                        }
                        else
                        {
                            lblS = GuQingSUserCtl.FindName("lblQuXiao") as Label;
                            lblS.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(lblQuXiao_MouseDown);
                            lblS.TouchDown += new EventHandler<TouchEventArgs>(lblQuXiao_MouseDown);
                        }

                        Grid.SetColumn(GuQingSUserCtl, 0);
                        // dishesListYRow is never reset, so each reload keeps adding rows after
                        // the last one used before.
                        Grid.SetRow(GuQingSUserCtl, dishesListYRow);
                        gdGuQing.Children.Add(GuQingSUserCtl);

                        // Both branches move to the next row index: 0 becomes 1, and 5 becomes 6.
                        if (dishesListYRow == 0) { dishesListYRow = 1; }
                        else { dishesListYRow = dishesListYRow + 1; }
                    }

                }
                // Scrolling to the bottom brings the last added row into view.
                gdSV.ScrollToBottom();
                // Invoke from the dispatcher thread runs at once, so the count is set before the
                // method returns.
                this.Dispatcher.Invoke(new System.Action(delegate
                {
                    txtGuQingCount.Text = JsonModellist.Count.ToString();
                }));


            }
            catch (Exception ex)
            {
                WriteLog("LoadgdGuQings出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 修改已估清或只限售
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblXuGai_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {

                // The label's parent Grid is expected directly inside the row control; any other
                // layout gives null and the click does nothing.
                GuQingSUserControl userctl = ((sender as Label).Parent as Grid).Parent as GuQingSUserControl;
                if (userctl != null)
                {
                    TextBlock txtbEcou = userctl.FindName("txtbEcou") as TextBlock;

                    // A one-unit model is built from the row so the dialog edits exactly the unit
                    // shown in that row.
                    dishesClass = new DishesClass();
                    dishesClass.dishesId = userctl.getSaleOffInfo.dishesid;
                    dishesClass.dishesName = userctl.getSaleOffInfo.dishesname;
                    dishesClass.dishesNo = userctl.getSaleOffInfo.dishesno;
                    dishesClass.dishesdns = new List<MenuDishesPrice>();
                    MenuDishesPriceCls = new MenuDishesPrice();
                    MenuDishesPriceCls.dishesid = userctl.getSaleOffInfo.dishesid;
                    MenuDishesPriceCls.dnid = userctl.getSaleOffInfo.dnid;
                    MenuDishesPriceCls.dnname = userctl.getSaleOffInfo.dnname;
                    // The limited-sale count is passed in the unit's guqingflag field for the edit
                    // dialog.
                    MenuDishesPriceCls.guqingflag = userctl.getSaleOffInfo.limitsalenum;
                    dishesClass.dishesdns.Add(MenuDishesPriceCls);
                    MenuDishesPriceCls = null;
                    dishesClass.Mnemonic = userctl.getSaleOffInfo.mnemonic;
                    dishesClass.dishesRcid = userctl.getSaleOffInfo.rcid;



                    // A user without the privilege must pass the authorization dialog before the
                    // edit dialog opens.
                    if (APICommons.ValidatePrivilege("GuQingSeting"))
                    {
                        // The row's type opens the dialog in that mode, and the row's guqingtype
                        // is sent with the change, so a practice row stays a practice change even
                        // while the dish grid is shown.
                        if (OpenGuQingReasonWindow(dishesClass, userctl.getSaleOffInfo.type, userctl.getSaleOffInfo.guqingtype) == true)
                        {
                            ApiSetSaleOffAndGetSellOffDishesAndgdYiGuQing(userctl.getSaleOffInfo.guqingtype);
                        }
                    }
                    else
                    {
                        // Without the privilege, the authorization dialog must succeed first;
                        // declining it skips the edit.
                        if (Authorize(1, "", "", "GuQingSeting", 0))
                        {
                            if (OpenGuQingReasonWindow(dishesClass, userctl.getSaleOffInfo.type, userctl.getSaleOffInfo.guqingtype) == true)
                            {
                                ApiSetSaleOffAndGetSellOffDishesAndgdYiGuQing(userctl.getSaleOffInfo.guqingtype);
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    userctl = null;
                }
            }
            catch (Exception ex)
            {
                WriteLog("lblXuGai_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 取消已估清或只限售
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblQuXiao_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Cancelling needs the CancelGuQing privilege, or a successful authorization
                // instead.
                if (APICommons.ValidatePrivilege("CancelGuQing"))
                {
                    QuXiaoCancelGuQingVoid(sender);
                }
                else
                {
                    if (Authorize(1, "", "", "CancelGuQing", 0))
                    {
                        QuXiaoCancelGuQingVoid(sender);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("lblQuXiao_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void QuXiaoCancelGuQingVoid(object sender)
        {
            // The clicked label must sit in a Grid directly inside a GuQingSUserControl; another
            // layout gives a null control and nothing happens.
            GuQingSUserControl userctl = ((sender as Label).Parent as Grid).Parent as GuQingSUserControl;
            if (userctl != null)
            {
                // A new unit list holding only this row's unit, so earlier selections are not sent
                // again.
                Returns.GuQingReasonFromcls.GuQingUnitid = new List<int>();
                Returns.GuQingReasonFromcls.GuQingDishesid = userctl.getSaleOffInfo.dishesid;
                Returns.GuQingReasonFromcls.GuQingDishesno = userctl.getSaleOffInfo.dishesno;
                Returns.GuQingReasonFromcls.GuQingUnitid.Add(userctl.getSaleOffInfo.dnid);
                // Flag 0 sends the cancel request for only the single unit shown in this row.
                ApiSetSaleOff(Returns.GuQingReasonFromcls.GuQingDishesid, 0, Returns.GuQingReasonFromcls.GuQingUnitid, "", "", Returns.GuQingReasonFromcls.GuQingDishesno, userctl.getSaleOffInfo.guqingtype);
                // The tile grid is refreshed for the type flag now shown, which can differ from
                // the row's guqingtype.
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                // The sold-out list is reloaded for the same type tab the row came from.
                gdYiGuQing(userctl.getSaleOffInfo.type);

                userctl = null;
            }
        }


        /// <summary>
        /// 翻页绑定参数
        /// </summary>
        /// <param name="rcid">菜类编号</param>
        /// <param name="colnumber">列数</param>
        /// <param name="number">次序数量</param>
        /// <param name="currentPage">当前页码</param>
        public void Binding(int rcid, int colnumber, int number, int currentPage)
        {
            try
            {
                // Pages below 1 become 1 before the upper clamp runs.
                if (currentPage <= 0) { currentPage = 1; }

                // A value above the last page is clamped to it; this check runs after the lower
                // clamp, so with 0 pages the page becomes 0.
                if (currentPage >= dishesPages)
                {
                    currentPage = dishesPages;
                }

                // The clamped page is saved, so later refreshes and left and right paging start
                // from it.
                dishesCurentPage = currentPage;

                // The grid to page is chosen by the current type flag; other flag values do
                // nothing.
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    // While search text is present and AllDishesList exists, paging runs over the
                    // last drawn list (the search results); otherwise over the full dish list,
                    // with the category taken from currentReportCategory.
                    grdDishesDp.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesDelegate(LoadGridDishes), DishesNoToSearch.Text.ToString().Trim() != "" && AllDishesList != null ? AllDishesList : getSaleOffInfosLists, colnumber, number, dishesCurentPage, currentReportCategory);
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 2)
                {
                    // Practices and toppings page over their full master lists, even after a
                    // search drew fewer.
                    grdDishesDp.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesDpDelegate(LoadGridDishesDp), getSaleOffDpInfosLists, colnumber, number, dishesCurentPage);
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 3)
                {
                    grdDishesTp.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesTpDelegate(LoadGridDishesTp), getSaleOffTpInfosLists, colnumber, number, dishesCurentPage);
                }
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }
        /// <summary>
        /// 菜类翻页绑定参数
        /// </summary>
        /// <param name="number">次序数量</param>
        /// <param name="currentPage">当前页码</param>
        public void Binding(int number, int currentPage)
        {
            try
            {
                // Same clamping as the dish pager, using the category page count.
                if (currentPage <= 0) { currentPage = 1; }

                if (currentPage >= reportcategoryPages)
                {
                    currentPage = reportcategoryPages;
                }

                reportcategorypage = currentPage;

                // Always redraws with one column and 7 categories per page, whatever number was
                // passed in.
                LoadGridReportCategory(reportcategoryErJiList, 1, 7, currentPage);
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }


        /// <summary>
        /// 显示菜类
        /// </summary>
        /// <param name="JsonModellist"></param>
        /// <param name="colnumber"></param>
        /// <param name="number"></param>
        /// <param name="currentPage"></param>
        private void LoadGridReportCategory(List<reportcategory> JsonModellist, int colnumber, int number, int currentPage)
        {
            try
            {
                // Starting at 1 keeps the "All" button in row 0 always visible while the category
                // buttons are hidden.
                for (int iii = 1; iii < grdreportcategory.Children.Count; iii++)
                {
                    ReportCategoryControl ctrreportcategory = grdreportcategory.Children[iii] as ReportCategoryControl;
                    if (ctrreportcategory != null)
                    {
                        if (ctrreportcategory.Visibility == Visibility.Visible)
                        {
                            ctrreportcategory.Visibility = Visibility.Hidden;
                        }
                    }
                }
                int iReportCategoryCount;



                // With no categories the loop does nothing and even the "All" button is not
                // reloaded.
                iReportCategoryCount = JsonModellist.Count;

                if (iReportCategoryCount > 0)
                {
                    // With one column this equals the number of categories; 10 categories give 10
                    // rows.
                    int iColnumber = iReportCategoryCount % colnumber == 0 ? iReportCategoryCount / colnumber : iReportCategoryCount / colnumber + 1;
                    // Category pages, rounded up: with 7 per page, 10 categories give 2 pages.
                    reportcategoryPages = iReportCategoryCount % number == 0 ? iReportCategoryCount / number : iReportCategoryCount / number + 1;

                    int ii = 0;
                    int pri = 0;
                    int prii = 0;
                    // ii is the index of the last category before this page; page 2 with 7 per
                    // page starts after 7.
                    ii = (currentPage - 1) * number;

                    if (currentPage != reportcategoryPages)
                    {
                        pri = 7;
                    }
                    else
                    {
                        // Rows on the last page: 10 categories on page 2 give 10 - 7 = 3 rows.
                        pri = iColnumber - (currentPage - 1) * 7;
                    }
                    // The loop runs from 0 so pass 0 fills the fixed "All" button; the category
                    // rows are 1 to pri.
                    for (int ri = 0; ri <= pri; ri++)
                    {
                        if (ri < pri)
                        {
                            prii = colnumber;
                        }
                        else if (currentPage != reportcategoryPages)
                        {
                            prii = colnumber;
                        }
                        else
                        {
                            // On the last page the last row holds the categories that remain after
                            // index ii.
                            prii = iReportCategoryCount - ii;
                        }
                        for (int i = 1; i <= prii; i++)
                        {
                            btnReportCategory = new ButtonControlClass();
                            if (ri == 0)
                            {
                                // Id 0 is the "All" button, and LoadGridDishes reads category 0 as
                                // no filter.
                                btnReportCategory.Buttonid = 0;
                                btnReportCategory.Buttonname = System.Windows.Application.Current.TryFindResource("str_All").ToString();

                                // FindName goes through grdDishes, but the names are registered in
                                // the window's shared namescope, so the category controls are
                                // found.
                                ReportCategoryControl ctrreportcategory = grdDishes.FindName("reportCategoryControl" + ri.ToString()) as ReportCategoryControl;
                                if (ctrreportcategory != null)
                                {
                                    ctrreportcategory.Height = 45;
                                    ctrreportcategory.buttoncr = btnReportCategory;
                                    ctrreportcategory.ReportCategoryControl_Load(btnReportCategory);
                                    // Handlers are added on every reload without removing old
                                    // ones, so each reload stacks one more handler on the same
                                    // control.
                                    ctrreportcategory.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ctrReportCategory_MouseDown);
                                    ctrreportcategory.TouchDown += new EventHandler<TouchEventArgs>(ctrReportCategory_MouseDown);
                                    // The "All" button is drawn pressed only while no category is
                                    // chosen.
                                    if (currentReportCategory == 0)
                                    {
                                        ctrreportcategory.ButtonCtlDownColor(btnReportCategory);
                                    }
                                }
                                // The "All" row uses no category entry, so ii is not advanced.
                                continue;
                            }

                            ii = ii + 1;
                            // ii is advanced first, so on page 2 the first category row shows
                            // entry 8.
                            btnReportCategory.Buttonid = JsonModellist[ii - 1].rcid;
                            btnReportCategory.Buttonname = JsonModellist[ii - 1].rcname;

                            // Category controls are named by their row, so row ri uses
                            // "reportCategoryControl" + ri, from 1 up to 7.
                            ReportCategoryControl ctrreportcategory1 = grdDishes.FindName(("reportCategoryControl" + ri.ToString())) as ReportCategoryControl;
                            if (ctrreportcategory1 != null)
                            {
                                ctrreportcategory1.Visibility = Visibility.Visible;
                                ctrreportcategory1.Height = 45;
                                ctrreportcategory1.buttoncr = btnReportCategory;
                                ctrreportcategory1.ReportCategoryControl_Load(btnReportCategory);
                                ctrreportcategory1.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ctrReportCategory_MouseDown);
                                ctrreportcategory1.TouchDown += new EventHandler<TouchEventArgs>(ctrReportCategory_MouseDown);
                            }

                        }

                    }


                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadGridReportCategory出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void ctrReportCategory_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                WriteLog("菜类点击事件");
                // Clearing the text raises TextChanged, which sets currentReportCategory to 0 and
                // queues a full redraw at Normal priority; the category is assigned after that,
                // and the filtered redraw below is queued at Background priority, so it runs last.
                DishesNoToSearch.Text = "";
                ReportCategoryControl ctr = sender as ReportCategoryControl;

                // Choosing a category clears the search and goes back to page 1 of the filtered
                // dish grid.
                currentReportCategory = ctr.buttoncr.Buttonid;
                for (int ii = 0; ii < grdreportcategory.Children.Count; ii++)
                {
                    ReportCategoryControl ctrSon = grdreportcategory.Children[ii] as ReportCategoryControl;
                    // The loop stops at the first control that has never been loaded, since the
                    // ones after it have no button data either.
                    if (ctrSon.buttoncr == null) { break; }

                    if (currentReportCategory != ctrSon.buttoncr.Buttonid)
                    {
                        // Every loaded button other than the chosen one goes back to the normal
                        // colour; the chosen one is drawn pressed.
                        ctrSon.ButtonCtlColor(ctr);
                    }
                    else { ctr.ButtonCtlDownColor(ctr); }

                }
                // The page is reset so the filtered grid starts at its first page.
                dishesCurentPage = 1;
                grdDishesDp.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesDelegate(LoadGridDishes), getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, currentReportCategory);
            }
            catch (Exception ex)
            {
                WriteLog("ctrReportCategory_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }


        private void WriteLog(string content)
        {
            try
            {
                // The log category comes from the str_Soldoutinterface resource; any failure here,
                // even a missing resource, is swallowed, so logging never throws out of a catch
                // block.
                SettleAccounts.Api.WriteLog(Application.Current.TryFindResource("str_Soldoutinterface").ToString(), content);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 估清菜品打印按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Category 0, the login number and the local IPv4 address are sent to the print
                // service.
                Models.SellOffRequest SellOffRequests = new Models.SellOffRequest();
                SellOffRequests.rcid = 0;
                SellOffRequests.epno = Public.LoginNo;
                SellOffRequests.computerip = Public.LocalIpV4HostIP;
                string ZeroString = "";
                var responseApiModel = new PrintService().GetSellOffPrint(SellOffRequests, true);
                if (responseApiModel != null)
                {
                    string responseMesssageInfo = responseApiModel.msg;
                    ZeroString = responseApiModel.code;
                }

                // A missing response leaves the code empty, so it is shown as a print failure.
                if (ZeroString == "0")
                {
                    Toast.makeText(grdDishes, System.Windows.Application.Current.TryFindResource("str_Soldoutdishprintedsuccessfully").ToString()).show();
                }
                else
                {
                    Toast.makeText(grdDishes, System.Windows.Application.Current.TryFindResource("str_Soldoutdishprintingfailed").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("BtnPrint_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void lblDangCanGQ_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // The first tab (type 1) of the side panel is chosen and its list fetched.
            gdYiGuQing(1);

        }

        private void gdYiGuQing(int GuQingType)
        {
            try
            {
                // The chosen type is saved in shared static state that the set and cancel calls
                // read later.
                Returns.GuQingReasonFromcls.GuQingType = GuQingType;
                // Each branch greys the other three tabs, removes their underline and colours the
                // chosen tab pink with a 2-pixel bottom border; other values change no styling but
                // still fetch.
                if (GuQingType == 1)
                {
                    lblDangTanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangTanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblChangQiGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblChangQiGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblXianLiangGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblXianLiangGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblDangCanGQ.Foreground = new SolidColorBrush(coloFFFC6878);
                    lblDangCanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 2);

                    lblDangCanGQ.BorderBrush = new SolidColorBrush(coloFFFC6878);
                }
                else if (GuQingType == 2)
                {
                    lblDangCanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangCanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblChangQiGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblChangQiGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblXianLiangGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblXianLiangGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblDangTanGQ.Foreground = new SolidColorBrush(coloFFFC6878);
                    lblDangTanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 2);

                    lblDangTanGQ.BorderBrush = new SolidColorBrush(coloFFFC6878);
                }
                else if (GuQingType == 3)
                {
                    lblDangCanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangCanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblDangTanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangTanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblXianLiangGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblXianLiangGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblChangQiGQ.Foreground = new SolidColorBrush(coloFFFC6878);
                    lblChangQiGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 2);

                    lblChangQiGQ.BorderBrush = new SolidColorBrush(coloFFFC6878);
                }
                else if (GuQingType == 4)
                {
                    lblDangCanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangCanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblChangQiGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblChangQiGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblDangTanGQ.Foreground = new SolidColorBrush(colorFF666666);
                    lblDangTanGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);

                    lblXianLiangGQ.Foreground = new SolidColorBrush(coloFFFC6878);
                    lblXianLiangGQ.BorderThickness = new System.Windows.Thickness(0, 0, 0, 2);

                    lblXianLiangGQ.BorderBrush = new SolidColorBrush(coloFFFC6878);
                }
                // Each tab change refetches the sold-out list for that type from the service.
                getSellOffDishesOrpracticeVoid(GuQingType);
            }
            catch (Exception ex)
            {
                WriteLog("gdYiGuQing出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }
        private void lblDangTanGQ_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            gdYiGuQing(2);
        }

        private void lblChangQiGQ_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            gdYiGuQing(3);
        }

        private void lblXianLiangGQ_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            gdYiGuQing(4);
        }

        private void ImgUp_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // The side panel scrolls one page, and the button image switches to its pressed state
            // until the mouse is released.
            gdSV.PageUp();
            ImgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up-on.png", UriKind.Relative));
        }

        private void ImgUp_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the up button.
            ImgUp.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/up.png", UriKind.Relative));
        }

        private void ImgDown_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Scrolls the side panel down one page and shows the pressed image.
            gdSV.PageDown();
            ImgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down-on.png", UriKind.Relative));
        }

        private void ImgDown_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the down button.
            ImgDown.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/down.png", UriKind.Relative));
        }




        private void ctrDishes_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // The soft keyboard is closed first so it does not stay over the dialogs this
                // click may open.
                CloseKeyboards();
                dishesClass = new DishesClass();

                // Flag 1 means dish tiles, which are DishesControl; practices and toppings use
                // DishesDpControl.
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    DishesControl ctrDishes = sender as DishesControl;
                    dishesClass = ctrDishes.dishesclass;
                }
                else
                {
                    DishesDpControl ctrDishes = sender as DishesDpControl;
                    dishesClass = ctrDishes.dishesclass;
                }

                // Clicking a sold-out tile offers to cancel it instead of opening the set dialog.
                if (dishesClass.guqingflag == -2)
                {
                    if (APICommons.ValidatePrivilege("CancelGuQing"))
                    {
                        CancelGuQingVoid();
                    }
                    else
                    {
                        if (Authorize(1, "", "", "CancelGuQing", 0))
                        {
                            CancelGuQingVoid();
                        }
                    }
                    return;
                }

                // A limited tile opens the dialog in edit mode (4) after the same privilege check as other edits.
                if (dishesClass.guqingflag == -3)
                {
                    // The short-circuit checks the privilege first and opens the authorization
                    // dialog only when the privilege is missing; the edit dialog opens only after
                    // one of them passes.
                    if ((APICommons.ValidatePrivilege("GuQingSeting") || Authorize(1, "", "", "GuQingSeting", 0)) && OpenGuQingReasonWindow(dishesClass, 4, Returns.GuQingReasonFromcls.GuQingTypeFlag) == true)
                    {
                        // The search text is cleared before the change is sent, so the refresh
                        // that follows draws the whole list again.
                        DishesNoToSearch.Text = "";
                        getGuqingStateFlagVoid();
                    }
                    return;
                }

                if (APICommons.ValidatePrivilege("GuQingSeting"))
                {
                    // Type 0 opens the dialog in the mode for setting a new mark.
                    if (OpenGuQingReasonWindow(dishesClass, 0, Returns.GuQingReasonFromcls.GuQingTypeFlag) == true)
                    {
                        DishesNoToSearch.Text = "";
                        getGuqingStateFlagVoid();
                    }
                }
                else
                {
                    if (Authorize(1, "", "", "GuQingSeting", 0))
                    {
                        if (OpenGuQingReasonWindow(dishesClass, 0, Returns.GuQingReasonFromcls.GuQingTypeFlag) == true)
                        {
                            DishesNoToSearch.Text = "";
                            getGuqingStateFlagVoid();
                        }
                    }

                }



            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// 取消估清，提示是否解除估清
        /// </summary>
        private void CancelGuQingVoid()
        {
            // Nothing is changed unless the confirmation dialog returns true.
            if (OpenGuQingRelieveWindow(dishesClass.dishesName) == true)
            {
                Returns.GuQingReasonFromcls.GuQingUnitid = new List<int>();
                Returns.GuQingReasonFromcls.GuQingDishesid = dishesClass.dishesId;
                Returns.GuQingReasonFromcls.GuQingDishesno = dishesClass.dishesNo;
                // The side tab type comes from the first unit; a model with no units (a practice)
                // uses its own type instead.
                if (dishesClass.dishesdns.Count > 0)
                {
                    Returns.GuQingReasonFromcls.GuQingType = dishesClass.dishesdns[0].type;
                    // Every unit on the tile is sent, so cancelling a dish tile clears all of its
                    // units at once.
                    foreach (var item in dishesClass.dishesdns)
                    {
                        Returns.GuQingReasonFromcls.GuQingUnitid.Add(item.dnid);
                    }
                }
                else { Returns.GuQingReasonFromcls.GuQingType = dishesClass.type; }

                // Flag 0 with the current type flag sends the cancel for the clicked tile.
                ApiSetSaleOff(Returns.GuQingReasonFromcls.GuQingDishesid, 0, Returns.GuQingReasonFromcls.GuQingUnitid, "", "", Returns.GuQingReasonFromcls.GuQingDishesno, Returns.GuQingReasonFromcls.GuQingTypeFlag);
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                // The side panel switches to the tab of the type just cleared, showing where the
                // entry was removed.
                gdYiGuQing(Returns.GuQingReasonFromcls.GuQingType);
                DishesNoToSearch.Text = "";
            }
        }
        /// <summary>
        /// 设置估清或只限售
        /// </summary>
        private void getGuqingStateFlagVoid()
        {
            // A state flag other than -1 sends flag 0, which clears the mark; -1 sends the type
            // and count chosen in the dialog.
            if (Returns.GuQingReasonFromcls.GuQingStateFlag != -1)
            {
                // Clears the mark, then refreshes the grid for the current flag and the side tab
                // for the stored type.
                ApiSetSaleOff(Returns.GuQingReasonFromcls.GuQingDishesid, 0, Returns.GuQingReasonFromcls.GuQingUnitid, "", "", Returns.GuQingReasonFromcls.GuQingDishesno, Returns.GuQingReasonFromcls.GuQingTypeFlag);
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                gdYiGuQing(Returns.GuQingReasonFromcls.GuQingType);
            }
            else
            {
                ApiSetSaleOffAndGetSellOffDishesAndgdYiGuQing(Returns.GuQingReasonFromcls.GuQingTypeFlag);

            }

        }

        private void ApiSetSaleOffAndGetSellOffDishesAndgdYiGuQing(int GuQingTypeFlag)
        {
            // The stored type is sent as the flag, and the limited-sale count goes in value, so a
            // limited change carries its count.
            ApiSetSaleOff(Returns.GuQingReasonFromcls.GuQingDishesid, Returns.GuQingReasonFromcls.GuQingType,
                Returns.GuQingReasonFromcls.GuQingUnitid, Returns.GuQingReasonFromcls.GuQingXianLiangCount, "", Returns.GuQingReasonFromcls.GuQingDishesno, GuQingTypeFlag);
            GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
            gdYiGuQing(Returns.GuQingReasonFromcls.GuQingType);
        }
        /// <summary>
        /// 授权窗体
        /// </summary>
        /// <param name="iAccreditType"></param>
        /// <param name="tablenos"></param>
        /// <param name="ibillbackdetailed"></param>
        /// <param name="privilegeno"></param>
        /// <param name="iAccreditbillType"></param>
        /// <returns></returns>
        private Boolean Authorize(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Opened with type 1, empty table and bill fields, bill type 0, the privilege code and
            // the localized title.
            AuthorizationWindow AuthWin = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, System.Windows.Application.Current.TryFindResource("str_Authorizedoperation").ToString(), null);
            AuthWin.Owner = this;
            AuthWin.ShowInTaskbar = false;
            // The dialog background is made 70% opaque so the window behind stays visible.
            AuthWin.Background.Opacity = 0.7;
            // A dialog closed without a result counts as refused.
            Boolean bResult = AuthWin.ShowDialog().Value == true;

            // The returned authorization replaces the stored one even when the user declines.
            AuthorizationRequestsClass = AuthWin.AuthorizationRequestsCls;

            return bResult;
        }



        private void ctrDishes_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Flag 1 means dish tiles (DishesControl); practices and toppings use
                // DishesDpControl, both with a dishesCtrGrid part.
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    DishesControl ctrDishes = sender as DishesControl;

                    TextBlock lbl = ctrDishes.FindName("dishesGuqing") as TextBlock;
                    if (lbl != null)
                    {
                        // Marked tiles keep their dark overlay, so hover colouring skips them.
                        if (lbl.Visibility == Visibility.Visible)
                        {
                            return;
                        }
                    }


                    Grid g = ctrDishes.FindName("dishesCtrGrid") as Grid;
                    // Hovering paints the tile light grey; MouseLeave paints it white again.
                    g.Background = new SolidColorBrush(colorf2f2f2);
                }
                else
                {
                    // Same hover rule for practice and topping tiles.
                    DishesDpControl ctrDishes = sender as DishesDpControl;

                    TextBlock lbl = ctrDishes.FindName("dishesGuqing") as TextBlock;
                    if (lbl != null)
                    {
                        if (lbl.Visibility == Visibility.Visible)
                        {
                            return;
                        }
                    }


                    Grid g = ctrDishes.FindName("dishesCtrGrid") as Grid;
                    g.Background = new SolidColorBrush(colorf2f2f2);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseEnter出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void ctrDishes_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // The tile type is chosen by the current flag, as in MouseEnter.
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    DishesControl ctrDishes = sender as DishesControl;

                    TextBlock lbl = ctrDishes.FindName("dishesGuqing") as TextBlock;
                    if (lbl != null)
                    {
                        if (lbl.Visibility == Visibility.Visible)
                        {
                            return;
                        }
                    }

                    Grid g = ctrDishes.FindName("dishesCtrGrid") as Grid;
                    // Leaving restores white, the same background LoadGridDishes gives an unmarked
                    // tile.
                    g.Background = new SolidColorBrush(colorWhite);
                }
                else
                {
                    DishesDpControl ctrDishes = sender as DishesDpControl;

                    TextBlock lbl = ctrDishes.FindName("dishesGuqing") as TextBlock;
                    if (lbl != null)
                    {
                        if (lbl.Visibility == Visibility.Visible)
                        {
                            return;
                        }
                    }

                    Grid g = ctrDishes.FindName("dishesCtrGrid") as Grid;
                    g.Background = new SolidColorBrush(colorWhite);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseLeave出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void left_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Shows the pressed image, then asks for the previous page; left_MouseUp restores
                // the image.
                left.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup-on.png", UriKind.Relative));
                WriteLog("left按下事件");
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    // Paging runs only when the current list has entries; Binding clamps the page,
                    // so page 1 stays on 1.
                    if (getSaleOffInfosLists.Count > 0)
                    {
                        // Dishes page with 4 columns and the configured page size, keeping the
                        // chosen category.
                        Binding(currentReportCategory, 4, Requests.setRequestsClass.dishesPageSize, dishesCurentPage - 1);
                    }
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 2)
                {
                    if (getSaleOffDpInfosLists.Count > 0)
                    {
                        // Practices and toppings page with 5 columns and 35 per page.
                        Binding(0, 5, 35, dishesCurentPage - 1);
                    }
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 3)
                {
                    if (getSaleOffTpInfosLists.Count > 0)
                    {
                        Binding(0, 5, 35, dishesCurentPage - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("left_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void right_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Shows the pressed image, then asks for the next page; Binding stops at the last
                // page.
                right.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown-on.png", UriKind.Relative));
                WriteLog("right按下事件");
                if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                {
                    if (getSaleOffInfosLists.Count > 0)
                    {
                        // Next page of dishes, with the same column count and page size as the
                        // left button.
                        Binding(currentReportCategory, 4, Requests.setRequestsClass.dishesPageSize, dishesCurentPage + 1);
                    }
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 2)
                {
                    if (getSaleOffDpInfosLists.Count > 0)
                    {
                        Binding(0, 5, 35, dishesCurentPage + 1);
                    }
                }
                else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 3)
                {
                    if (getSaleOffTpInfosLists.Count > 0)
                    {
                        Binding(0, 5, 35, dishesCurentPage + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("right_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void left_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the left pager.
            left.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup.png", UriKind.Relative));
        }

        private void right_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the right pager.
            right.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown.png", UriKind.Relative));
        }

        private void up_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the category up button.
            up.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-up.png", UriKind.Relative));
        }

        private void down_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Shows the pressed image, then moves the category list down one page.
                down.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-down-on.png", UriKind.Relative));
                WriteLog("down按下事件");
                // The first argument is not used by this overload; paging always loads 7
                // categories.
                Binding(10, reportcategorypage + 1);
            }
            catch (Exception ex)
            {
                WriteLog("down_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void down_MouseUp(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            // Restores the released image of the category down button.
            down.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-down.png", UriKind.Relative));
        }

        private void up_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                // Shows the pressed image, then moves the category list up one page; a result
                // below 1 is clamped to page 1.
                up.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-up-on.png", UriKind.Relative));
                WriteLog("up按下事件");
                Binding(10, reportcategorypage - 1);
            }
            catch (Exception ex)
            {
                WriteLog("up_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void rb_CaiPinGQ_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };

            try
            {
                //一定要加force属性，因为ischecked属性操作后，需要点击才可以触发checked事件
                (sender as RadioButton).IsChecked = true;
                // The flag is stored before fetching, because GetSellOffDishesVoid and every later
                // handler branch on it.
                Returns.GuQingReasonFromcls.GuQingTypeFlag = 1;
                // The category column, dish grid and category down button are shown; the practice
                // and topping grids are collapsed.
                gdCaiLei.Visibility = Visibility.Visible;
                grdDishes.Visibility = Visibility.Visible;
                grdDishesDp.Visibility = Visibility.Collapsed;
                grdDishesTp.Visibility = Visibility.Collapsed;
                down.Visibility = Visibility.Visible;
                // Clearing the search raises TextChanged, which queues a redraw and resets the
                // category to "All".
                DishesNoToSearch.Text = "";
                // Refetches the dish list, then selects side tab 1 and fetches its marked entries.
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                gdYiGuQing(1);
                isFullKeyboardsetDishesNoToSearchFocus();
            }
            catch (Exception ex)
            {
                WriteLog("rb_CaiPinGQ_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void rb_ZuoFaGQ_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {
                //一定要加force属性，因为ischecked属性操作后，需要点击才可以触发checked事件
                (sender as RadioButton).IsChecked = true;
                // Flag 2 makes fetching, paging, searching and tile clicks work on practices.
                Returns.GuQingReasonFromcls.GuQingTypeFlag = 2;
                gdCaiLei.Visibility = Visibility.Collapsed;
                grdDishes.Visibility = Visibility.Hidden;
                grdDishesDp.Visibility = Visibility.Visible;
                // Only the practice grid is shown; the category column is collapsed because
                // categories filter dishes only.
                grdDishesTp.Visibility = Visibility.Hidden;
                // The category down button is hidden together with the category column.
                down.Visibility = Visibility.Hidden;
                DishesNoToSearch.Text = "";
                // Refetches practices and resets the side panel to tab 1.
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                gdYiGuQing(1);
                isFullKeyboardsetDishesNoToSearchFocus();
            }
            catch (Exception ex)
            {
                WriteLog("rb_ZuoFaGQ_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void SearchButton_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };
            try
            {

                // An empty search shows a prompt and returns without redrawing.
                if (DishesNoToSearch.Text.ToString().Trim() == "")
                {
                    Toast.makeText(grdDishes, System.Windows.Application.Current.TryFindResource("str_Pleaseenterthedishcodeprefixspellforquery").ToString()).show();
                    return;
                }
                // A search runs even though TextChanged already searched; the two redraws read the
                // same text.
                SearchDishesList(null);
            }
            catch (Exception ex)
            {
                WriteLog("DishesNoSearchButton_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }



        

        /// <summary>
        /// 打开估清原因窗体
        /// </summary>
        /// <param name="DishesCls"></param>
        /// <param name="typeI"></param>
        /// <param name="TypeFlag"></param>
        /// <returns></returns>
        private Boolean OpenGuQingReasonWindow(DishesClass DishesCls, int typeI, int TypeFlag)
        {
            try
            {
                // The soft keyboard is closed before the modal dialog opens.
                CloseKeyboards();
                guQingReason = null;
                // The dialog receives the tile model, the mode (0 to set, 4 to edit a limited
                // entry, or a side row's type) and the type flag.
                guQingReason = new guQingReasonWindow(DishesCls, typeI, TypeFlag);
                guQingReason.Background.Opacity = 0.7;
                guQingReason.Owner = this;
                guQingReason.ShowInTaskbar = false;
                // Returns true only when the dialog result is true; a cancelled dialog or any
                // exception counts as false.
                return guQingReason.ShowDialog().Value == true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 估清菜品
        /// </summary>
        /// <param name="disid"></param>
        /// <param name="guqingflag"></param>
        /// <param name="dnid"></param>
        /// <param name="value"></param>
        /// <param name="value2"></param>
        /// <param name="dishesno"></param>
        /// <param name="guqingtype"></param>
        private void ApiSetSaleOff(int disid, int guqingflag, List<int> dnid, string value, string value2, string dishesno, int guqingtype)
        {
            try
            {
                // The reason text comes from the static GuQingReason rather than a parameter, so
                // it must be set before this call.
                Requests.SaleOffRequests request = new Requests.SaleOffRequests();
                request.epno = Public.LoginNo;
                request.value = value;
                request.dishesid = disid;
                request.guqingflag = guqingflag;
                request.dnids = dnid;
                request.guqingtype = guqingtype;
                request.value2 = value2;
                request.guqingMsg = Returns.GuQingReasonFromcls.GuQingReason;
                string resultMsg = "", resultCode = "";
                var responseApiModel = new OperateService().GetSetSellOfService(request, true);
                // A missing response leaves the code empty, which goes to the failure toast with
                // an empty message.
                if (responseApiModel != null)
                {
                    resultMsg = responseApiModel.msg;
                    resultCode = responseApiModel.code;
                }

                // The 44444 code and all other failures show the service message in the same way.
                if (resultCode == "0")
                {
                    Toast.makeText(grdDishes, System.Windows.Application.Current.TryFindResource("str_Operatedsuccessfully").ToString()).show();
                }
                else if (resultCode == "44444")
                {
                    Toast.makeText(grdDishes, resultMsg).show();
                }
                else
                {
                    Toast.makeText(grdDishes, resultMsg).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("ApiSetSaleOff出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void DishesNoToSearch_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void DishesNoToSearch_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void DishesNoToSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Queues the search; the redraw reads the text when it runs.
                SearchDishesList(null);
                // Typing resets the category to "All", because the search covers every category.
                currentReportCategory = 0;
                // The button colours are redrawn so only "All" appears pressed; the loop stops at
                // the first control that has no button data.
                for (int ii = 0; ii < grdreportcategory.Children.Count; ii++)
                {
                    ReportCategoryControl ctrSon = grdreportcategory.Children[ii] as ReportCategoryControl;

                    if (ctrSon.buttoncr == null) { break; }
                    if (currentReportCategory != ctrSon.buttoncr.Buttonid)
                    {
                        ctrSon.ButtonCtlColor(ctrSon);
                    }
                    else { ctrSon.ButtonCtlDownColor(ctrSon); }

                }
            }
            catch (Exception ex)
            {
                WriteLog("DishesNoToSearch_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }



        private void SearchDishesList(object statue)
        {
            try
            {
                // A fresh result list per search; the lists from earlier searches are not reused.
                searchDishesInfoList = new List<Returns.getSaleOffInfos>();

                // The filtering is queued on the dispatcher, so it runs after the caller returns
                // and reads the search text as it is at that point.
                this.Dispatcher.BeginInvoke((Action)delegate ()
                {
                    
                    // The text is read when the queued delegate runs, not when the search was
                    // requested.
                    string orgno = "";
                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {

                        orgno = DishesNoToSearch.Text.ToString().Trim();
                        // The list searched is chosen by the current type flag; an empty master
                        // list leaves the grid as it is.
                        if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                        {
                            if (getSaleOffInfosLists.Count > 0)
                            {
                                // Numeric input matches code, barcode or mnemonic and orders by
                                // code; Chinese input matches the name and puts shorter names
                                // first; other input matches code or mnemonic and puts shorter
                                // mnemonics first. At most 20 results are kept.
                                if (ValidateUtil.IsNumber(orgno) == true)
                                {
                                    // barcode and mnemonic are upper-cased here, so a null value
                                    // in either is read as empty; only the practice and topping lists
                                    // have these fields filled with "" after loading.
                                    searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesno.Contains(orgno) || (o.barcode ?? "").ToUpper().Contains(orgno.ToUpper()) || (o.mnemonic ?? "").ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.dishesno).Take(20).ToList();

                                }
                                else if (ValidateUtil.IsHasCHZN(orgno) == true)
                                {
                                    searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesname.Contains(orgno)).OrderBy(o => o.dishesname.Length).Take(20).ToList();
                                }
                                else
                                {
                                    searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesno.Contains(orgno) || (o.mnemonic ?? "").ToUpper().Contains(orgno.ToUpper()) || (o.barcode ?? "").ToUpper().Contains(orgno.ToUpper())).OrderBy(o => (o.mnemonic ?? "").Length).Take(20).ToList();
                                }

                                // Search results always show as page 1 with no category filter.
                                LoadGridDishes(searchDishesInfoList, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, 0);
                                // The reference is dropped once the grid is drawn; LoadGridDishes
                                // already kept the list as AllDishesList.
                                searchDishesInfoList = null;
                            }
                        }
                        else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 2)
                        {
                            if (getSaleOffDpInfosLists.Count > 0)
                            {
                                if (ValidateUtil.IsNumber(orgno) == true)
                                {
                                    // For practices, barcode is matched as typed without
                                    // upper-casing, while mnemonic is matched case-insensitively.
                                    searchDishesDpInfoList = getSaleOffDpInfosLists.Where(o => o.practiceno.Contains(orgno) || o.barcode.Contains(orgno) || o.mnemonic.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.practiceno).Take(20).ToList();

                                }
                                else if (ValidateUtil.IsHasCHZN(orgno) == true)
                                {
                                    searchDishesDpInfoList = getSaleOffDpInfosLists.Where(o => o.practicename.Contains(orgno)).OrderBy(o => o.practicename.Length).Take(20).ToList();
                                }
                                else
                                {
                                    searchDishesDpInfoList = getSaleOffDpInfosLists.Where(o => o.practiceno.Contains(orgno) || o.mnemonic.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.mnemonic.Length).Take(20).ToList();
                                }

                                // Search results draw on page 1 with 5 columns and 35 per page.
                                LoadGridDishesDp(searchDishesDpInfoList, 5, 35, 1);
                                searchDishesInfoList = null;
                            }
                        }
                        else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 3)
                        {
                            if (getSaleOffTpInfosLists.Count > 0)
                            {
                                if (ValidateUtil.IsNumber(orgno) == true)
                                {
                                    // Toppings match the first-letter spelling field instead of a
                                    // mnemonic.
                                    searchDishesTpInfoList = getSaleOffTpInfosLists.Where(o => o.tpno.Contains(orgno) || o.barcode.Contains(orgno) || o.firstspell.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.tpno).Take(20).ToList();

                                }
                                else if (ValidateUtil.IsHasCHZN(orgno) == true)
                                {
                                    searchDishesTpInfoList = getSaleOffTpInfosLists.Where(o => o.tpname.Contains(orgno)).OrderBy(o => o.tpname.Length).Take(20).ToList();
                                }
                                else
                                {
                                    searchDishesTpInfoList = getSaleOffTpInfosLists.Where(o => o.tpno.Contains(orgno) || o.firstspell.ToUpper().Contains(orgno.ToUpper())).OrderBy(o => o.firstspell.Length).Take(20).ToList();
                                }

                                // Search results for toppings draw on page 1.
                                LoadGridDishesTp(searchDishesTpInfoList, 5, 35, 1);
                                searchDishesInfoList = null;
                            }
                        }

                    }
                    else
                    {
                        // With empty text, the full list of the current type is drawn on page 1,
                        // and dishes are drawn with no category filter.
                        if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 1)
                        {
                            if (getSaleOffInfosLists.Count > 0)
                            {
                                LoadGridDishes(getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, 0);
                            }
                        }
                        else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 2)
                        {
                            if (getSaleOffDpInfosLists.Count > 0)
                            {
                                LoadGridDishesDp(getSaleOffDpInfosLists, 5, 35, 1);
                            }
                        }
                        else if (Returns.GuQingReasonFromcls.GuQingTypeFlag == 3)
                        {
                            if (getSaleOffTpInfosLists.Count > 0)
                            {
                                LoadGridDishesTp(getSaleOffTpInfosLists, 5, 35, 1);
                            }
                        }
                    }
                });


            }
            catch (Exception ex)
            {
                WriteLog("SearchDishesList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }


        #region 快捷键


       

        private void InitQuickBack()
        {
            // The F1 help binding is set up only with a full keyboard.
            if (Public.isFullKeyboard)
            {
                MenuItem_BackOrHelp();
            }
        }

        private void MenuItem_BackOrHelp()
        {
            try
            {
                // Existing command bindings are cleared first so that only the F1 help binding is
                // left.
                this.CommandBindings.Clear();

                // The menu item is built only to carry the header text for the command; the
                // binding on the window makes F1 work.
                menuItemHelp = new MenuItem();
                menuItemHelp.Header = System.Windows.Application.Current.TryFindResource("str_Checktheinstructions").ToString();
                menuItemHelp.Name = "Checktheinstructions";
                // F1 with no modifier keys triggers the help command.
                PelvaViaAppCommands cmdHelp = new PelvaViaAppCommands(Key.F1, ModifierKeys.None, menuItemHelp.Header.ToString());
                menuItemHelp.Command = cmdHelp.MyCommand;
                CommandBinding cbHelp = new CommandBinding();
                cbHelp.Command = cmdHelp.MyCommand;
                // Pressing F1 runs CbHelp_Executed, which opens the instructions.
                cbHelp.Executed += new ExecutedRoutedEventHandler(CbHelp_Executed);
                this.CommandBindings.Add(cbHelp);
            }
            catch (Exception ex)
            {
                WriteLog("MenuItem_BackOrHelp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void CbHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            QuickOpenHelp();
        }

        private void QuickOpenHelp()
        {
            // Opens the instructions through PublicTool.OpenDirection.
            PublicTool.OpenDirection();
        }

        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }



        #endregion

        /// <summary>
        /// 刷新内存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // References are dropped so the window stops keeping the lists, controls and
                // dialogs alive after it unloads.
                DishesCtl = null;
                GuQingSUserCtl = null;

                getSaleOffInfo = null;
                ReportCategoryDishesList = null;
                AllDishesList = null;

                btnReportCategory = null;
                SaleOffInfo = null;

                getSaleOffInfosLists = null;
                getSaleOffDpInfosLists = null;

                getYiGuQingOrXianShouLists = null;

                reportcategoryErJiList = null;

                searchDishesInfoList = null;
                searchDishesDpInfoList = null;

                dishesClass = null;
                MenuDishesPriceCls = null;

                AuthorizationRequestsClass = null;

                menuItemBack = null;
                menuItemHelp = null;

                lblS = null;

                txtDishesNameBig = null;
                txtDishesGuqing = null;
                gddishesCtr = null;

                guQingReason = null;

                txt_focus = null;
                popupKeyboards = null;
                focusedTextBox = null;

                // The colour fields are reset to the default Color.
                colorWhite = default(Color);
                colorblack = default(Color);
                colorLightGray = default(Color);
                colorf2f2f2 = default(Color);

                colorFF666666 = default(Color);
                coloFFFC6878 = default(Color);

                // The window tree is emptied on unload to release its controls.
                WindowShowDialog.Children.Clear();
                // FlushMemory runs last, after every reference above has been dropped.
                WindowCommon.FlushMemory();
            }
            catch (Exception ex)
            {
                WriteLog("Window_Unloaded出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Any resize closes the soft keyboard, since its position depends on the left
                // panel's size.
                CloseKeyboards();
                // The window goes back to maximized unless it is being minimized.
                if (this.WindowState != System.Windows.WindowState.Minimized)
                    this.WindowState = System.Windows.WindowState.Maximized;
            }
            catch (Exception ex)
            {
                WriteLog("Window_SizeChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        #region 估清解除(Job)

        /// <summary>
        /// Confirmation dialog last opened before a tile's mark is lifted.
        /// </summary>
        GuQingRelieveWindow GuQingRelieveWin;

        /// <summary>
        /// Returns true only when the confirmation dialog result is true; any exception counts as
        /// false.
        /// </summary>
        private Boolean OpenGuQingRelieveWindow(string DishesName)
        {
            try
            {
                GuQingRelieveWin = null;
                GuQingRelieveWin = new GuQingRelieveWindow(DishesName);
                GuQingRelieveWin.Background.Opacity = 0.7;
                GuQingRelieveWin.Owner = this;
                GuQingRelieveWin.ShowInTaskbar = false;
                return GuQingRelieveWin.ShowDialog().Value == true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 打开软键盘
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // With a full keyboard no popup exists, so this returns first.
            if (Public.isFullKeyboard)
                return;

            // The popup is closed and opened again so it moves to the newly focused text box.
            popupKeyboards.IsOpen = false;
            // The target box is recorded before the popup opens.
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            // The keyboard stays open only while the text box has keyboard focus.
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭软键盘
        /// </summary>
        private void CloseKeyboards()
        {
            // With a full keyboard nothing is done; a null popup is also skipped.
            if (Public.isFullKeyboard == false)
            {
                if (popupKeyboards != null)
                    popupKeyboards.IsOpen = false;
            }
        }

        /// <summary>
        /// 创建软键盘
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            // A transparent popup without animation, placed relative to the left panel.
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = bd_left;  //声明键盘弹出控件
            // The keyboard is placed at the bottom-right corner of the left list panel, using that
            // panel's size at creation time.
            popupKeyboards.VerticalOffset = bd_left.ActualHeight;//声明弹出控件的位置
            popupKeyboards.HorizontalOffset = bd_left.ActualWidth;//声明弹出控件的位置与宽度等于控件本身的宽度
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.None;
            popupKeyboards.IsOpen = false;
            // The keyboard types into the given box, and its Close event closes the popup.
            KeyBoards keyboard = new KeyBoards(textBox);
            keyboard.Close += KeyBoards_Close;
            popupKeyboards.Child = keyboard;
            // The popup is added to the window tree, so Window_Unloaded removes it together with
            // the rest.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// 关闭软键盘
        /// </summary>
        private void KeyBoards_Close()
        {
            // The keyboard's own close button goes through the same path as any other close.
            CloseKeyboards();
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();

            // popupKeyboards exists only when the soft keyboard was created on load; with a full
            // keyboard the first condition stops the check before it is read.
            if (Public.isFullKeyboard == false && popupKeyboards.IsOpen == false)
            {
                OpenKeyboards(sender as TextBox);
            }
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the text box closes the keyboard.
            CloseKeyboards();
        }

        /// <summary>
        /// The soft keyboard is created on Loaded, because bd_left has its real size only after
        /// layout.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //输入
            if (Public.isFullKeyboard == false)
                CreateKeyboards(DishesNoToSearch);
        }

        #endregion

        private void windowTitleControl1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Moving over the title bar closes the soft keyboard, and any error is ignored.
                CloseKeyboards();
            }
            catch (Exception)
            {
            }
        }

        private void rb_PeiLiaoGQ_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            };

            try
            {
                //一定要加force属性，因为ischecked属性操作后，需要点击才可以触发checked事件
                (sender as RadioButton).IsChecked = true;
                // Flag 3 makes fetching, paging, searching and tile clicks work on toppings.
                Returns.GuQingReasonFromcls.GuQingTypeFlag = 3;
                // Only the topping grid is shown; the category column and the category down button
                // are hidden because categories apply to dishes only.
                gdCaiLei.Visibility = Visibility.Collapsed;
                grdDishes.Visibility = Visibility.Hidden;
                grdDishesDp.Visibility = Visibility.Hidden;
                grdDishesTp.Visibility = Visibility.Visible;
                down.Visibility = Visibility.Hidden;
                DishesNoToSearch.Text = "";
                // Refetches toppings, then resets the side panel to tab 1 and its list.
                GetSellOffDishesVoid(Returns.GuQingReasonFromcls.GuQingTypeFlag);
                gdYiGuQing(1);
                isFullKeyboardsetDishesNoToSearchFocus();
            }
            catch (Exception ex)
            {
                WriteLog("rb_ZuoFaGQ_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
                return;
            }
        }

        private void DishesNoToSearch_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
