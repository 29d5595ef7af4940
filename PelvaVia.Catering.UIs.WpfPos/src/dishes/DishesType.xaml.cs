/*
 * Lets an operator pick one table's ordered dishes to release (start) or to hurry, either one by
 * one or by report category, on two tabs that each hold a dish grid and a category grid. The
 * constructor fills four paged grids of 15 tiles from the lists it is given. Tile taps toggle
 * entries in billDetailedIDList (dishes) or rcidList (categories as "rcid,second"), and every grid
 * load marks the tiles found in those lists as selected. Confirming on the hurry tab sends a
 * request through DishesOperateService; on the release tab it only fills static members of
 * DishesTypeQiCai or BatchRemarkFromcls, then closes with DialogResult true. A tile's Tag gives
 * its role: 1 selected, 0 unselected, -1 page arrow, -100 blank filler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Service;
using Newtonsoft.Json;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls;
using System.IO.Ports;
using System.Windows.Documents;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.Service.Dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// DishesType.xaml 的交互逻辑
    /// </summary>
    public partial class DishesType : Window
    {
        /// <summary>
        /// Names the side whose dishes the dish page arrow reloads and whose page counters it
        /// moves: 1 is release, 2 is hurry. It starts at 2 and is set by the tab handlers and by
        /// the single-dish radio handlers.
        /// </summary>
        private int typeCQ = 2;//催菜
        /// <summary>
        /// Which category grid the category page arrow reloads: 1 reloads the release categories,
        /// any other value reloads the hurry categories. It is set when a category radio button
        /// or a category page arrow is clicked.
        /// </summary>
        private int typeCL;
        /// <summary>
        /// Page count of the dish grid loaded last, ceil(count / 15). It only decides whether that
        /// grid gets a page arrow.
        /// </summary>
        int pageCountUser = 0; //总页编号
        /// <summary>
        /// Page that the next dish grid load shows. Both sides read it, so the arrow handler copies
        /// qcPageIndex or ccPageIndex into it before reloading.
        /// </summary>
        int pageIndexUser = 0; //当前页编号
        /// <summary>
        /// Page count of the category grid loaded last. The category arrow handler recomputes it
        /// for the tapped grid before comparing against it.
        /// </summary>
        int pageCountUserType = 0; //总页编号
        /// <summary>
        /// Page shown by the category grids; this one index serves both the release and the hurry
        /// category grid.
        /// </summary>
        int pageIndexUserType = 0; //当前页编号

        /// <summary>
        /// Ordered dishes after the constructor's filter. Both dish grids, both select-all buttons
        /// and the confirm checks read from it. Items with detailstatus 1 belong to the release
        /// side and all others to the hurry side. It is not changed after the constructor.
        /// </summary>
        private List<getMenuByTableMenuListItem> jsonModellistDishes = new List<getMenuByTableMenuListItem>();
        /// <summary>
        /// Categories for the release category grid, holding the same list reference as the
        /// constructor argument.
        /// </summary>
        private List<OrderReportcategoryClassList> jsonModellist = new List<OrderReportcategoryClassList>();
        /// <summary>
        /// Categories for the hurry category grid, held the same way.
        /// </summary>
        private List<OrderReportcategoryClassList> jsonModellistCc = new List<OrderReportcategoryClassList>();
        /// <summary>
        /// Selected dish tiles, held as billdetailedid strings. The release and hurry sides share
        /// this one list, and it survives paging, so tiles on a reloaded page show as selected
        /// again. Confirming takes from it only the dishes of the visible side.
        /// </summary>
        private List<string> billDetailedIDList = new List<string>();
        /// <summary>
        /// Selected categories as "rcid,second" strings. The part before the comma marks tiles as
        /// selected when a grid loads, and the part after it is parsed as an int on confirm. Like
        /// billDetailedIDList, it is shared by both sides and kept across paging.
        /// </summary>
        private List<string> rcidList = new List<string>();

        /// <summary>
        /// Page index and page count are kept per side so that each side's dish arrow wraps on its
        /// own. The counts are set in LoadGridReportDishesControl and are 0 for a side with no
        /// dishes.
        /// </summary>
        private int ccPageIndex;//催菜下一页
        private int qcPageIndex;//起菜下一页
        private int ccPageCount;//催菜总页数
        private int qcPageCount;//起菜总页数

        /// <summary>
        /// Used only by queding_Click, which sends the hurry request through it.
        /// </summary>
        DishesOperateService dishesOperateService = new DishesOperateService();//操作菜品接口
        /// <summary>
        /// Builds the window for one table. tableno is stored in FormTitleNo.Tag, and queding_Click
        /// reads it back as the request's table number. The title uses a format string with both
        /// number and name, or, when the name is an empty string, another one with the number only.
        /// Width follows the primary screen, and resizing is turned off.
        /// </summary>
        public DishesType(string tableno, string tablename, List<OrderReportcategoryClassList> JsonModellist, List<OrderReportcategoryClassList> JsonModellistCc, List<getMenuByTableMenuListItem> JsonModellistDishes)
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            FormTitleNo.Tag = tableno;
            if (tablename != "")
            {
                FormTitleNo.Content = string.Format(((Application.Current.TryFindResource("str_01UrgePrepared")).ToString()), tableno, tablename);
            }
            else
            {
                FormTitleNo.Content = string.Format(((Application.Current.TryFindResource("str_0UrgePrepared")).ToString()), tableno);
            }

            // Dishes are copied into the field's own list, so the Clear below empties that copy
            // and never the caller's list.
            foreach (getMenuByTableMenuListItem item in JsonModellistDishes)
            {
                jsonModellistDishes.Add(item);
            }
            // When choosedishesflag is 1 or 2 and the first table in
            // setRequestsClass.tableInfoList has status 2, dishes with ismealmark 1 are dropped
            // before any grid is built. Any other flag or status keeps them all.
            switch (Public.choosedishesflag)
            {
                case 1:
                case 2:
                    if (setRequestsClass.tableInfoList[0].status != 1)//桌台不是空台
                    {
                        if (setRequestsClass.tableInfoList[0].status == 2)//桌台状态已点菜
                        {
                            jsonModellistDishes.Clear();
                            jsonModellistDishes = JsonModellistDishes.Where(w => w.ismealmark != 1).ToList();
                        }
                    }
                    break;
            }
            this.jsonModellist = JsonModellist;
            this.jsonModellistCc = JsonModellistCc;
            // All four grids are built here on page 0. After this, only the page arrows reload a
            // grid.
            LoadGridReportCategoryControl(jsonModellist, 1);//起菜
            LoadGridReportCategoryControl(jsonModellistCc, 2);//催菜

            LoadGridReportDishesControl(jsonModellistDishes, 1);//起菜单品
            LoadGridReportDishesControl(jsonModellistDishes, 2);//催菜单品
            // Without the Reminder privilege the window moves to the release tab at once. The call
            // passes null event args, as every programmatic call to a handler in this class does.
            if (!APICommons.ValidatePrivilege("Reminder"))
            {
                txtbQc_MouseDown(txtbQc, null);
            }
        }
        /// <summary>
        /// 菜品分类
        /// </summary>
        private void LoadGridReportCategoryControl(List<OrderReportcategoryClassList> JsonModellist, int typeFlag)
        {
            if (typeFlag == 1)
            {
                gdWPReportQoi.Children.Clear();
            }
            else if (typeFlag == 2)
            {
                gdWPCcCaiLeiReportQoi.Children.Clear();
            }
            CuiQiControl queDingButton = null;
            RemarkClass remarkClass;
            int dishesCount = JsonModellist.Count;//菜品数
            if (dishesCount > 0)
            {
                // ceil(count / 15). For example, 32 categories give 32 / 15 + 1 = 3 pages, and the
                // last page holds items 30 and 31 followed by fillers.
                pageCountUserType = dishesCount % 15 == 0 ? dishesCount / 15 : dishesCount / 15 + 1;


                for (int R = 0; R < 4; R++)
                {
                    for (int L = 0; L < 4; L++)
                    {

                        // The slot index on a page is R*4+L, and the item index adds 15 per page.
                        // Row 3, column 3 is slot 15. If an item exists there, it is the next
                        // page's first item, so the loop stops without adding it. If not, a filler
                        // is added there as for any other empty slot.
                        if (R * 4 + L + pageIndexUserType * 15 < dishesCount)
                        {
                            if (R == 3 && L == 3)
                            {
                                break;
                            }
                            remarkClass = new RemarkClass();
                            // The tile carries the category's fatherid and fathername, while its
                            // Uid gets the rcid. The tap handler joins the two into an rcidList
                            // entry.
                            remarkClass.remarkid = JsonModellist[R * 4 + L + pageIndexUserType * 15].fatherid;
                            remarkClass.remarkname = JsonModellist[R * 4 + L + pageIndexUserType * 15].fathername;
                            queDingButton = new CuiQiControl(remarkClass);
                            queDingButton.remarkclass = remarkClass;
                            queDingButton.MouseLeftButtonDown += new MouseButtonEventHandler(ReportCategoryconType_MouseDown);
                            queDingButton.TouchDown += new EventHandler<TouchEventArgs>(ReportCategoryconType_MouseDown);
                            String reportCategoryTag = JsonModellist[R * 4 + L + pageIndexUserType * 15].rcid.ToString();//当前菜品编号
                            // A category counts as selected when any rcidList entry has this rcid
                            // before its comma. This lets picks from earlier pages or from
                            // select-all show again after paging.
                            bool result = false;
                            for (int i = 0; i < rcidList.Count; i++)
                            {
                                if (reportCategoryTag == rcidList[i].Split(',')[0])
                                {
                                    result = true;
                                    break;
                                }
                            }

                            if (result)
                            {
                                // A selected tile gets a 2-pixel #1fae92 border and Tag 1, so the
                                // next tap on it unselects it.
                                Border bd = queDingButton.FindName("bdCuiQi") as Border;
                                bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                bd.BorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
                                queDingButton.Tag = 1;
                            }
                            else
                            {
                                queDingButton.Tag = 0;
                            }
                            queDingButton.Uid = reportCategoryTag;
                            queDingButton.Margin = new Thickness(5, 0, 0, 5);
                            queDingButton.Width = 160;
                            queDingButton.Height = 60;
                            Grid.SetColumn(queDingButton, L);
                            Grid.SetRow(queDingButton, R);
                        }
                        else
                        {
                            // Fillers for slots past the end of the list get Tag -100 and no tap
                            // handlers. Taps on them do nothing, and the select-all loops, which
                            // only pass Tag 0 tiles, skip them.
                            remarkClass = new RemarkClass();
                            remarkClass.remarkid = 0;
                            remarkClass.remarkname = "";
                            queDingButton = new CuiQiControl(remarkClass);
                            queDingButton.remarkclass = remarkClass;
                            queDingButton.Tag = -100;
                            Border bd = queDingButton.FindName("bdCuiQi") as Border;
                            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                            bd.BorderThickness = new System.Windows.Thickness(0);
                            queDingButton.Margin = new Thickness(5, 0, 0, 5);
                            queDingButton.Width = 160;
                            queDingButton.Height = 60;
                            Grid.SetColumn(queDingButton, L);
                            Grid.SetRow(queDingButton, R);
                        }
                        if (typeFlag == 1)
                        {
                            gdWPReportQoi.Children.Add(queDingButton);
                        }
                        else if (typeFlag == 2)
                        {
                            gdWPCcCaiLeiReportQoi.Children.Add(queDingButton);
                        }

                    }
                }
                //菜品上一页，下一页功能
                if (pageCountUserType > 1)
                {
                    // The arrow sits outside the 4x4 tiles at row 4, column 4. Its Tag -1 makes
                    // the tap handler page instead of toggling. The Children check passes once
                    // tiles or fillers have been added above.
                    remarkClass = new RemarkClass();
                    remarkClass.remarkid = 0;
                    remarkClass.remarkname = "∨";
                    queDingButton = new CuiQiControl(remarkClass);
                    queDingButton.remarkclass = remarkClass;
                    queDingButton.MouseLeftButtonDown += new MouseButtonEventHandler(ReportCategoryconType_MouseDown);
                    queDingButton.TouchDown += new EventHandler<TouchEventArgs>(ReportCategoryconType_MouseDown);
                    queDingButton.Tag = -1;
                    (queDingButton.FindName("bdCuiQi") as Border).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    queDingButton.Margin = new Thickness(5, 0, 0, 5);
                    queDingButton.Width = 160;
                    queDingButton.Height = 60;
                    Grid.SetColumn(queDingButton, 4);
                    Grid.SetRow(queDingButton, 4);

                    if (typeFlag == 1)
                    {
                        if (gdWPReportQoi.Children.Count > 0)
                        {
                            gdWPReportQoi.Children.Add(queDingButton);
                        }
                    }
                    else if (typeFlag == 2)
                    {
                        if (gdWPCcCaiLeiReportQoi.Children.Count > 0)
                        {
                            gdWPCcCaiLeiReportQoi.Children.Add(queDingButton);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles taps on category tiles and on the category page arrow. The select-all handlers
        /// also call it with null args and only unselected tiles. A tile with Tag 0 becomes
        /// selected and adds "Uid,remarkid" to rcidList. Any other non-arrow tile becomes
        /// unselected, and the first equal string is removed.
        /// </summary>
        private void ReportCategoryconType_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                var receptionButton = sender as CuiQiControl;
                if (receptionButton != null)
                {
                    Border bd = receptionButton.FindName("bdCuiQi") as Border;
                    if (bd != null)
                    {
                        if (Convert.ToInt32(receptionButton.Tag) == -1)
                        {
                            // Wraps to page 0 after the last page. The bound is pageCountUserType,
                            // recomputed for the category grid that holds the tapped arrow.
                            typeCL = receptionButton.Parent == gdWPReportQoi ? 1 : 2;
                            // (count + 14) / 15 equals ceil(count / 15). For example, 16
                            // categories give 30 / 15 = 2 pages, so a tap on page 1 wraps to page
                            // 0.
                            pageCountUserType = typeCL == 1 ? (jsonModellist.Count + 14) / 15 : (jsonModellistCc.Count + 14) / 15;
                            if (pageIndexUserType + 1 < pageCountUserType)
                            {
                                pageIndexUserType++;
                            }
                            else
                            {
                                pageIndexUserType = 0;
                            }
                            if (typeCL == 1)
                            {
                                LoadGridReportCategoryControl(jsonModellist,typeCL);//起菜
                            }
                            else
                            {
                                LoadGridReportCategoryControl(jsonModellistCc, typeCL);//催菜
                            }

                        }
                        else
                        {
                            // Uid holds the category's rcid and remarkid holds its fatherid,
                            // giving entries such as "12,3".
                            var time = receptionButton.Uid;
                            if (int.Parse(receptionButton.Tag.ToString()) == 0)
                            {
                                bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                bd.BorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
                                receptionButton.Tag = 1;
                                rcidList.Add(time + ',' + receptionButton.remarkclass.remarkid);

                            }
                            else
                            {
                                // An unselected tile goes back to a 1-pixel #999999 border. Remove
                                // drops only the first equal entry.
                                bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                                bd.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                                receptionButton.Tag = 0;
                                if (rcidList.Count > 0) { rcidList.Remove(time + ',' + receptionButton.remarkclass.remarkid); }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Handles taps on dish tiles and on the dish page arrow, and the select-all calls for
        /// unselected tiles. The arrow advances the index of the side named by typeCQ, wrapping to
        /// 0 after the last page, copies it into pageIndexUser and reloads only that side's grid.
        /// Other tiles toggle: Tag 0 adds the billdetailedid held in Uid to billDetailedIDList, and
        /// Tag 1 removes it.
        /// </summary>
        private void ReportCategorycon_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            var receptionButton = sender as CuiQiControl;
            if (receptionButton != null)
            {
                Border bd = receptionButton.FindName("bdCuiQi") as Border;
                if (bd != null)
                {
                    if (Convert.ToInt32(receptionButton.Tag) == -1)
                    {
                        if (typeCQ == 1)
                        {
                            // For example, with qcPageCount 3 the index runs 0, 1, 2, 0. The
                            // counts come from the last load of each side, and they stay right
                            // because jsonModellistDishes does not change after the constructor.
                            if (qcPageIndex + 1 < qcPageCount)
                            {
                                qcPageIndex++;
                            }
                            else
                            {
                                qcPageIndex = 0;
                            }
                            pageIndexUser = qcPageIndex;
                        }
                        else
                        {
                            if (ccPageIndex + 1 < ccPageCount)
                            {
                                ccPageIndex++;
                            }
                            else
                            {
                                ccPageIndex = 0;
                            }
                            pageIndexUser = ccPageIndex;
                        }
                        LoadGridReportDishesControl(jsonModellistDishes, typeCQ);
                    }
                    else
                    {
                        var time = receptionButton.Uid;
                        if (int.Parse(receptionButton.Tag.ToString()) == 0)
                        {
                            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            bd.BorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
                            receptionButton.Tag = 1;
                            billDetailedIDList.Add(time);
                        }
                        else
                        {
                            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                            bd.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                            receptionButton.Tag = 0;
                            if (billDetailedIDList.Count > 0) { billDetailedIDList.Remove(time); }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 菜品菜单
        /// </summary>
        private void LoadGridReportDishesControl(List<getMenuByTableMenuListItem> JsonModellist, int typeFlag)
        {
            int dishCount = 0;
            List<getMenuByTableMenuListItem> qcjsons = new List<getMenuByTableMenuListItem>();
            if (typeFlag == 1)
            {
                gdWPQcDanPinReportQoi.Children.Clear();
                qcjsons = JsonModellist.Where(t => t.detailstatus == 1).ToList();
                dishCount = qcjsons.Count;
                qcPageCount = dishCount % 15 == 0 ? dishCount / 15 : dishCount / 15 + 1;
            }
            else if (typeFlag == 2)
            {

                gdWPCcDanPinReportQoi.Children.Clear();
                List<getMenuByTableMenuListItem> ccjsons = new List<getMenuByTableMenuListItem>();
                qcjsons = JsonModellist.Where(t => t.detailstatus != 1).ToList();
                for (int i = 0; i < qcjsons.Count; i++)
                {
                    if (BasicsStaticInformationClass.CheckSpellfood(qcjsons[i]) != 1)
                    {
                        ccjsons.Add(qcjsons[i]);
                    }
                }
                dishCount = ccjsons.Count;
                ccPageCount = dishCount % 15 == 0 ? dishCount / 15 : dishCount / 15 + 1;
                qcjsons = ccjsons;
            }
            CuiQiControl queDingButton = null;
            RemarkClass remarkClass;
            if (dishCount > 0)
            {
                // This repeats the count just computed for the side. It only decides whether the
                // arrow is added.
                pageCountUser = dishCount % 15 == 0 ? dishCount / 15 : dishCount / 15 + 1;
                for (int R = 0; R < 4; R++)
                {
                    for (int L = 0; L < 4; L++)
                    {

                        // Same slot rule as the category grid: slot 15 of a page would be the next
                        // page's first item, so the loop stops there.
                        if (R * 4 + L + pageIndexUser * 15 < dishCount)
                        {
                            if (R == 3 && L == 3)
                            {
                                break;
                            }
                            remarkClass = new RemarkClass();
                            remarkClass.billdetailedid = qcjsons[R * 4 + L + pageIndexUser * 15].billdetailedid;
                            // The tile text is the name, the count in brackets, a space, and then
                            // each practice name followed by a full-width semicolon. For example,
                            // count 2 with practices A and B reads "Name(2) A；B；".
                            string attrAll = "";
                            foreach (disheprice attrM in qcjsons[R * 4 + L + pageIndexUser * 15].orderPractices)
                            {
                                attrAll = attrAll + attrM.practicename + "；";
                            }
                            remarkClass.remarkname = qcjsons[R * 4 + L + pageIndexUser * 15].dishesname + "(" + qcjsons[R * 4 + L + pageIndexUser * 15].count + ") " + attrAll;

                            remarkClass.count = qcjsons[R * 4 + L + pageIndexUser * 15].count;
                            queDingButton = new CuiQiControl(remarkClass);
                            queDingButton.remarkclass = remarkClass;
                            queDingButton.MouseLeftButtonDown += new MouseButtonEventHandler(ReportCategorycon_MouseDown);
                            queDingButton.TouchDown += new EventHandler<TouchEventArgs>(ReportCategorycon_MouseDown);
                            // Uid carries the billdetailedid that the tap handler and the confirm
                            // step use. A dish already in billDetailedIDList is drawn selected,
                            // which keeps picks visible across paging and after select-all.
                            String reportCategoryTag = qcjsons[R * 4 + L + pageIndexUser * 15].billdetailedid.ToString();//当前菜品编号
                            bool result = false;
                            for (int i = 0; i < billDetailedIDList.Count; i++)
                            {
                                if (reportCategoryTag == billDetailedIDList[i])
                                {
                                    result = true;
                                    break;
                                }
                            }
                            if (result)
                            {
                                Border bd = queDingButton.FindName("bdCuiQi") as Border;
                                bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                                bd.BorderThickness = new System.Windows.Thickness(2, 2, 2, 2);
                                queDingButton.Tag = 1;
                            }
                            else
                            {
                                queDingButton.Tag = 0;
                            }
                            queDingButton.Uid = reportCategoryTag;
                            queDingButton.Margin = new Thickness(5, 0, 0, 5);
                            queDingButton.Width = 160;
                            queDingButton.Height = 60;
                            Grid.SetColumn(queDingButton, L);
                            Grid.SetRow(queDingButton, R);
                        }
                        else
                        {
                            remarkClass = new RemarkClass();
                            remarkClass.remarkid = 0;
                            remarkClass.remarkname = "";
                            queDingButton = new CuiQiControl(remarkClass);
                            queDingButton.remarkclass = remarkClass;
                            queDingButton.Tag = -100;
                            Border bd = queDingButton.FindName("bdCuiQi") as Border;
                            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                            bd.BorderThickness = new System.Windows.Thickness(0);
                            queDingButton.Margin = new Thickness(5, 0, 0, 5);
                            queDingButton.Width = 160;
                            queDingButton.Height = 60;
                            Grid.SetColumn(queDingButton, L);
                            Grid.SetRow(queDingButton, R);
                        }
                        if (typeFlag == 1)
                        {
                            gdWPQcDanPinReportQoi.Children.Add(queDingButton);
                        }
                        else if (typeFlag == 2)
                        {
                            gdWPCcDanPinReportQoi.Children.Add(queDingButton);
                        }

                    }
                }
                //菜品上一页，下一页功能
                if (pageCountUser > 1)
                {
                    remarkClass = new RemarkClass();
                    remarkClass.remarkid = 0;
                    remarkClass.remarkname = "∨";
                    queDingButton = new CuiQiControl(remarkClass);
                    queDingButton.remarkclass = remarkClass;
                    queDingButton.MouseLeftButtonDown += new MouseButtonEventHandler(ReportCategorycon_MouseDown);
                    queDingButton.TouchDown += new EventHandler<TouchEventArgs>(ReportCategorycon_MouseDown);
                    queDingButton.Tag = -1;
                    (queDingButton.FindName("bdCuiQi") as Border).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));
                    queDingButton.Margin = new Thickness(5, 0, 0, 5);
                    queDingButton.Width = 160;
                    queDingButton.Height = 60;
                    Grid.SetColumn(queDingButton, 4);
                    Grid.SetRow(queDingButton, 4);

                    if (typeFlag == 1)
                    {
                        if (gdWPQcDanPinReportQoi.Children.Count > 0)
                        {
                            gdWPQcDanPinReportQoi.Children.Add(queDingButton);
                        }
                    }
                    else if (typeFlag == 2)
                    {
                        if (gdWPCcDanPinReportQoi.Children.Count > 0)
                        {
                            gdWPCcDanPinReportQoi.Children.Add(queDingButton);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Select-all for the release tab, acting on whichever view's radio button is checked. In
        /// the dish view it first selects the unselected tiles of the page shown. It then adds
        /// every release dish (detailstatus 1) not yet in billDetailedIDList, so dishes on other
        /// pages are selected too and show as selected when paged to.
        /// </summary>
        private void Allup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (QcDanPin.IsChecked.Value)
            {
                // Only non-arrow tiles reach the tap handler here, so the page index does not
                // move. It is still saved and put back afterwards.
                int savedPageIndex = qcPageIndex;
                for (int i = 1; i <= gdWPQcDanPinReportQoi.Children.Count; i++)
                {
                    var receptionButton = gdWPQcDanPinReportQoi.Children[i - 1] as CuiQiControl;
                    // Only Tag 0 tiles are passed, so already selected tiles stay selected, and
                    // the filler (-100) and the arrow (-1) are skipped.
                    if (int.Parse(receptionButton.Tag.ToString()) == 0)
                    {
                        ReportCategorycon_MouseDown(receptionButton, null);
                    }
                }
                List<getMenuByTableMenuListItem> releaseDishes = jsonModellistDishes.Where(t => t.detailstatus == 1).ToList();
                foreach (var item in releaseDishes)
                {
                    // Counting equal ids keeps an id already picked by a tile tap from being added
                    // twice.
                    var matchCount = billDetailedIDList.Where(s => s == item.billdetailedid).Count();
                    if (matchCount == 0)
                    {
                        billDetailedIDList.Add(item.billdetailedid);
                    }
                }
                qcPageIndex = savedPageIndex;
            }
            else if (QcCaiLei.IsChecked.Value)
            {
                for (int i = 1; i <= gdWPReportQoi.Children.Count; i++)
                {
                    var receptionButton = gdWPReportQoi.Children[i - 1] as CuiQiControl;
                    if (int.Parse(receptionButton.Tag.ToString()) == 0)
                    {
                        ReportCategoryconType_MouseDown(receptionButton, null);
                    }
                }
                // In the category view, every distinct (rcid, rcfid) pair among release dishes is
                // added as "rcid,rcfid" unless an equal string is already in rcidList. This is the
                // same "rcid,second" shape the tiles produce.
                List<getMenuByTableMenuListItem> json = jsonModellistDishes.Where(t => t.detailstatus == 1).ToList();
                var releaseCategories = from t in json
                           group t by new
                           {
                               t.rcid,
                               t.rcfid
                           } into g
                           select g.Key;
                foreach (var item in releaseCategories)
                {
                    var matchCount = rcidList.Where(s => s == item.rcid + "," + item.rcfid).Count();
                    if (matchCount == 0)
                    {
                        rcidList.Add(item.rcid + "," + item.rcfid);
                    }
                }
            }
        }

        /// <summary>
        /// Switches to the hurry tab only with the Reminder privilege; otherwise it shows a toast
        /// and the release tab stays visible. typeCQ is set to 2 only when the tab switches.
        /// </summary>
        private void txtbCc_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (APICommons.ValidatePrivilege("Reminder"))
            {
                typeCQ = 2;
                // Uid records the shown tab for the Tab key handler: "qicai" is set here and
                // "cuicai" in txtbQc_MouseDown.
                FormTitleNo.Uid = "qicai";
                txtBorderBackground(sender);
                txtbCcMouseDown();
            }
            else
            {
                Toast.makeText((FrameworkElement)GrdMsgShow, (Application.Current.TryFindResource("str_Youdonthaveauthoritytourgedish")).ToString()).show();
            }


        }
        private void txtbCcMouseDown()
        {
            grdQc.Visibility = System.Windows.Visibility.Collapsed;
            grdCc.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Styles the tapped tab header as active: white fill and no bottom border. Every other
        /// visible Border in the same parent StackPanel gets the #f2f2f2 fill and a full border. A
        /// sender that is not a Border changes nothing.
        /// </summary>
        private void txtBorderBackground(object sender)
        {
            BrushConverter brushConverter = new BrushConverter();
            Border bd = sender as Border;
            if (bd != null)
            {
                bd.Background = (Brush)brushConverter.ConvertFromString("White");
                bd.BorderThickness = new Thickness(1, 1, 1, 0);
                var stp = bd.Parent as StackPanel;
                for (int i = 0; i < stp.Children.Count; i++)
                {
                    var border = (stp.Children[i] as Border);
                    if (border != null && border.Visibility == Visibility.Visible && border != bd)
                    {
                        border.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                        border.BorderThickness = new Thickness(1, 1, 1, 1);
                    }
                }
                
            }
        }
        /// <summary>
        /// Shows the release tab without a privilege check and sets typeCQ to 1, so a dish page
        /// arrow tap reloads release dishes. The constructor calls it with txtbQc as sender so that
        /// the header styling applies.
        /// </summary>
        private void txtbQc_MouseDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            txtbQcMouseDown();
            txtBorderBackground(sender);
            FormTitleNo.Uid = "cuicai";
            typeCQ = 1;

        }
        private void txtbQcMouseDown()
        {
            grdQc.Visibility = System.Windows.Visibility.Visible;
            grdCc.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Select-all for the hurry tab, mirroring Allup_Click. The dish view adds dishes with
        /// detailstatus other than 1. The category view groups dishes with detailstatus other than
        /// 1 into "rcid,rcfid" entries, adding each one only if no equal string is present.
        /// </summary>
        private void CcAllup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (CcDanPin.IsChecked.Value)
            {
                // Saved and put back as in Allup_Click; non-arrow tiles leave it unchanged anyway.
                int savedPageIndex = ccPageIndex;
                for (int i = 1; i <= gdWPCcDanPinReportQoi.Children.Count; i++)
                {
                    var receptionButton = gdWPCcDanPinReportQoi.Children[i - 1] as CuiQiControl;
                    if (int.Parse(receptionButton.Tag.ToString()) == 0)
                    {
                        ReportCategorycon_MouseDown(receptionButton, null);
                    }
                }
                List<getMenuByTableMenuListItem> json = new List<getMenuByTableMenuListItem>();
                // These are the same two filters the hurry dish grid uses, so select-all picks
                // exactly the dishes that grid can show on any page.
                List<getMenuByTableMenuListItem> qcjsons = jsonModellistDishes.Where(t => t.detailstatus != 1).ToList();
                for (int i = 0; i < qcjsons.Count; i++)
                {
                    if (BasicsStaticInformationClass.CheckSpellfood(qcjsons[i]) != 1)
                    {
                        json.Add(qcjsons[i]);
                    }
                }
                foreach (var item in json)
                {
                    var matchCount = billDetailedIDList.Where(s => s == item.billdetailedid).Count();
                    if (matchCount == 0)
                    {
                        billDetailedIDList.Add(item.billdetailedid);
                    }
                }
                ccPageIndex = savedPageIndex;
            }
            else if (CcCaiLei.IsChecked.Value)
            {
                for (int i = 1; i <= gdWPCcCaiLeiReportQoi.Children.Count; i++)
                {
                    var receptionButton = gdWPCcCaiLeiReportQoi.Children[i - 1] as CuiQiControl;
                    if (int.Parse(receptionButton.Tag.ToString()) == 0)
                    {
                        ReportCategoryconType_MouseDown(receptionButton, null);
                    }
                }
                // Unlike the dish view, no CheckSpellfood filter is applied before grouping.
                List<getMenuByTableMenuListItem> json = jsonModellistDishes.Where(t => t.detailstatus != 1).ToList();
                var releaseCategories = from t in json
                           group t by new
                           {
                               t.rcid,
                               t.rcfid
                           } into g
                           select g.Key;
                foreach (var item in releaseCategories)
                {
                    var matchCount = rcidList.Where(s => s == item.rcid + "," + item.rcfid).Count();
                    if (matchCount == 0)
                    {
                        rcidList.Add(item.rcid + "," + item.rcfid);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the hurry tab to its dish view. Hidden, unlike Collapsed, keeps the other
        /// grid's layout space. typeCQ 2 makes dish page arrows reload hurry dishes.
        /// </summary>
        private void CcDanPin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as RadioButton).IsChecked = true;
            gdWPCcDanPinReportQoi.Visibility = System.Windows.Visibility.Visible;
            gdWPCcCaiLeiReportQoi.Visibility = System.Windows.Visibility.Hidden;
            typeCQ = 2;
        }

        /// <summary>
        /// Switches the hurry tab to its category view. typeCL 2 names the hurry category grid.
        /// </summary>
        private void CcCaiLei_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as RadioButton).IsChecked = true;
            gdWPCcDanPinReportQoi.Visibility = System.Windows.Visibility.Hidden;
            gdWPCcCaiLeiReportQoi.Visibility = System.Windows.Visibility.Visible;
            typeCL = 2;
        }

        /// <summary>
        /// Closes with DialogResult false. The static lists filled by queding_Click are not
        /// touched.
        /// </summary>
        private void quxiao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Confirms the picks of the visible tab. The static lists are reset first, so a hurry
        /// confirm or an early return leaves them empty rather than holding earlier picks. With
        /// nothing valid picked, a toast is shown and the window stays open. Otherwise it closes
        /// with DialogResult true.
        /// </summary>
        private void queding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            BatchRemarkFromcls.ReportCategoryFidList = new List<ReportCategoryFidcls>();
            DishesTypeQiCai.list = new List<string>();
            // The branch follows grdCc and grdQc visibility, not typeCQ, so the confirm acts on
            // the panel shown.
            if (grdCc.Visibility == System.Windows.Visibility.Visible)//催菜
            {
                ReminderDishesRequestsClass reminderDishesRequests = new ReminderDishesRequestsClass();
                List<String> ccDishesList = new List<string>();
                // Single-dish hurry uses request type 4 and sends billdetailedids. If every picked
                // dish is on the release side, the filtered list is empty and the window stays
                // open.
                if (CcDanPin.IsChecked.Value)//单品
                {
                    for (int i = 0; i < billDetailedIDList.Count; i++)
                    {
                        // The shared list also holds dishes picked on the release tab; only hurry-side
                        // dishes (detailstatus not 1) are sent.
                        if (jsonModellistDishes.Any(t => t.billdetailedid == billDetailedIDList[i] && t.detailstatus != 1))
                            ccDishesList.Add(billDetailedIDList[i]);
                    }
                    reminderDishesRequests.type = 4;
                    if (ccDishesList.Count == 0)
                    {
                        Toast.makeText((FrameworkElement)GrdMsgShow, (Application.Current.TryFindResource("str_Pleasechooseadish")).ToString()).show();
                        return;
                    }
                }
                else if (CcCaiLei.IsChecked.Value)//菜类
                {
                    // Category hurry uses type 1 and sends second-level category ids. For each
                    // picked entry, the part after the comma is matched against fatherid in
                    // reportcategoryErJiLists. A matching category's rcid is added once if any
                    // dish ordered on the first table in setRequestsClass.tableInfoList has that
                    // rcid. For example, "12,3" with subcategories 12 and 15 under fatherid 3, and
                    // dishes ordered only in 12, sends ["12"].
                    for (int i = 0; i < rcidList.Count; i++)
                    {
                        for (int b = 0; b < BasicsStaticInformationClass.reportcategoryErJiLists.Count; b++)
                        {
                            if (int.Parse(rcidList[i].Split(',')[1]) == BasicsStaticInformationClass.reportcategoryErJiLists[b].fatherid)
                            {
                                for (int j = 0; j < setRequestsClass.tableInfoList[0].orderDishesList.Count; j++)
                                {
                                    if (setRequestsClass.tableInfoList[0].orderDishesList[j].rcid == BasicsStaticInformationClass.reportcategoryErJiLists[b].rcid)
                                    {
                                        if (ccDishesList.Count == 0)
                                        {
                                            ccDishesList.Add(BasicsStaticInformationClass.reportcategoryErJiLists[b].rcid.ToString());
                                        }
                                        else
                                        {
                                            // Linear duplicate check, so each rcid is sent at most
                                            // once even when several entries or ordered dishes
                                            // lead to it.
                                            int alreadyAdded = 0;
                                            for (int a = 0; a < ccDishesList.Count; a++)
                                            {
                                                if (BasicsStaticInformationClass.reportcategoryErJiLists[b].rcid.ToString() == ccDishesList[a].ToString())
                                                {
                                                    alreadyAdded = 1;
                                                    break;
                                                }
                                            }
                                            if (alreadyAdded == 0)
                                            {
                                                ccDishesList.Add(BasicsStaticInformationClass.reportcategoryErJiLists[b].rcid.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    reminderDishesRequests.type = 1;
                    if (ccDishesList.Count == 0)
                    {
                        Toast.makeText((FrameworkElement)GrdMsgShow, (Application.Current.TryFindResource("str_Pleasechooseadish")).ToString()).show();
                        return;
                    }
                }
                // The table number comes back from FormTitleNo.Tag set in the constructor, and the
                // employee number comes from Public.LoginNo.
                reminderDishesRequests.list = ccDishesList;
                reminderDishesRequests.tableNo = FormTitleNo.Tag.ToString();
                reminderDishesRequests.epNo = Public.LoginNo;
                dishesOperateService.GetHurryDishes(reminderDishesRequests, true);
            }
            else if (grdQc.Visibility == System.Windows.Visibility.Visible)//起菜
            {
                // The release branch sends nothing itself. It sets DishesTypeQiCai.TypeFlag (3 for
                // dishes, 1 for categories) and leaves the picks in static lists before the window
                // closes.
                if (QcDanPin.IsChecked.Value)//单品
                {
                    DishesTypeQiCai.TypeFlag = 3;
                    for (int i = 0; i < billDetailedIDList.Count; i++)
                    {
                        // Only release-side dishes (detailstatus 1), not those picked on the hurry tab.
                        if (jsonModellistDishes.Any(t => t.billdetailedid == billDetailedIDList[i] && t.detailstatus == 1))
                            DishesTypeQiCai.list.Add(billDetailedIDList[i]);
                    }
                    if (DishesTypeQiCai.list.Count == 0)
                    {
                        Toast.makeText((FrameworkElement)GrdMsgShow, (Application.Current.TryFindResource("str_Pleasechooseadish")).ToString()).show();
                        return;
                    }
                }
                else if (QcCaiLei.IsChecked.Value)//菜类
                {
                    DishesTypeQiCai.TypeFlag = 1;
                    for (int i = 0; i < rcidList.Count; i++)
                    {
                        ReportCategoryFidcls item = new ReportCategoryFidcls();
                        // Only the part after the comma of each rcidList entry is used, parsed as
                        // an int into reportcategoryfid.
                        item.reportcategoryfid = int.Parse(rcidList[i].Split(',')[1]);
                        BatchRemarkFromcls.ReportCategoryFidList.Add(item);
                    }
                    if (BatchRemarkFromcls.ReportCategoryFidList.Count == 0)
                    {
                        Toast.makeText((FrameworkElement)GrdMsgShow, (Application.Current.TryFindResource("str_Pleasechooseadish")).ToString()).show();
                        return;
                    }
                }
            }
            // Reached after a hurry request was sent or a release selection was filled, and also
            // when neither panel is visible.
            this.DialogResult = true;
            this.Close();


        }

        /// <summary>
        /// Tab calls the handler of the tab that FormTitleNo.Uid names. After txtbQc_MouseDown the
        /// Uid is "cuicai", which calls txtbQc_MouseDown again, and after txtbCc_MouseDown it is
        /// "qicai", which calls txtbCc_MouseDown. Before either has run, the Uid matches neither
        /// and Tab does nothing here.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (FormTitleNo.Uid.ToString() == "cuicai")
                {
                    txtbQc_MouseDown(txtbQc, null);
                }
                else if (FormTitleNo.Uid.ToString() == "qicai")
                {
                    txtbCc_MouseDown(txtbCc, null);
                }
            }
        }

        /// <summary>
        /// Switches the release tab to its dish view and sets typeCQ to 1 so dish page arrows
        /// reload release dishes.
        /// </summary>
        private void QcDanPin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as RadioButton).IsChecked = true;
            gdWPQcDanPinReportQoi.Visibility = System.Windows.Visibility.Visible;
            gdWPReportQoi.Visibility = System.Windows.Visibility.Hidden;
            typeCQ = 1;
        }

        /// <summary>
        /// Switches the release tab to its category view. typeCL 1 names the release category grid.
        /// </summary>
        private void QcCaiLei_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            (sender as RadioButton).IsChecked = true;
            gdWPQcDanPinReportQoi.Visibility = System.Windows.Visibility.Hidden;
            gdWPReportQoi.Visibility = System.Windows.Visibility.Visible;
            typeCL = 1;
        }

        /// <summary>
        /// Clears all four grids when the window unloads. Any exception is caught and ignored, so
        /// unloading carries on.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdWPQcDanPinReportQoi.Children.Clear();
                gdWPReportQoi.Children.Clear();
                gdWPCcCaiLeiReportQoi.Children.Clear();
                gdWPCcDanPinReportQoi.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
