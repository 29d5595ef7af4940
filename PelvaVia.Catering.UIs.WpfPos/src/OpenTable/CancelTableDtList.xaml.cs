/*
 * Lists the bills open on one table so the operator can choose which one to cancel. The
 * constructor loads the table's bills through DishesQueryViewService and shows them as pages of up
 * to three RangeTableControls. Selecting a control builds a DeskClass from the bill and the
 * matching base table data. OK raises SelectChange with that bill's table number and true, Cancel
 * raises it with null and false, and the arrow keys move the selection and turn pages.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.UIs.WpfPos;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Dishes;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// CancelTableDtList.xaml 的交互逻辑
    /// </summary>
    public partial class CancelTableDtList : Window
    {
        /// <summary>
        /// Subscribers receive the chosen bill's table number and whether a choice was made;
        /// CancelTable subscribes before calling ShowDialog.
        /// </summary>
        public delegate void Selected(string tableno, Boolean is_selected);
        public event Selected SelectChange;
        string tableno;
        Tables tables = new Tables();
        /// <summary>
        /// This stays null until a bill control reports a selection, and OK raises SelectChange
        /// only once it is set.
        /// </summary>
        DeskClass descClass;
        private List<Dishess> tableBills = new List<Dishess>();
        private static List<TableStatusReturnClass> tableList = new List<TableStatusReturnClass>();
        public CancelTableDtList(string tableNo)
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.tableno = tableNo;
            DishesQueryViewService dishesQueryView = new DishesQueryViewService();
            // tableBills keeps the full list, and each page load filters it again.
            tableBills = dishesQueryView.GetDishes(tableno);
            LoadDishes(tableBills, 0);

            // The handler is on the window's PreviewKeyDown, so the arrow keys work whichever
            // child has focus.
            this.PreviewKeyDown += RangedTableOpreat_PreviewKeyDown;
        }

        /// <summary>
        /// 键盘快捷键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RangedTableOpreat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Right)
            {
                for (int i = 0; i < this.grd_controls.Children.Count; i++)
                {
                    // This finds the checked control. Right moves the check to the next control,
                    // or turns the page when the checked control is the last one shown.
                    if ((this.grd_controls.Children[i] as RangeTableControls).radSelect.IsChecked.Value)
                    {
                        if (i + 1 < this.grd_controls.Children.Count)
                        {
                            (this.grd_controls.Children[i + 1] as RangeTableControls).radSelect.IsChecked = true;
                            return;
                        }
                        else
                        {
                            Img_right_MouseDown(null, null);
                        }
                    }
                }
            }
            else if (e.Key == System.Windows.Input.Key.Left)
            {
                for (int i = this.grd_controls.Children.Count - 1; i >= 0; i--)
                {
                    // Left searches from the end, moves the check to the previous control, or
                    // turns back a page at the first control.
                    if ((this.grd_controls.Children[i] as RangeTableControls).radSelect.IsChecked.Value)
                    {
                        if (i - 1 >= 0)
                        {
                            (this.grd_controls.Children[i - 1] as RangeTableControls).radSelect.IsChecked = true;
                            return;
                        }
                        else
                        {
                            this.img_left_MouseDown(null, null);
                        }
                    }
                }
            }
        }
        #region 页码
        /// <summary>
        /// page_count is set by LoadDishes, and page_CurrentIndex is zero-based.
        /// </summary>
        int page_count, page_CurrentIndex;
        private void Img_right_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Right paging stops at the last page without wrapping, but the page is still redrawn.
            if (page_CurrentIndex + 1 < page_count)
            {
                page_CurrentIndex = page_CurrentIndex + 1;
            }
            LoadDishes(tableBills, page_CurrentIndex);
        }

        private void img_left_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The index never goes below 0; from page 1, the else branch also gives 0.
            if (page_CurrentIndex - 1 > 0)
            {
                page_CurrentIndex = page_CurrentIndex - 1;
            }
            else
            {
                page_CurrentIndex = 0;
            }
            LoadDishes(tableBills, page_CurrentIndex);
        }
        #endregion

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The event is invoked directly, so a subscriber must be attached before the dialog is
            // shown.
            SelectChange(null, false);
            this.Close();
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (descClass != null)
            {
                // Without a selected bill, the dialog closes without raising SelectChange, and the
                // caller treats that as a cancel.
                SelectChange(descClass.strTableNo, true);
            }
            this.Close();
        }
        RangeTableControls RangeTableCtr;

        /// <summary>
        /// Shows up to 3 bills from bills starting at page_index * 3. Bills with an empty or null
        /// billno are dropped before paging, so page_count is based only on real bills. For
        /// example, 7 bills give 3 pages.
        /// </summary>
        public void LoadDishes(List<Dishess> bills, int page_index)
        {
            try
            {
                this.grd_controls.Children.Clear();

                List<Dishess> listInfo = new List<Dishess>();
                if (bills != null && bills.Count > 0)
                {
                    foreach (Dishess item in bills)
                    {
                        if (item.billno != null && item.billno != "")
                        {
                            listInfo.Add(item);
                        };
                    }
                }
                int count = listInfo.Count;
                if (listInfo != null && count > 0)
                {
                    if (count <= 3)
                    {
                        this.img_left.Visibility = Visibility.Collapsed;
                        this.img_right.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.img_left.Visibility = Visibility.Visible;
                        this.img_right.Visibility = Visibility.Visible;
                    }
                    // This is ceiling division by three bills per page; for example, 7 bills give
                    // 7 % 3 = 1, so 7 / 3 + 1 = 3 pages.
                    page_count = count % 3 == 0 ? count / 3 : count / 3 + 1;

                    int index = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        // This is the bill's position in the list; for example, page 1 and i = 2
                        // give 5.
                        if (page_index * 3 + i < count && !string.IsNullOrEmpty(listInfo[page_index * 3 + i].billno))
                        {
                            RangeTableCtr = new RangeTableControls(listInfo[page_index * 3 + i]);
                            RangeTableCtr.SelectChange += new RangeTableControls.Selected(RangeTableCtr_SelectChange);
                            this.grd_controls.Children.Add(RangeTableCtr);
                            // index counts the controls actually added, so they fill columns 0, 1
                            // and 2 without gaps.
                            Grid.SetColumn(RangeTableCtr, index);
                            if (i == 0)
                            {
                                // The page's first bill starts out checked, which is what the
                                // arrow-key handler searches for.
                                RangeTableCtr.radSelect.IsChecked = true;
                            }
                            index++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(System.Windows.Application.Current.TryFindResource("str_Tableloadingfailed").ToString() + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 台位选择改变事件
        /// </summary>
        /// <param name="dishe">台位账单</param>
        private void RangeTableCtr_SelectChange(Dishess dishe)
        {
            // Tariff, service and minimum fields come from the base table, while the id, number,
            // name and guest count come from the bill.
            Tables tableCls = FindTable(dishe.tableno);
            descClass = new DeskClass();
            descClass.tableid = dishe.tableid;
            descClass.strTableNo = dishe.tableno;
            descClass.strTableName = dishe.tablename;

            descClass.teaname = tableCls.teaname;
            descClass.dTea = tableCls.tea;
            descClass.servicename = tableCls.servicename;
            descClass.dQuotaService = tableCls.quotaservice;
            descClass.dMinimum = tableCls.minimum;
            descClass.value1 = tableCls.value1;
            descClass.value2 = tableCls.value2;
            descClass.value3 = tableCls.value3;
            descClass.blid = tableCls.blid;
            descClass.contain = tableCls.contain;

            descClass.iPerNo = dishe.member;
            descClass.TStatus = tableCls.tablestatus;
        }
        /// <summary>
        /// 获取当前台位
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        public Tables FindTable(string tableno)
        {
            try
            {
                tables = new Tables();
                // A bill-level number is cut at its first '-' to find the base table; for example,
                // "A1-2" looks up "A1".
                int index = tableno.IndexOf('-');
                if (index >= 0)
                {
                    tableno = tableno.Remove(index);
                }
                // Only the first entry of the static table list is searched; when nothing matches,
                // an empty Tables is returned, and null is returned on an exception.
                var allTables = BasicsStaticInformationClass.tableList[0].list;
                foreach (var item in allTables)
                {
                    if (item.tableno == tableno)
                    {
                        tables = item;
                        break;
                    }
                }
                return tables;
            }
            catch (Exception ex)
            {
                WriteLog(System.Windows.Application.Current.TryFindResource("str_Tablesearchfailed").ToString() + ex.Message + ex.StackTrace);
                return null;
            }
        }
        private void WriteLog(string content)
        {
            // Every entry is logged under the category text from the resource
            // "str_Selecttheoperatingtableinterface".
            SettleAccounts.Api.WriteLog(System.Windows.Application.Current.TryFindResource("str_Selecttheoperatingtableinterface").ToString(), content);
        }
    }
}
