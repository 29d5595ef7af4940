/*
 * Modal dialog that lists the bills on one table, three per page, and lets the operator choose
 * which one to move. The constructor loads the table's dishes and keeps only entries with a bill
 * number. Each entry becomes a RangeTableControls whose SelectChange fills descClass from the dish
 * and from the cached table list. OK reports the chosen table number through SelectChange, opens
 * SwitchTableTarget and then closes the window passed in. Cancel reports a null number with false.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.Models.Requests;
using Newtonsoft.Json;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Dishes;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// SwitchTableDtList.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchTableDtList : Window
    {

        /// <summary>
        /// Receives the chosen table number and whether a choice was confirmed; Cancel sends (null,
        /// false).
        /// </summary>
        public delegate void Selected(string tableno, bool is_selected);

        public event Selected SelectChange;

        private string tableno;
        /// <summary>
        /// Stays null until a bill control raises SelectChange; while null, the OK button does
        /// nothing.
        /// </summary>
        private DeskClass descClass;
        private RangeTableControls RangeTableCtr;
        private int page_count;
        private int page_CurrentIndex;
        private List<Dishess> tableBills = new List<Dishess>();
        private Tables tables = new Tables();
        /// <summary>
        /// Window passed by the caller; btn_ok_Click closes it after the target dialog returns.
        /// </summary>
        private Window _win = new Window();

        public SwitchTableDtList(string tableNo, Window win)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.tableno = tableNo;
            _win = win;
            // Dishes are fetched synchronously while the dialog is being built, and page 0 is
            // shown at once.
            tableBills = new DishesQueryViewService().GetDishes(tableno);//加载餐台菜品
            LoadDishes(tableBills, 0);
            this.PreviewKeyDown += RangedTableOpreat_PreviewKeyDown;
        }
        private void RangedTableOpreat_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Right moves the checked state to the next bill control, or turns to the next page
            // when the last one on the page is checked.
            if (e.Key == Key.Right)
            {//右
                for (int i = 0; i < grd_controls.Children.Count; i++)
                {
                    RangeTableControls rg = (RangeTableControls)grd_controls.Children[i] as RangeTableControls;
                    if (rg.radSelect.IsChecked.Value)
                    {

                        if (i + 1 < grd_controls.Children.Count)
                        {
                            RangeTableControls rnsx = (RangeTableControls)grd_controls.Children[i + 1] as RangeTableControls;
                            rnsx.radSelect.IsChecked = true;
                            return;
                        }
                        else
                        {
                            Img_right_MouseDown(null, null);
                        }
                    }
                }

                return;
            }
            else if (e.Key == Key.Left)
            {
                // Left walks the controls backwards, checking the previous one, or turns back a
                // page from the first control.
                for (int i = grd_controls.Children.Count - 1; i >= 0; i--)
                {
                    RangeTableControls rg = (RangeTableControls)grd_controls.Children[i] as RangeTableControls;
                    if (rg.radSelect.IsChecked.Value)
                    {

                        if (i - 1 >= 0)
                        {
                            RangeTableControls rnsx = (RangeTableControls)grd_controls.Children[i - 1] as RangeTableControls;
                            rnsx.radSelect.IsChecked = true;
                            return;
                        }
                        else
                        {
                            img_left_MouseDown(null, null);
                        }
                    }
                }

                return;
            }

        }
        private void Img_right_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Does not wrap: on the last page the same page is rebuilt.
            if (page_CurrentIndex + 1 < page_count)
            {
                page_CurrentIndex++;
            }

            LoadDishes(tableBills, page_CurrentIndex);

        }
        private void img_left_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Clamped decrement: from page 2 it goes to 1, and from page 1 or 0 it goes to 0.
            if (page_CurrentIndex - 1 > 0)
            {
                page_CurrentIndex--;
            }
            else
            {
                page_CurrentIndex = 0;
            }
            LoadDishes(tableBills, page_CurrentIndex);
        }

        #region 加载菜品
        /// <summary>
        /// 加载菜品
        /// </summary>
        /// <param name="bills">菜品数据</param>
        /// <param name="page_index">页面索引</param>
        public void LoadDishes(List<Dishess> bills, int page_index)
        {
            try
            {
                grd_controls.Children.Clear();
                List<Dishess> dishes = new List<Dishess>();
                // Only entries with a nonempty billno are listed; a null or empty list shows no
                // controls and leaves the arrows as they were.
                if (bills != null && bills.Count > 0)
                {
                    foreach (var item in bills)
                    {
                        if (item.billno != null && item.billno != "")
                        {
                            dishes.Add(item);
                        }
                    }
                }
                int dishesCount = dishes.Count;
                if (dishes != null && dishesCount > 0)
                {
                    if (dishesCount <= 3)
                    {
                        img_left.Visibility = Visibility.Hidden;
                        img_right.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        img_left.Visibility = Visibility.Visible;
                        img_right.Visibility = Visibility.Visible;
                    }
                    // Ceiling division by three: 7 bills give 7 / 3 = 2 plus one for the
                    // remainder, so 3 pages, and page 2 shows only entry 6. Arrows are hidden when
                    // everything fits on one page.
                    page_count = dishesCount % 3 == 0 ? dishesCount / 3 : dishesCount / 3 + 1;
                    int colIndex = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        if (page_index * 3 + i < dishesCount)
                        {
                            if (!string.IsNullOrEmpty(dishes[page_index * 3 + i].billno))
                            {
                                RangeTableCtr = new RangeTableControls(dishes[page_index * 3 + i]);
                                RangeTableCtr.SelectChange += RangeTableCtr_SelectChange;//选中事件
                                grd_controls.Children.Add(RangeTableCtr);
                                Grid.SetColumn(RangeTableCtr, colIndex);
                                if (i == 0)
                                {
                                    // The first bill on each page starts checked.
                                    RangeTableCtr.radSelect.IsChecked = true;//默认第一个餐台选中
                                }
                                colIndex++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Tableloadingfailed").ToString() + ex.Message + ex.StackTrace);//加载餐台失败
            }
        }

        /// <summary>
        /// Builds the DeskClass: table id, number, name and guest count come from the dish, and
        /// charges, status and area come from the matching cached table.
        /// </summary>
        private void RangeTableCtr_SelectChange(Dishess dishe)
        {
            var table = FindTable(dishe.tableno);
            descClass = new DeskClass();
            descClass.tableid = dishe.tableid;
            descClass.strTableNo = dishe.tableno;
            descClass.strTableName = dishe.tablename;
            descClass.teaname = table.teaname;
            descClass.dTea = table.tea;
            descClass.servicename = table.servicename;
            descClass.dQuotaService = table.quotaservice;
            descClass.dMinimum = table.minimum;
            descClass.value1 = table.value1;
            descClass.value2 = table.value2;
            descClass.value3 = table.value3;
            descClass.blid = table.blid;
            descClass.contain = table.contain;
            descClass.iPerNo = dishe.member;//就餐人数
            descClass.TStatus = table.tablestatus;//餐台状态
        }
        #endregion
        public Tables FindTable(string tableno)
        {
            try
            {
                tables = new Tables();
                // Drops everything from the first '-', so "A12-1" becomes "A12" before it is
                // matched against the first list in BasicsStaticInformationClass.tableList.
                int pos = tableno.IndexOf('-');
                if (pos >= 0)
                {
                    tableno = tableno.Remove(pos);
                }
                foreach (var item in BasicsStaticInformationClass.tableList[0].list)
                {
                    if (item.tableno == tableno)
                    {
                        tables = item;
                        break;
                    }
                }

                // With no match an empty Tables object is returned; only an exception gives null.
                return tables;
            }
            catch (Exception ex)
            {
                WriteLog(Application.Current.TryFindResource("str_Tablesearchfailed").ToString() + ex.Message + ex.StackTrace);//餐台查询失败
                return null;
            }
        }

        private void WriteLog(string content)
        {
            Api.WriteLog(Application.Current.TryFindResource("str_Selecttheoperatingtableinterface").ToString(), content);//选择操作台接口记录
        }
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Tells the caller that no bill was chosen before closing.
            SelectChange(null, false);
            this.Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Does nothing until a bill has been selected, so the dialog stays open.
            if (descClass != null)
            {
                SelectChange(descClass.strTableNo, true);
            }
            else
            {
                return;
            }
            SwitchTableTarget switchTableTarget = new SwitchTableTarget(descClass.strTableNo, this);
            switchTableTarget.Owner = this.Owner;
            switchTableTarget.ShowInTaskbar = false;
            switchTableTarget.ShowDialog();

            // Runs after the modal target dialog closes and shuts the window passed to the
            // constructor.
            _win.Close();
        }

    }

}
