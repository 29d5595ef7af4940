/*
 * Shows a dialog, as wide as the primary screen, where the operator enters a table number with the
 * keyboard or an on-screen calculator and confirms it. On confirm, the number is looked up in the
 * first table list of BasicsStaticInformationClass. A free table is opened through OpenTableWindow
 * after a privilege check, while an occupied, unlocked table is accepted as it is. When a table is
 * accepted, its number, name, tableid and blid are written to the static fields of
 * getNewOpenTableClass, and the dialog closes with DialogResult true so the caller can read them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos.OpenTable;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.dishes
{
    /// <summary>
    /// NewOpenTable.xaml 的交互逻辑
    /// </summary>
    public partial class NewOpenTable : Window
    {

        /// <summary>
        /// Text box that calculator keys edit; it is null until the box gets focus or a calculator
        /// key is pressed, and from then on it is txtTableno.
        /// </summary>
        TextBox tbname;
        /// <summary>
        /// Desk built by newOpenTable from the chosen table and handed to OpenTableWindow; it is
        /// released when the window closes.
        /// </summary>
        DeskClass newOpendesk;

        public NewOpenTable()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Focusing here raises txtTableno_GotFocus, which sets tbname and clears the box
            // before the first input.
            txtTableno.Focus();

        }

        /// <summary>
        /// 计算器输入数字和操作
        /// </summary>
        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // Covers a calculator click arriving before the text box has ever had focus.
            if (tbname == null)
                tbname = txtTableno;
            int curIndex;
            string num = e.Num;

            // A key with no Num value does nothing, including Delete.
            if (String.IsNullOrEmpty(num))
            {
                return;
            }
            switch (e.KeyType)
            {
                //数字
                case 0:
                // Key type 0 and Point both insert Num at the caret, replacing any selected text.
                case CalculatorKeyType.Point:
                    {
                        //记录文本框光标位置
                        curIndex = tbname.SelectionStart;
                        // Example: with Text "125", the caret at 2 and no selection, pressing 7
                        // gives "12" + "7" + "5" = "1275".
                        tbname.Text = tbname.Text.Substring(0, curIndex) + num + tbname.Text.Substring(curIndex + tbname.SelectedText.Length);
                        // The "00" key inserts two characters, so the caret moves two places; any
                        // other Num moves it by one.
                        if (num == "00")
                        {
                            curIndex += 2;
                        }
                        else
                        {
                            curIndex += 1;
                        }
                        // Focus is restored before Select, so the caret position is visible after
                        // a calculator tap.
                        tbname.Focus();
                        //设置光标位置
                        tbname.Select(curIndex, 0);
                    }
                    break;
                //删除
                case CalculatorKeyType.Delete:
                    {
                        curIndex = tbname.SelectionStart;
                        // With a selection, the selection is removed and the caret stays at its
                        // start; without one, the character before the caret is removed. Example:
                        // "125", caret at 2, no selection, gives indexFlag 1 and the text "15".
                        int indexFlag = tbname.SelectedText.Length > 0 ? curIndex : curIndex - 1;
                        // At position 0 with no selection there is nothing to delete, and
                        // indexFlag would be -1 in Substring.
                        if (curIndex != 0 || tbname.SelectedText.Length > 0)
                        {
                            tbname.Text = tbname.Text.Substring(0, indexFlag) + tbname.Text.Substring(curIndex + tbname.SelectedText.Length);
                            tbname.Focus();
                            //设置光标位置
                            tbname.Select(indexFlag, 0);
                        }
                    }
                    break;

            }
        }

        //确定
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            if (txtTableno.Text != "")
            {
                // The number must pass Patterns.IsNumber after trimming, or the user is told the
                // format is wrong and kept in the box.
                if (Patterns.IsNumber(txtTableno.Text.ToString().Trim()) == false)
                {
                    Toast.makeText(gdNewOpenTable, Application.Current.TryFindResource("str_Thetablenumberformatisincorrect").ToString()).show();
                    txtTableno.Focus();
                    return;
                }
                int tableI = 0;
                // The loop is 1-based and indexes with i - 1; only tableList[0] is searched, and
                // the untrimmed text must equal tableno exactly.
                for (int i = 1; i <= BasicsStaticInformationClass.tableList[0].list.Count; i++)
                {
                    if (txtTableno.Text == BasicsStaticInformationClass.tableList[0].list[i - 1].tableno)
                    {
                        // Status 0 or 4 means the table can be opened, provided the user has the
                        // "Original" privilege.
                        if (BasicsStaticInformationClass.tableList[0].list[i - 1].tablestatus == 0 || BasicsStaticInformationClass.tableList[0].list[i - 1].tablestatus == 4)
                        {
                            if (APICommons.ValidatePrivilege("Original"))
                            {
                                //开台
                                if (newOpenTable(BasicsStaticInformationClass.tableList[0].list[i - 1]))
                                {
                                    getNewOpenTableClass.strTableNo = BasicsStaticInformationClass.tableList[0].list[i - 1].tableno;
                                    getNewOpenTableClass.strTableName = BasicsStaticInformationClass.tableList[0].list[i - 1].tablename;
                                    getNewOpenTableClass.tableid = BasicsStaticInformationClass.tableList[0].list[i - 1].tableid;
                                    getNewOpenTableClass.blid = BasicsStaticInformationClass.tableList[0].list[i - 1].blid;
                                    tableI = 1;
                                    break;
                                }
                                else
                                {
                                    // If opening is cancelled or refused, this dialog stays open
                                    // so another number can be tried.
                                    return;
                                }

                            }
                            // Reached only when the privilege check fails.
                            Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Youdonothavepermissiontoopentable").ToString()).show();
                            return;
                        }
                        // Status 1 or 2 selects the table without opening it, unless it is locked
                        // by a WeChat order.
                        if (BasicsStaticInformationClass.tableList[0].list[i - 1].tablestatus == 1 || BasicsStaticInformationClass.tableList[0].list[i - 1].tablestatus == 2)
                        {
                            // 餐桌仍在用微信点餐 禁止开台
                            if (BasicsStaticInformationClass.tableList[0].list[i - 1].islock == 1)
                            {
                                Toast.makeText(GrdMsgShow, txtTableno.Text.Trim() + Application.Current.TryFindResource("str_TablecustomersareusingWeChatordertocheckoutEntertableisnotallowed").ToString()).show();
                                return;
                            }
                            getNewOpenTableClass.strTableNo = BasicsStaticInformationClass.tableList[0].list[i - 1].tableno;
                            getNewOpenTableClass.strTableName = BasicsStaticInformationClass.tableList[0].list[i - 1].tablename;
                            getNewOpenTableClass.tableid = BasicsStaticInformationClass.tableList[0].list[i - 1].tableid;
                            getNewOpenTableClass.blid = BasicsStaticInformationClass.tableList[0].list[i - 1].blid;
                            tableI = 1;
                            break;
                        }
                    }
                }
                // tableI becomes 1 only when a table was accepted; an unknown number, or a
                // matching table with any other status, ends in the "does not exist" message.
                if (tableI == 1)
                {
                    // Setting DialogResult ends ShowDialog for the caller, which then reads
                    // getNewOpenTableClass.
                    this.DialogResult = true;
                    this.Close();
                    return;
                }
                Toast.makeText(gdNewOpenTable, Application.Current.TryFindResource("str_Thetablenumberdoesnotexist").ToString()).show();
                return;
            }
            Toast.makeText(gdNewOpenTable, Application.Current.TryFindResource("str_Pleaseenterthetablenumber").ToString()).show();
        }

        #region 开台
        private bool newOpenTable(Tables TablesClass)
        {
            // Copies the table's fee, reservation and join data into a fresh desk for the
            // open-table window.
            newOpendesk = new DeskClass();
            newOpendesk.servicename = TablesClass.servicename;
            newOpendesk.strTableNo = TablesClass.tableno;
            newOpendesk.strTableName = TablesClass.tablename;
            newOpendesk.teaname = TablesClass.teaname;
            newOpendesk.value1 = TablesClass.value1;
            newOpendesk.value2 = TablesClass.value2;
            newOpendesk.value3 = TablesClass.value3;
            newOpendesk.tableid = TablesClass.tableid;
            newOpendesk.dTea = TablesClass.tea;
            newOpendesk.dMinimum = TablesClass.minimum;
            newOpendesk.dQuotaService = TablesClass.quotaservice;
            newOpendesk.isweix = TablesClass.isweix;
            newOpendesk.islock = TablesClass.islock;
            newOpendesk.contain = TablesClass.contain;
            //新开桌号默认父桌号
            newOpendesk.groupno = TablesClass.groupno;
            // A null join list is replaced with an empty one, so the desk never carries null
            // jointables.
            newOpendesk.jointables = TablesClass.jointables != null ? TablesClass.jointables : new System.Collections.Generic.List<JoinTablesInfo>();
            newOpendesk.resv_order = TablesClass.resv_order;
            newOpendesk.yudingmembers = TablesClass.yudingmembers;
            newOpendesk.yudingname = TablesClass.yudingname;
            newOpendesk.yudingphone = TablesClass.yudingphone;
            newOpendesk.yudingtables = TablesClass.yudingtables;
            newOpendesk.yudingtime = TablesClass.yudingtime;
            // A table waiting for a WeChat order to be confirmed cannot be opened.
            if (newOpendesk.isweix == 1)
            {
                Toast.makeText(GrdMsgShow, newOpendesk.strTableNo + Application.Current.TryFindResource("str_ThetableiswaitingtoconfirmtheWeChatorderOpentableisnotallowed").ToString()).show();
                return false;
            }

            // Opens OpenTableWindow in mode 1, owned by this dialog and kept off the taskbar.
            var win = new OpenTableWindow(newOpendesk, 1) { Background = { Opacity = 0.7 }, Owner = this, ShowInTaskbar = false };
            // The table counts as opened only when that window's ShowDialog returns true.
            return win.ShowDialog().Value;

        }
        #endregion

        //取消
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Returning false tells the caller no table was chosen.
            this.DialogResult = false;
            this.Close();
        }

        private void txtTableno_GotFocus(object sender, RoutedEventArgs e)
        {
            tbname = txtTableno;
            // Every time the box gets focus its text is cleared, so refocusing discards a number
            // typed earlier.
            tbname.Text = "";
        }

        private void txtTableno_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtTableno.Text.ToString().Trim()))
            {
                // Only warns about a non-numeric value; marking the event handled does not undo
                // the text change.
                if (Patterns.IsNumber(txtTableno.Text.ToString().Trim()) == false)
                {
                    Toast.makeText(gdNewOpenTable, Application.Current.TryFindResource("str_Thetablenumberformatisincorrect").ToString()).show();
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                    return;
                }
            }

        }
        /// <summary>
        /// 只能输入数字
        /// </summary>
        private void txtTableno_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking PreviewTextInput handled stops the typed character from being inserted, so
            // only input Patterns.IsNumber accepts reaches the box.
            if (Patterns.IsNumber(e.Text) == false)
            {
                Toast.makeText(gdNewOpenTable, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                if (e != null)
                {
                    e.Handled = true;
                }
                return;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // References are dropped before WindowCommon.FlushMemory, and any exception during
                // cleanup is ignored.
                this.tbname = null;
                this.newOpendesk = null;
                WindowCommon.FlushMemory();
            }
            catch (Exception) { }
        }

        //触摸屏
        private void TxtTableno_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
