/*
 * Shows the saleable dishes from the service in a paged grid, next to a paged column of
 * categories, so the user can pick one dish and open WriteCardWindow to write a card for it. The
 * constructor fetches the dishes, keeps only the categories that have at least one dish, and draws
 * the first page of both grids. After that, search text, category clicks and the arrow buttons
 * redraw the dish grid through LoadGridDishes, mostly by queuing the call on the dispatcher.
 * LoadGridDishes stores the list it was given in AllDishesList and the page count in dishesPages,
 * and the Binding overloads read both to clamp paging, so later paging walks through the last list
 * that was drawn. Public.isWriteRFTagBool is set while the window is alive and cleared when it
 * unloads, and the on-screen keyboard popup exists only when Public.isFullKeyboard is false at
 * load.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using Requests = PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.DishesCon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace FensaZo
{
    /// <summary>
    /// WriteCardDishesWindow.xaml
    /// </summary>
    public partial class WriteCardDishesWindow : Window
    {
        #region 参数属性
        /// <summary>
        /// Set by LoadGridDishes from the size of the list it drew, and used by Binding to clamp
        /// dish paging; a draw that finds no dishes leaves the previous value in place.
        /// </summary>
        private int dishesPages;//菜品总页数
        /// <summary>
        /// Set by LoadGridReportCategory in the same way, and used by the two-argument Binding to
        /// clamp category paging.
        /// </summary>
        private int reportcategoryPages;//菜品类总页数
        /// <summary>
        /// 0 means all categories; any other value is the rcid used to filter dishes in
        /// LoadGridDishes.
        /// </summary>
        private int currentReportCategory; //当前菜品类
        /// <summary>
        /// Both page numbers are 1-based; the constructor starts them at 1 and the Binding
        /// overloads keep them in range.
        /// </summary>
        private int dishesCurentPage;//菜图片当前页
        private int reportcategorypage;//菜类当前页
        /// <summary>
        /// Replaced as a whole by GetDishesVoid only when the service returns code "0" with a
        /// non-null list; it is the source for unfiltered drawing, searching and category
        /// filtering.
        /// </summary>
        private List<PelvaVia.Catering.Models.Dishes> getSaleOffInfosLists = new List<PelvaVia.Catering.Models.Dishes>();//可销售菜品信息
        /// <summary>
        /// Rebuilt for each search, holds at most 20 entries, and is dropped again right after the
        /// results are drawn.
        /// </summary>
        private List<PelvaVia.Catering.Models.Dishes> searchDishesInfoList = new List<PelvaVia.Catering.Models.Dishes>();//查询列表菜品信息

        /// <summary>
        /// The category list passed to the constructor, before any filtering.
        /// </summary>
        private List<PelvaVia.Catering.Models.reportcategory> reportcategoryErJiLists = new List<PelvaVia.Catering.Models.reportcategory>();//二级菜类列表

        /// <summary>
        /// Only the categories that have at least one saleable dish, sorted by order; the category
        /// grid pages through this list.
        /// </summary>
        private List<PelvaVia.Catering.Models.reportcategory> reportcategoryErJiList = new List<PelvaVia.Catering.Models.reportcategory>();//二级菜类列表
        /// <summary>
        /// The entries of the drawn list that match the selected category; rebuilt on every
        /// LoadGridDishes call.
        /// </summary>
        private List<PelvaVia.Catering.Models.Dishes> ReportCategoryDishesList = new List<PelvaVia.Catering.Models.Dishes>();//菜类菜品列表
        /// <summary>
        /// The last list handed to LoadGridDishes, taken before category filtering; Binding reuses
        /// it while search text is present, so paging stays inside the search results.
        /// </summary>
        private List<PelvaVia.Catering.Models.Dishes> AllDishesList = new List<PelvaVia.Catering.Models.Dishes>();//菜品列表

        /// <summary>
        /// Scratch fields reused by the grid loaders; their values only matter within a single
        /// call.
        /// </summary>
        private DishesControl DishesCtl;
        private DishesClass dishesClass;
        private ButtonControlClass btnReportCategory;
        private Grid gddishesCtr;
        /// <summary>
        /// Created only by CreateKeyboards, so it stays null when the full keyboard is in use.
        /// </summary>
        private Popup popupKeyboards;
        /// <summary>
        /// Written by OpenKeyboards.
        /// </summary>
        private TextBox focusedTextBox;

        /// <summary>
        /// White is the resting dish background (after loading and on mouse leave), light gray is
        /// the border colour, and f2f2f2 is the hover background.
        /// </summary>
        private Color colorWhite = (Color)ColorConverter.ConvertFromString("White");
        private Color colorLightGray = (Color)ColorConverter.ConvertFromString("LightGray");
        private Color colorf2f2f2 = (Color)ColorConverter.ConvertFromString("#f2f2f2");
        #endregion

        #region 构造
        public WriteCardDishesWindow(List<PelvaVia.Catering.Models.reportcategory> reportcategoryErJiLists)
        {
            InitializeComponent();
            this.reportcategoryErJiLists = reportcategoryErJiLists;
            WriteLog("WriteCardDishesWindow:智盘进入写卡功能，读卡将暂停");
            // Set true here and set false only in WriteCardDishesWin_Unloaded, so it brackets the
            // window's lifetime.
            Public.isWriteRFTagBool = true;
            dishesCurentPage = 1;
            reportcategorypage = 1;
            // GetDishesVoid must fill getSaleOffInfosLists before the filter below runs, because a
            // category is kept only if some dish has its rcid; for example, with categories of
            // rcid 3 and 5 and dishes only in 5, only the second is kept.
            GetDishesVoid();

            // Invoke called from the window's own thread runs the delegate at once, so the
            // category grid is drawn before the constructor returns, while the dish grid draw
            // queued by GetDishesVoid runs later.
            Dispatcher.Invoke(new Action(() =>
            {
                reportcategoryErJiList = new List<PelvaVia.Catering.Models.reportcategory>();
                for (int i = 0; i < this.reportcategoryErJiLists.Count; i++)
                {
                    // A category survives when at least one saleable dish has its rcid.
                    if (getSaleOffInfosLists.Where(o => o.rcid == this.reportcategoryErJiLists[i].rcid).Count() > 0)
                    {
                        reportcategoryErJiList.Add(this.reportcategoryErJiLists[i]);
                    }
                }
                reportcategoryErJiList = reportcategoryErJiList.OrderBy(o => o.order).ToList();
                // One category per row, seven per page, first page.
                LoadGridReportCategory(reportcategoryErJiList, 1, 7, 1);
            }));
        }
        #endregion

        #region 窗体
        /// <summary>
        /// 窗体加载事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteCardDishesWin_Loaded(object sender, RoutedEventArgs e)
        {
            // The popup keyboard is built only when the full keyboard is off; in full-keyboard
            // mode the search box gets focus instead.
            if (!Public.isFullKeyboard)
            {
                CreateKeyboards(DishesNoToSearch);
            }
            isFullKeyboardsetDishesNoToSearchFocus();
        }

        /// <summary>
        /// 获取可销售菜品
        /// </summary>
        private void GetDishesVoid()
        {
            try
            {
                APIService apiService = new APIService();
                // The call returns its result directly, so this waits for it. A null result is
                // reported as a network problem and a code other than "0" shows the service
                // message; in both cases getSaleOffInfosLists keeps its previous content.
                var result = apiService.GetDishesForGanYingCPService(false);
                if (result == null)
                {
                    ToastControlsClass.makeText(gdDishes, Application.Current.TryFindResource("str_Pleasecheckiftheinternetworksnormally").ToString()).show();
                }
                else
                {
                    if (result.code != "0")
                    {
                        ToastControlsClass.makeText(gdDishes, result.msg).show();
                    }
                    else
                    {
                        if (result.list != null)
                        {
                            getSaleOffInfosLists = result.list;
                        }
                    }
                }

                // A non-empty search box redraws the search matches; otherwise page
                // dishesCurentPage of currentReportCategory is redrawn, queued at Normal priority.
                if (DishesNoToSearch.Text.ToString().Trim() != "")///查询菜品
                {
                    SearchDishesList(null);
                }
                else
                {
                    grdDishes.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoadGridDishesDelegate(LoadGridDishes), getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, dishesCurentPage, currentReportCategory);
                }
            }
            catch (Exception ex)
            {
                WriteLog("GetSellOffDishesVoid出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Matches the signature of LoadGridDishes, so it can be passed to Dispatcher.BeginInvoke
        /// together with its five arguments.
        /// </summary>
        private delegate void LoadGridDishesDelegate(List<PelvaVia.Catering.Models.Dishes> JsonModellist, int colnumber, int number, int currentPage, int ReportCategoryId);

        /// <summary>
        /// 查询菜品
        /// </summary>
        private void SearchDishesList(object statue)
        {
            try
            {
                // Cleared before queuing. The lambda below runs later on the UI thread, so this
                // try block only covers scheduling it.
                searchDishesInfoList = new List<PelvaVia.Catering.Models.Dishes>();
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string dishesNo = "";
                    if (DishesNoToSearch.Text.ToString().Trim() != "")
                    {
                        dishesNo = DishesNoToSearch.Text.ToString().Trim();
                        // With no dishes loaded, the grid is left unchanged.
                        if (getSaleOffInfosLists.Count > 0)
                        {
                            // All-digit input matches the dish code, the barcode or the mnemonic,
                            // the last two without regard to case and with null treated as "",
                            // sorted by code; for example "12" matches code "0123" or barcode
                            // "A12".
                            if (ValidateUtil.IsNumber(dishesNo))
                            {//菜品编码
                                searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesno.Contains(dishesNo) || (o.barcode ?? "").ToUpper().Contains(dishesNo.ToUpper()) || (o.mnemonic ?? "").ToUpper().Contains(dishesNo.ToUpper())).OrderBy(o => o.dishesno).Take(20).ToList();
                            }
                            else //名称
                            if (ValidateUtil.IsHasCHZN(dishesNo))
                            {
                                // Input that contains Chinese characters matches the dish name
                                // only, with the shortest names first.
                                searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesname.Contains(dishesNo)).OrderBy(o => o.dishesname.Length).Take(20).ToList();
                            }
                            else
                            {
                                // Any other input, such as letters, matches the same three fields
                                // as digits, with the shortest mnemonic first; every branch keeps
                                // at most 20 results.
                                searchDishesInfoList = getSaleOffInfosLists.Where(o => o.dishesno.Contains(dishesNo) || (o.mnemonic ?? "").ToUpper().Contains(dishesNo.ToUpper()) || (o.barcode ?? "").ToUpper().Contains(dishesNo.ToUpper())).OrderBy(o => (o.mnemonic ?? "").Length).Take(20).ToList();
                            }
                            // Results are drawn as page 1 with category 0, so the selected
                            // category is ignored. LoadGridDishes stores this list in
                            // AllDishesList, which keeps it available for Binding after
                            // searchDishesInfoList is cleared.
                            LoadGridDishes(searchDishesInfoList, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, 0);
                            searchDishesInfoList = null;
                        }
                    }
                    else
                    {
                        // Empty text redraws the full list on page 1, across all categories.
                        if (getSaleOffInfosLists.Count > 0)
                        {
                            LoadGridDishes(getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, 0);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                WriteLog("SearchDishesList出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// grdDish GRID 动态赋值方法
        /// </summary>
        /// <param name="JsonModellist">键值列表</param>
        /// <param name="colnumber">每行菜品数</param>
        /// <param name="number">每页显示数目</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="ReportCategoryId">菜类ID 0为全部菜品</param>
        private void LoadGridDishes(List<PelvaVia.Catering.Models.Dishes> JsonModellist, int colnumber, int number, int currentPage, int ReportCategoryId)
        {
            // Visibility.GetHashCode() returns the enum's underlying value, and 0 is Visible, so
            // every visible dish control is collapsed before the new page fills its slots.
            try
            {
                //先隐藏之前显示的菜品，再做菜品分类显示
                for (int i = 0; i < grdDishes.Children.Count; i++)
                {
                    DishesCtl = null;
                    DishesCtl = grdDishes.Children[i] as DishesControl;
                    if (DishesCtl != null && DishesCtl.Visibility.GetHashCode() == 0)
                    {
                        DishesCtl.Visibility = Visibility.Collapsed;
                    }
                }

                ReportCategoryDishesList = new List<PelvaVia.Catering.Models.Dishes>();
                AllDishesList = new List<PelvaVia.Catering.Models.Dishes>();
                // AllDishesList takes the incoming list before category filtering, which is the
                // list Binding pages through later.
                AllDishesList = JsonModellist;
                int TotalCount = 0;
                // Category 0 draws the whole list. Otherwise ReportCategoryDishesList collects the
                // matches in their original order and replaces JsonModellist, so TotalCount and
                // all indexes below refer only to those matches.
                if (ReportCategoryId == 0)
                {
                    TotalCount = JsonModellist.Count;
                    JsonModellist = AllDishesList;
                }
                else
                {
                    for (int i = 1; i <= JsonModellist.Count; i++)
                    {
                        if (ReportCategoryId == JsonModellist[i - 1].rcid)
                        {
                            ReportCategoryDishesList.Add(JsonModellist[i - 1]);
                            TotalCount = TotalCount + 1;
                        }
                    }
                    JsonModellist = ReportCategoryDishesList;
                }

                // With no dishes to show, every slot stays collapsed, and the page labels and
                // dishesPages keep their previous values.
                if (TotalCount > 0)
                {
                    int colnumberrow = 0;//总行数
                    // Both values are ceiling divisions. For example, with 30 dishes, colnumber 4
                    // and number 28, this gives 8 rows and 2 pages.
                    colnumberrow = TotalCount % colnumber == 0 ? TotalCount / colnumber : TotalCount / colnumber + 1;
                    dishesPages = TotalCount % number == 0 ? TotalCount / number : TotalCount / number + 1;
                    int index = 0;
                    int rowcolnumber = 0;
                    int forcolnumber = 0;
                    int sumcolnumber = 0;
                    lblPageI.Content = currentPage.ToString();
                    lblPageS.Content = dishesPages.ToString();
                    #region 大for逻辑
                    // index starts at the number of dishes on earlier pages and is advanced before
                    // each use, so JsonModellist[index - 1] is the current dish.
                    index = (currentPage - 1) * number;
                    // Every page has seven rows, so this paging assumes number equals seven times
                    // colnumber, and only the last page can be shorter; in the example, page 2 has
                    // 8 − 7 = 1 row.
                    if (currentPage != dishesPages)
                    {
                        forcolnumber = 7;
                    }
                    else
                    {
                        forcolnumber = colnumberrow - (currentPage - 1) * 7;
                    }
                    for (int i = 1; i <= forcolnumber; i++)
                    {
                        // Every row is full except the last row of the last page.
                        if (i < forcolnumber)
                        {
                            sumcolnumber = colnumber;
                        }
                        else
                        {
                            if (currentPage != dishesPages)
                            {
                                sumcolnumber = colnumber;
                            }
                            else
                            {
                                // rowcolnumber counts the cells already filled on this page; for
                                // page 2 of the example, 30 − (28 + 0) = 2 dishes go in its only
                                // row.
                                sumcolnumber = TotalCount - (((currentPage - 1) * number) + rowcolnumber);
                            }
                        }

                        for (int j = 1; j <= sumcolnumber; j++)
                        {
                            // Because JsonModellist is already filtered, the scan in the else
                            // branch finds the next dish at index + 1; rowcolnumber grows by one
                            // in either branch.
                            if (ReportCategoryId == 0)
                            {
                                index = index + 1;
                                rowcolnumber = rowcolnumber + 1;
                            }
                            else
                            {
                                for (int k = index + 1; k <= JsonModellist.Count; k++)
                                {
                                    if (ReportCategoryId == JsonModellist[k - 1].rcid)
                                    {
                                        index = k;
                                        rowcolnumber = rowcolnumber + 1;
                                        break;
                                    }
                                }
                            }
                            dishesClass = new DishesClass();
                            // Converted with a new BeneFitClass and zeros. Null price lists are
                            // then replaced with empty ones, so code such as ctrDishes_MouseDown
                            // can read their Count.
                            dishesClass = DishesMethodClass.DishesToDishesClass(JsonModellist[index - 1], new BeneFitClass(), 0, 0);
                            if (dishesClass.dishesdns == null)
                            {
                                dishesClass.dishesdns = new List<MenuDishesPrice>();
                            }


                            if (dishesClass.dishesDps == null)
                            {
                                dishesClass.dishesDps = new List<disheprice>();
                            }
                            // A dish with an empty dishesdns is not shown, and its slot stays
                            // collapsed.
                            if (dishesClass.dishesdns != null && dishesClass.dishesdns.Count != 0)
                            {
                                DishesCtl = null;
                                // Slots are named "dishesControl" plus the zero-based row plus the
                                // one-based column, so row i = 1, column j = 3 is
                                // "dishesControl03"; a name that is not found is skipped.
                                DishesCtl = grdDishes.FindName("dishesControl" + (i - 1).ToString() + j.ToString()) as DishesControl;
                                if (DishesCtl != null)
                                {
                                    DishesCtl.Visibility = Visibility.Visible;
                                    DishesCtl.dishesclass = dishesClass;
                                    DishesCtl.Dishes_Load(dishesClass, Public.OrderNoOnOffBool);
                                    // TabIndex carries the dish id.
                                    DishesCtl.TabIndex = dishesClass.dishesId;
                                    gddishesCtr = DishesCtl.FindName("dishesCtrGrid") as Grid;
                                    if (gddishesCtr != null)
                                    {
                                        gddishesCtr.Background = new SolidColorBrush(colorWhite);
                                        gddishesCtr.Background.Opacity = 1;
                                    }
                                    DishesCtl.BorderBrush = new SolidColorBrush(colorLightGray);
                                    // Only the first row draws a top border and only the first
                                    // column draws a left border; every cell draws right and
                                    // bottom borders, so neighbouring cells share one line.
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
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                WriteLog("GuQingLoadGridDishes出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 分页菜品
        /// </summary>
        /// <param name="rcid">菜类ID</param>
        /// <param name="colnumber">每行显示几列</param>
        /// <param name="number">每页显示多少记录</param>
        /// <param name="currentPage">当前页码</param>
        public void Binding(int rcid, int colnumber, int number, int currentPage)
        {
            // Dish paging: the page is clamped to 1..dishesPages, then redrawn against the list
            // now shown (search results while search text is present) with the current category.
            try
            {
                // The upper clamp runs second, so it wins: with 3 pages, 0 becomes 1 and 4 becomes
                // 3, and when dishesPages is 0 the page becomes 0.
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (currentPage >= dishesPages)
                {
                    currentPage = dishesPages;
                }
                dishesCurentPage = currentPage;
                // The category filter comes from currentReportCategory. The draw is queued at
                // Background priority.
                grdDishes.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesDelegate(LoadGridDishes), DishesNoToSearch.Text.ToString().Trim() != "" && AllDishesList != null ? AllDishesList : getSaleOffInfosLists, colnumber, number, dishesCurentPage, currentReportCategory);
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜类分页
        /// </summary>
        /// <param name="number">每页显示多少记录</param>
        /// <param name="currentPage">当前页码</param>
        public void Binding(int number, int currentPage)
        {
            try
            {
                // Same clamp order as the dish overload, here bounded by reportcategoryPages.
                if (currentPage <= 0)
                {
                    currentPage = 1;
                }
                if (currentPage >= reportcategoryPages)
                {
                    currentPage = reportcategoryPages;
                }
                reportcategorypage = currentPage;
                // The layout here is fixed at one category per row and seven per page.
                LoadGridReportCategory(reportcategoryErJiList, 1, 7, currentPage);
            }
            catch (Exception ex)
            {
                WriteLog("Binding出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜类 GRID 动态赋值方法
        /// </summary>
        /// <param name="JsonModellist">菜类列表</param>
        /// <param name="colnumber">每行菜类数</param>
        /// <param name="number">每页显示数目</param>
        /// <param name="currentPage">当前页</param>
        private void LoadGridReportCategory(List<PelvaVia.Catering.Models.reportcategory> JsonModellist, int colnumber, int number, int currentPage)
        {
            // The hide loop starts at child 1, so the first child of grdreportcategory is never
            // collapsed here.
            try
            {
                //先隐藏之前显示的菜类
                for (int i = 1; i < grdreportcategory.Children.Count; i++)
                {
                    ReportCategoryControl ReportCategoryCtl = grdreportcategory.Children[i] as ReportCategoryControl;
                    if (ReportCategoryCtl != null && ReportCategoryCtl.Visibility.GetHashCode() == 0)
                    {
                        ReportCategoryCtl.Visibility = Visibility.Collapsed;
                    }
                }

                int TotalCount = JsonModellist.Count;
                if (TotalCount > 0)
                {
                    int colnumberrow = 0;//总行数
                    colnumberrow = TotalCount % colnumber == 0 ? TotalCount / colnumber : TotalCount / colnumber + 1;
                    // For example, 10 categories at seven per page give 2 pages; page 2 starts at
                    // index 7 and has forcolnumber 10 − 7 = 3.
                    reportcategoryPages = TotalCount % number == 0 ? TotalCount / number : TotalCount / number + 1;
                    int index = 0;
                    int forcolnumber = 0;
                    int sumcolnumber = 0;
                    int rowcolnumber = 0;
                    index = (currentPage - 1) * number;
                    if (currentPage != reportcategoryPages)
                    {
                        forcolnumber = 7;
                    }
                    else
                    {
                        forcolnumber = colnumberrow - (currentPage - 1) * 7;
                    }

                    // Row 0 is always the "All" button with Buttonid 0, and rows 1 to forcolnumber
                    // take this page's categories, so i runs one past forcolnumber. Each row's
                    // control is named by i alone, which fits one category per row. In the
                    // example, rows 1 to 3 show categories 8, 9 and 10, and the last row gets 10 −
                    // 9 = 1.
                    for (int i = 0; i <= forcolnumber; i++)
                    {
                        if (i < forcolnumber)
                        {
                            sumcolnumber = colnumber;
                        }
                        else
                        {
                            if (currentPage != reportcategoryPages)
                            {
                                sumcolnumber = colnumber;
                            }
                            else
                            {
                                // At this point index is the number of categories already placed,
                                // counting earlier pages.
                                sumcolnumber = TotalCount - index;
                            }
                        }
                        for (int j = 1; j <= sumcolnumber; j++)
                        {
                            btnReportCategory = new ButtonControlClass();
                            if (i == 0)
                            {
                                btnReportCategory.Buttonid = 0;//全部菜类
                                btnReportCategory.Buttonname = Application.Current.TryFindResource("str_All").ToString();
                                // The lookup goes through grdDishes.FindName, which resolves the
                                // name in the XAML name scope grdDishes belongs to.
                                ReportCategoryControl ctrReportCategory = grdDishes.FindName("reportCategoryControl" + i.ToString()) as ReportCategoryControl;
                                if (ctrReportCategory != null)
                                {
                                    ctrReportCategory.Height = 45;
                                    ctrReportCategory.buttoncr = btnReportCategory;
                                    ctrReportCategory.ReportCategoryControl_Load(btnReportCategory);
                                    // Both mouse and touch presses are routed to
                                    // ctrReportCategory_MouseDown.
                                    ctrReportCategory.MouseLeftButtonDown += new MouseButtonEventHandler(ctrReportCategory_MouseDown);
                                    ctrReportCategory.TouchDown += new EventHandler<TouchEventArgs>(ctrReportCategory_MouseDown);
                                    // The "All" button is drawn pressed only when no category is
                                    // selected.
                                    if (currentReportCategory == 0)
                                    {
                                        ctrReportCategory.ButtonCtlDownColor(btnReportCategory);
                                    }
                                }
                            }
                            else
                            {
                                index = index + 1;
                                btnReportCategory.Buttonname = JsonModellist[index - 1].rcname;
                                btnReportCategory.Buttonid = JsonModellist[index - 1].rcid;//菜类id
                                ReportCategoryControl ctrReportCategory = grdDishes.FindName("reportCategoryControl" + i.ToString()) as ReportCategoryControl;
                                if (ctrReportCategory != null)
                                {
                                    ctrReportCategory.Visibility = Visibility.Visible;
                                    ctrReportCategory.Height = 45;
                                    ctrReportCategory.buttoncr = btnReportCategory;
                                    ctrReportCategory.ReportCategoryControl_Load(btnReportCategory);
                                    ctrReportCategory.MouseLeftButtonDown += new MouseButtonEventHandler(ctrReportCategory_MouseDown);
                                    ctrReportCategory.TouchDown += new EventHandler<TouchEventArgs>(ctrReportCategory_MouseDown);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("LoadGridReportCategory出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜类按钮 点击方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrReportCategory_MouseDown(object sender, RoutedEventArgs e)
        {
            // Handled stops the event from routing further; e is null when the method is called
            // directly.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                WriteLog("菜类点击事件");
                // If the text was non-empty, clearing it raises DishesNoToSearch_TextChanged,
                // which resets currentReportCategory to 0 and queues a full-list draw at Normal
                // priority. That is why the category id is assigned after this line, and why the
                // category draw below is queued at Background priority, which the dispatcher runs
                // after Normal.
                DishesNoToSearch.Text = "";
                ReportCategoryControl ctrReportCategory = sender as ReportCategoryControl;
                currentReportCategory = ctrReportCategory.buttoncr.Buttonid;

                for (int i = 0; i < grdreportcategory.Children.Count; i++)
                {
                    ReportCategoryControl ctrCategory = grdreportcategory.Children[i] as ReportCategoryControl;
                    // Stops at the first control whose buttoncr was never set by
                    // LoadGridReportCategory.
                    if (ctrCategory.buttoncr == null)
                    {
                        break;
                    }
                    // Controls with other ids get ButtonCtlColor, and the matching id gets
                    // ButtonCtlDownColor.
                    if (currentReportCategory != ctrCategory.buttoncr.Buttonid)
                    {
                        ctrCategory.ButtonCtlColor(ctrReportCategory);
                    }
                    else
                    {
                        ctrReportCategory.ButtonCtlDownColor(ctrReportCategory);
                    }
                }

                // A new category always starts on page 1.
                dishesCurentPage = 1;
                grdDishes.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadGridDishesDelegate(LoadGridDishes), getSaleOffInfosLists, Requests.setRequestsClass.colnumber, Requests.setRequestsClass.dishesPageSize, 1, currentReportCategory);//加载菜品


            }
            catch (Exception ex)
            {
                WriteLog("ctrReportCategory_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 查询菜品编号事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoToSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SearchDishesList(null);
                // After a search the selection returns to 0, so the loop below marks the "All"
                // button (Buttonid 0) as pressed.
                currentReportCategory = 0;
                for (int i = 0; i < grdreportcategory.Children.Count; i++)
                {
                    ReportCategoryControl ctrCategory = grdreportcategory.Children[i] as ReportCategoryControl;
                    if (ctrCategory.buttoncr == null)
                    {
                        break;
                    }
                    if (currentReportCategory != ctrCategory.buttoncr.Buttonid)
                    {
                        ctrCategory.ButtonCtlColor(ctrCategory);
                    }
                    else
                    {
                        ctrCategory.ButtonCtlDownColor(ctrCategory);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("DishesNoToSearch_TextChanged出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoToSearch_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 窗体关闭事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteCardDishesWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // References are released and the colours are reset to the default Color; any
                // exception in this handler is swallowed.
                DishesCtl = null;
                ReportCategoryDishesList = null;
                AllDishesList = null;
                btnReportCategory = null;
                getSaleOffInfosLists = null;
                reportcategoryErJiList = null;
                searchDishesInfoList = null;
                dishesClass = null;
                popupKeyboards = null;
                focusedTextBox = null;
                colorWhite = new Color();
                colorLightGray = new Color();
                colorf2f2f2 = new Color();

                WriteLog("WriteCardDishesWindow:智盘退出写卡功能，读卡将继续");
                // Clears the flag the constructor set. Clearing WindowShowDialog also removes the
                // keyboard popup that CreateKeyboards added.
                Public.isWriteRFTagBool = false;
                WindowShowDialog.Children.Clear();
                WindowCommon.FlushMemory();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 窗体关闭事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                WriteLog("returnBtn_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 菜品编号查询方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchButton_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Empty input shows a prompt instead of searching.
                if (DishesNoToSearch.Text.ToString().Trim() == "")
                {
                    ToastControlsClass.makeText(grdDishes, Application.Current.TryFindResource("str_Pleaseenterthedishcodeprefixspellforquery").ToString()).show();
                }
                else
                {
                    SearchDishesList(null);
                }
            }
            catch (Exception ex)
            {
                WriteLog("DishesNoSearchButton_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 动态生成菜品点击方法,打开写卡窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrDishes_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                DishesControl ctrDishes = sender as DishesControl;
                if (ctrDishes != null && ctrDishes.dishesclass != null)
                {
                    // Rejects dishes with more than one dishesdns entry, any dishesDps entry,
                    // dishesChangnameFlag 1, or a dishesNo longer than six characters.
                    // LoadGridDishes shows only dishes with at least one dishesdns entry, so a
                    // dish that passes has exactly one, and both lists are non-null because nulls
                    // were replaced when loading.
                    if (ctrDishes.dishesclass.dishesdns.Count > 1 || ctrDishes.dishesclass.dishesDps.Count > 0 || ctrDishes.dishesclass.dishesChangnameFlag == 1 || ctrDishes.dishesclass.dishesNo.Length > 6)
                    {
                        ToastControlsClass.makeText(grdDishes, Application.Current.TryFindResource("str_MultiUnitMultiPracticeDishesAreNotAllowedToWriteCards").ToString()).show();
                        return;
                    }
                    string strInfo = "";
                    // Opened modally, with this window as its owner.
                    WriteCardWindow tableNumberWin = new WriteCardWindow(ctrDishes.dishesclass) { Owner = Window.GetWindow(this), Background = { Opacity = 0.7 }, ShowInTaskbar = false, };
                    // The success text is captured here and shown only when ShowDialog returns
                    // true, so OnSuccessed has to fire before the dialog closes.
                    tableNumberWin.OnSuccessed += (strTmp) =>
                    {
                        strInfo = strTmp;
                    };
                    if (tableNumberWin.ShowDialog().Value)
                    {
                        ToastControlsClass.makeText(grdDishes, strInfo).show();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品项的背景色变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrDishes_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                DishesControl dishes = sender as DishesControl;
                // The hover colour is not applied while the dishesGuqing TextBlock is visible
                // (underlying value 0); otherwise the background turns f2f2f2.
                TextBlock tblguqing = dishes.FindName("dishesGuqing") as TextBlock;
                if (tblguqing != null && tblguqing.Visibility.GetHashCode() == 0)
                {

                }
                else
                {
                    Grid gdDishes = dishes.FindName("dishesCtrGrid") as Grid;
                    gdDishes.Background = new SolidColorBrush(colorf2f2f2);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseEnter出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 鼠标离开菜品控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrDishes_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                DishesControl dishes = sender as DishesControl;
                // Mirrors the enter handler: the background goes back to white unless dishesGuqing
                // is visible.
                TextBlock tblguqing = dishes.FindName("dishesGuqing") as TextBlock;
                if (tblguqing != null && tblguqing.Visibility.GetHashCode() == 0)
                {

                }
                else
                {
                    Grid gdDishes = dishes.FindName("dishesCtrGrid") as Grid;
                    gdDishes.Background = new SolidColorBrush(colorWhite);
                }
            }
            catch (Exception ex)
            {
                WriteLog("ctrDishes_MouseLeave出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜类上翻页鼠标弹起事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void up_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Restores the normal arrow image when the button is released.
            up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-up.png", UriKind.Relative));
        }

        /// <summary>
        /// down按钮按下事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void down_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-down-on.png", UriKind.Relative));
                WriteLog("down按下事件");
                // Moves to the next category page; Binding clamps, so pressing past the last page
                // redraws the last page.
                Binding(10, reportcategorypage + 1);
            }
            catch (Exception ex)
            {
                WriteLog("down_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜类下翻页鼠标弹起事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void down_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-down.png", UriKind.Relative));
        }

        /// <summary>
        /// up按钮按下事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void up_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/cailei-up-on.png", UriKind.Relative));
                WriteLog("up按下事件");
                // Moves to the previous category page; Binding clamps it to at least 1.
                Binding(10, reportcategorypage - 1);
            }
            catch (Exception ex)
            {
                WriteLog("up_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品左翻页按下鼠标方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void left_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                left.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup-on.png", UriKind.Relative));
                WriteLog("left按下事件");
                // Dish paging runs only when dishes are loaded, with 4 passed as colnumber and the
                // page clamped by Binding.
                if (getSaleOffInfosLists.Count > 0)
                {
                    Binding(currentReportCategory, 4, Requests.setRequestsClass.dishesPageSize, dishesCurentPage - 1);
                }
            }
            catch (Exception ex)
            {
                WriteLog("left_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品右翻页按下鼠标方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void right_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                right.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown-on.png", UriKind.Relative));
                WriteLog("right按下事件");
                if (getSaleOffInfosLists.Count > 0)
                {
                    // Same as the left arrow, one page forward.
                    Binding(currentReportCategory, 4, Requests.setRequestsClass.dishesPageSize, dishesCurentPage + 1);
                }
            }
            catch (Exception ex)
            {
                WriteLog("right_MouseDown出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 菜品左翻页弹起鼠标方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void left_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            left.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderup.png", UriKind.Relative));
        }

        /// <summary>
        /// 菜品右翻页弹起鼠标方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void right_MouseUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            right.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/orderdown.png", UriKind.Relative));
        }

        /// <summary>
        /// keybards 打开
        /// </summary>
        /// <param name="tb"></param>
        private void OpenKeyboards(TextBox tb)
        {
            // In full-keyboard mode the popup was never created, so this returns before touching
            // it.
            if (Public.isFullKeyboard) return;
            // The popup is closed and reopened for tb. StaysOpen follows whether tb holds keyboard
            // focus; when it is false, WPF closes the popup on a click outside it.
            popupKeyboards.IsOpen = false;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;
            popupKeyboards.StaysOpen = tb.IsKeyboardFocused;
        }

        /// <summary>
        /// 关闭keyboards
        /// </summary>
        private void CloseKeyboards()
        {
            // The null check also covers the case where the full keyboard was on at load and no
            // popup was built.
            if (!Public.isFullKeyboard && popupKeyboards != null)
            {
                popupKeyboards.IsOpen = false;
            }
        }

        /// <summary>
        /// 创建keyboards
        /// </summary>
        private void CreateKeyboards(TextBox textBox)
        {
            // Built once, from the Loaded handler.
            popupKeyboards = new System.Windows.Controls.Primitives.Popup();
            popupKeyboards.AllowsTransparency = true;
            // RelativePoint offsets the popup from bd_right's top-left corner by bd_right's own
            // size, putting it at bd_right's bottom-right corner as measured at this moment.
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            popupKeyboards.PlacementTarget = bd_right;
            popupKeyboards.VerticalOffset = bd_right.ActualHeight;
            popupKeyboards.HorizontalOffset = bd_right.ActualWidth;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.None;
            popupKeyboards.IsOpen = false;
            // The keyboard is bound to the given text box, and its Close event closes the popup.
            KeyBoards keyBoard = new KeyBoards(textBox);
            keyBoard.Close += new KeyBoards.CloseHandler(KeyBoards_Close);

            popupKeyboards.Child = keyBoard;
            // Added to WindowShowDialog so the popup is part of the window;
            // WriteCardDishesWin_Unloaded clears it.
            WindowShowDialog.Children.Add(popupKeyboards);
        }

        /// <summary>
        /// 子控件关闭触发此函数
        /// </summary>
        private void KeyBoards_Close()
        {
            CloseKeyboards();
        }

        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
            // Short-circuiting means popupKeyboards is read only when the full keyboard is off,
            // which is the only case in which it exists.
            if (!Public.isFullKeyboard && popupKeyboards.IsOpen == false)
            {
                OpenKeyboards(sender as TextBox);
            }
        }

        private void Text_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus closes the popup keyboard.
            CloseKeyboards();
        }


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="content"></param>
        private void WriteLog(string content)
        {
            try
            {
                // Any failure while logging is swallowed, so logging never breaks the caller.
                WebUtils.WriteLog("WriteCardDishesWindow：", content);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 全键盘模式下回车选择第一个菜品
        /// 现在界面INPUT触摸软键盘的回车可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DishesNoToSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Public.isFullKeyboard)
                {
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        // In full-keyboard mode, Enter with non-empty text acts like a click on
                        // the grid's first child when it is visible, passing null for e; any
                        // exception, including a failed cast, is swallowed.
                        if (grdDishes.Children.Count > 0 && DishesNoToSearch.Text != "" && ((DishesControl)grdDishes.Children[0]).Visibility == Visibility.Visible)
                        {
                            ctrDishes_MouseDown(grdDishes.Children[0], null);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 全键盘模式下查询框获取焦点
        /// </summary>
        private void isFullKeyboardsetDishesNoToSearchFocus()
        {
            // Called from the Loaded handler.
            if (Public.isFullKeyboard)
            {
                DishesNoToSearch.Focus();
            }
        }
    }
}
