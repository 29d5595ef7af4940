/*
 * Runs a modal dialog where the operator picks one action for a dish: gift it with a reason,
 * charge half price, or apply a custom discount typed on a keypad. Each option's click handler
 * first checks the operator's privilege. If that fails, it opens an authorization window, and the
 * result fills accreditNos. The handler then sets OperateTypes and remarks and switches which
 * panels are visible. The confirm button validates that state and raises OnSuccessed with the
 * type, remarks and authorization number. Cancel either leaves the reason panel or raises
 * OnSuccessed with type -1 and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.UIs.WpfPos.dishes;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Models;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.FastFood
{
    /// <summary>
    /// OrderControlOperateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OrderControlOperateWindow : Window   //等位排队编辑菜品和菜品账单菜品编辑界面
    {
        /// <summary>
        /// Receives the chosen action: the type (-1 none, 1 gift, 2 half price, 3 discount), the
        /// remarks value (reason name, "50" or the discount text) and the authorization number,
        /// which is empty when the operator's own privilege was enough.
        /// </summary>
        public delegate void OnSuccessHandler(int OperateType, string remark, string accreditNo);
        public event OnSuccessHandler OnSuccessed;
        /// <summary>
        /// Holds the result of the last authorization window; callers read it only after
        /// Authorizations returns true.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls;
        /// <summary>
        /// Stays -1 until a radio handler accepts an option; queding_Click switches on it.
        /// </summary>
        private int OperateTypes = -1;
        private string remarks = "";
        /// <summary>
        /// Set from the authorization result, or cleared when the operator holds the privilege, and
        /// passed out unchanged by queding_Click.
        /// </summary>
        private string accreditNos = "";
        /// <summary>
        /// Border colours for an unselected and a selected reason tile in
        /// ctrGiveRemarkcon_MouseDown.
        /// </summary>
        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
        /// <summary>
        /// Gift reasons given to the constructor; RBfree_Click rebuilds the reason tiles from this
        /// list each time.
        /// </summary>
        private List<dictionary> freeRemarList = new List<dictionary>();
        public OrderControlOperateWindow(List<dictionary> JsonModellist)
        {
            InitializeComponent();
            freeRemarList = JsonModellist;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)  //取消按钮
        {
            //如果选择赠送菜品则显示赠菜原因
            if (OperateTypes == 1 && gdFreeRemark.Visibility == Visibility.Visible)
            {
                // Going back restores the compact option layout and unchecks the gift option, but
                // OperateTypes, remarks and accreditNos keep their values.
                Window_Loaded(null, null);
                RBfree.IsChecked = false;
                this.quxiao.IsCancel = false;   //让取消按钮不是取消按钮默认为false       
            }
            else
            {
                // Subscribers get type -1 with "100" as remarks before the dialog closes with
                // DialogResult false.
                OnSuccessed(-1, "100", "");
                this.DialogResult = false;
                this.Close();
            }
        }

        private void queding_Click(object sender, RoutedEventArgs e) //确定按钮
        {
            switch (OperateTypes)
            {
                case -1: //当未服务时选择编辑菜品时选操作选项时给出提示
                    PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Choosewhatyoudowithyourdishes").ToString()).show();
                    return;
                // remarks is filled only by clicking a reason tile, so confirming a gift without
                // picking one shows a toast and keeps the dialog open.
                case 1: //赠菜
                    if (string.IsNullOrEmpty(remarks))
                    {
                        PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Nochoosethereasonofgiftgiving").ToString()).show();
                        return;
                    }
                    break;
                case 2: //半价
                    // Half price was already authorized in RBhalfPrice_Click, so it is not checked
                    // again here.
                    remarks = "50";
                    break;
                case 3: //打折
                    if (string.IsNullOrEmpty(txtDiscount.Text))
                    {
                        PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectformatforthediscount").ToString()).show();
                        return;
                    }
                    // The click handler only checked against 100, so the typed value is checked
                    // here and may open the authorization window a second time.
                    if (!CheckSingleDishesDiscountVoid(double.Parse(txtDiscount.Text)))
                        return;
                    remarks = txtDiscount.Text.Trim();
                    break;
                default:
                    //提示选择操作项
                    PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Choosewhatyoudowithyourdishes").ToString()).show();
                    return;
            }

            // Raising the event before setting DialogResult lets subscribers read the choice while
            // the dialog is still open.
            OnSuccessed(OperateTypes, remarks, accreditNos);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 检查单品打折权限操作
        /// </summary>
        private bool CheckSingleDishesDiscountVoid(double discount)
        {
            // Without the privilege, a supervisor must authorize, and the value is refused when it
            // is below that supervisor's limit. For example, with a limit of 70, a discount of 50
            // is refused and 80 passes. With the privilege, a value below the operator's own
            // maxdiscount needs the same supervisor check, otherwise no authorization number is
            // kept.
            if (!APICommons.ValidatePrivilege("SingleDishesDiscount"))
            {
                if (Authorizations(1,
                FastFoodClass.KCtableNo,
                0,
                "SingleDishesDiscount", 1))
                {
                    // The value is deeper than even the supervisor may give. accreditNos keeps
                    // the number of the option still selected.
                    if (PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount > discount)
                    {
                        PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(GrdMsgShow, String.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString(), PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount)).show();
                        return false;
                    }
                    if (AuthorizationReturnsCls.type == 0)
                    {
                        accreditNos = AuthorizationReturnsCls.accreditNo;
                    }
                    else
                    {
                        accreditNos = AuthorizationReturnsCls.accreditCardNo;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Equal values pass. If maxdiscount is 80, a discount of 80 clears accreditNos,
                // while 75 needs authorization.
                if (PelvaVia.Catering.Commons.Public.maxdiscount > discount)
                {
                    if (!CheckAuthorizationMaxdiscount(discount))
                        return false;
                }
                else
                    accreditNos = "";
            }
            return true;
        }

        /// <summary>
        /// 检查授权用户的最大折扣
        /// </summary>
        private bool CheckAuthorizationMaxdiscount(double discount)
        {
            if (Authorizations(1,
                FastFoodClass.KCtableNo,
                0,
                "SingleDishesDiscount", 1))
            {
                // Same limit rule as in CheckSingleDishesDiscountVoid: a value equal to
                // AuthorizationMaxdiscount is accepted.
                if (discount < PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount)
                {
                    PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(GrdMsgShow, String.Format(Application.Current.TryFindResource("str_Authorizeduserscanissue0discountatmost").ToString() , PelvaVia.Catering.Commons.Public.AuthorizationMaxdiscount)).show();
                    return false;
                }
                // Type 0 means the authorizer typed an employee number; any other type means a
                // card, so the card number is kept instead.
                if (AuthorizationReturnsCls.type == 0)
                {
                    accreditNos = AuthorizationReturnsCls.accreditNo;
                }
                else
                {
                    accreditNos = AuthorizationReturnsCls.accreditCardNo;
                }
            }
            else
            {
                // accreditNos keeps the number of the option still selected.
                return false;
            }
            return true;
        }

        private bool Authorizations(int iAccreditType, string tablenos, int ibillbackdetailed, string privilegeno, int iAccreditbillType)
        {
            // Opens the authorization window modally over this dialog and returns its dialog
            // result. The window's request object is copied into AuthorizationReturnsCls whether
            // or not access was granted.
            PublicForms.AuthorizationWindow w = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed.ToString(), privilegeno, iAccreditbillType, Application.Current.TryFindResource("str_EnterEmployeeNOorswipecardauthorization").ToString());
            w.Owner = this;
            w.ShowInTaskbar = false;
            w.Background.Opacity = 0.7;
            bool result = w.ShowDialog().Value;
            AuthorizationReturnsCls = w.AuthorizationRequestsCls;
            return result;
        }
        /// <summary>
        /// Drops the reason list and the last authorization result when the window unloads; any
        /// exception here is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                freeRemarList = null;
                AuthorizationReturnsCls = null;
            }
            catch (Exception ex) { }
        }

        private void RBfree_Click(object sender, RoutedEventArgs e)  //赠菜
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                //赠送菜品权限操作
                if (!APICommons.ValidatePrivilege("Give"))
                {
                    // A refused authorization unchecks the gift option and leaves OperateTypes and
                    // the layout as they were.
                    if (Authorizations(1,
                        FastFoodClass.KCtableNo,
                        0,
                        "Give", 1))
                    {
                        if (AuthorizationReturnsCls.type == 0)
                        {
                            accreditNos = AuthorizationReturnsCls.accreditNo;
                        }
                        else
                        {
                            accreditNos = AuthorizationReturnsCls.accreditCardNo;
                        }
                    }
                    else
                    {
                        rb.IsChecked = false;
                        return;
                    }
                }
                else
                {
                    accreditNos = "";
                }
                OperateTypes = 1;
                remarks = "";
                // Switches to the tall layout with the keypad and discount box hidden and the
                // reason panel shown.
                gdDishesOperate.Height = 540;
                gdFunction.Visibility = Visibility.Collapsed;
                Keyboard.Visibility = Visibility.Collapsed;
                txtDiscount.Visibility = Visibility.Collapsed;
                RBCustomdiscounts.Visibility = Visibility.Visible;
                gdFreeRemark.Visibility = Visibility.Visible;
                LoadGridGiveRemarkControl(freeRemarList);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 赠菜原因控件设置
        /// </summary>
        /// <param name="JsonModellist"></param>
        private void LoadGridGiveRemarkControl(List<dictionary> JsonModellist)
        {
            // Rebuilds the reason panel from scratch: one RemarkControl per list entry, each with
            // its own RemarkClass. Tag 0 marks a tile as unselected, and every tile gets a left
            // margin of 10.
            WPgdZs.Children.Clear();
            RemarkControl tableEmptyControl = null;
            RemarkClass tableclasss = null;
            int remarkCount = JsonModellist.Count;
            if (remarkCount > 0)
            {
                for (int i = 1; i <= remarkCount; i++)
                {
                    tableclasss = new RemarkClass();
                    tableclasss.remarkid = JsonModellist[i - 1].dnid; ;
                    tableclasss.remarkname = JsonModellist[i - 1].dnname;
                    tableEmptyControl = new RemarkControl(tableclasss);
                    tableEmptyControl.remarkclass = tableclasss;
                    tableEmptyControl.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                    tableEmptyControl.Tag = 0;
                    WPgdZs.Children.Add(tableEmptyControl);
                    if (i == 1)
                        tableEmptyControl.Margin = new Thickness(10, 0, 0, 0);
                    else
                        tableEmptyControl.Margin = new Thickness(10, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Toggles the clicked tile between selected (Tag 1, thick green border, remarks set to its
        /// name) and unselected (Tag 0, thin grey border, remarks cleared). It then resets every
        /// other tile so at most one reason stays selected. Tiles are compared by their RemarkClass
        /// reference, which differs per tile, and every child of WPgdZs is taken to be a
        /// RemarkControl.
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            RemarkControl thisCls = sender as RemarkControl;
            if (thisCls != null)
            {
                Border bdTable = thisCls.FindName("bdRemark") as Border;
                // Clears the shared dish editor remark whenever a reason tile is clicked.
                PelvaVia.Catering.Models.Returns.dishesEditorFromcls.remark = ""; //点击赠菜原因控件清空其他参数以防数据混乱
                if (bdTable != null)
                {
                    if (int.Parse(thisCls.Tag.ToString()) == 0)
                    {
                        bdTable.BorderBrush = brush1fae92;
                        bdTable.BorderThickness = new Thickness(3, 3, 3, 3);
                        thisCls.Tag = 1;
                        remarks = thisCls.remarkclass.remarkname;
                    }
                    else
                    {
                        bdTable.BorderBrush = brush999999;
                        bdTable.BorderThickness = new Thickness(1, 1, 1, 1);
                        thisCls.Tag = 0;
                        remarks = "";
                    }
                }
                //非当前原因控件置为未选择
                for (int i = 0; i < WPgdZs.Children.Count; i++)
                {
                    var row = WPgdZs.Children[i] as RemarkControl;
                    if (thisCls.remarkclass != row.remarkclass)
                    {
                        Border bdtable = row.FindName("bdRemark") as Border;
                        if (bdtable != null)
                        {
                            bdtable.BorderBrush = brush999999;
                            bdtable.BorderThickness = new Thickness(1, 1, 1, 1);
                            row.Tag = 0;
                        }
                    }
                }
            }
            // Collapses the reason panel after the click and returns to the compact layout; the
            // chosen remarks stay set.
            Window_Loaded(null, null);
        }

        private void RBhalfPrice_Click(object sender, RoutedEventArgs e)   //半价
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                //半价权限操作
                if (!CheckSingleDishesDiscountVoid(50))
                {
                    rb.IsChecked = false;
                    return;
                }
                OperateTypes = 2;
                remarks = "50";
                Window_Loaded(null, null);
            }
            catch (Exception ex)
            { }
        }

        private void RBCustomdiscounts_Click(object sender, RoutedEventArgs e)  //打折
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                //单品打折权限操作
                if (!CheckSingleDishesDiscountVoid(100))
                {
                    rb.IsChecked = false;
                    return;
                }
                OperateTypes = 3;
                remarks = "";
                gdDishesOperate.Height = 540;
                gdFunction.Visibility = Visibility.Visible;
                Keyboard.Visibility = Visibility.Visible;
                txtDiscount.Visibility = Visibility.Visible;
                // Hidden rather than collapsed, so the option keeps its space in the layout while
                // the keypad and discount box are shown.
                RBCustomdiscounts.Visibility = Visibility.Hidden;
                gdFreeRemark.Visibility = Visibility.Collapsed;
                // Focusing the box raises txtDiscount_GotFocus, which empties it, so each discount
                // entry starts blank.
                txtDiscount.Focus();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Also called with null arguments throughout this class to reset the compact layout:
        /// height 300, with the keypad, discount box and reason panel collapsed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            gdDishesOperate.Height = 300;
            gdFunction.Visibility = Visibility.Visible;
            RBCustomdiscounts.Visibility = Visibility.Visible;
            Keyboard.Visibility = Visibility.Collapsed;
            txtDiscount.Visibility = Visibility.Collapsed;
            gdFreeRemark.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Target text box for keypad input; calculator1_NumClick falls back to txtDiscount when it
        /// is still null.
        /// </summary>
        TextBox tbname;
        private void txtDiscount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                tbname = txtDiscount;
                tbname.Text = "";
            }
            catch (Exception ex)
            {
            }
        }

        private void txtDiscount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // An empty box is allowed here and rejected later by queding_Click.
                if (!string.IsNullOrEmpty(txtDiscount.Text.ToString().Trim()))
                {

                    if (!Patterns.IsNumber(txtDiscount.Text.ToString().Trim()))
                    {
                        PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Thetablenumberformatisincorrect").ToString()).show();
                        e.Handled = true;
                        return;
                    }

                    if (!Patterns.IsFloat(txtDiscount.Text.ToString().Trim()))
                    {
                        PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100andmustbeaninteger").ToString()).show();
                        // Resetting the text raises TextChanged again. "100" then passes every
                        // check, so the reset stops there.
                        txtDiscount.Text = "100";
                        return;
                    }

                    // For example, typing "150" shows the range toast and puts "100" back in the
                    // box.
                    if (Convert.ToDecimal(txtDiscount.Text.ToString().Trim()) < 0 || Convert.ToDecimal(txtDiscount.Text.ToString().Trim()) > 100)
                    {
                        PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls.Toast.makeText(GrdMsgShow, Application.Current.TryFindResource("str_Thediscountshouldbebetween0100").ToString()).show();
                        txtDiscount.Text = "100";
                        return;
                    }
                }
            }
            catch (Exception ex) { }
        }

        private void txtDiscount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Marking the input handled keeps a character rejected by Patterns.IsNumber out of
                // the text box.
                if (!Patterns.IsNumber(e.Text))
                {
                    PelvaVia.Catering.WpfControls.ToastControlsClass.makeText(this.GrdMsgShow, Application.Current.TryFindResource("str_Pleaseenterthecorrectformat").ToString()).show();
                    e.Handled = true;
                }
            }
            catch (Exception ex) { }
        }

        private void calculator1_NumClick(object sender, CalculatorArgs e)
        {
            try
            {
                if (tbname == null)
                {
                    tbname = txtDiscount;
                }
                string n = e.Num;
                if (string.IsNullOrEmpty(n))
                {
                    return;
                }

                int index;
                switch (e.KeyType)
                {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        #region
                        //记录输入位置
                        index = tbname.SelectionStart;
                        // Inserts the key text at the caret, replacing any selection. For example,
                        // text "85" with the caret at 1 and key "0" becomes "805" with the caret
                        // moved to 2. The "00" key moves the caret by two.
                        tbname.Text = tbname.Text.Substring(0, index) + n + tbname.Text.Substring(index + tbname.SelectedText.Length);
                        //判断光标的位置
                        if (n == "00")
                        {
                            index = index + 2;
                        }
                        else
                        {
                            index = index + 1;
                        }
                        tbname.Focus();
                        tbname.Select(index, 0);
                        #endregion
                        break;

                    case CalculatorKeyType.Delete:
                        #region
                        index = tbname.SelectionStart;
                        // With a selection, the selection is removed. Otherwise the character
                        // before the caret is removed, and nothing happens at position 0. For
                        // example, "805" with the caret at 2 becomes "85" with the caret at 1.
                        int start = tbname.SelectedText.Length > 0 ? index : index - 1;
                        if (index != 0 || tbname.SelectedText.Length > 0)
                        {
                            tbname.Text = tbname.Text.Substring(0, start) + tbname.Text.Substring(index + tbname.SelectedText.Length);
                            tbname.Focus();
                            tbname.Select(start, 0);
                        }
                        #endregion
                        break;

                    // The clear key changes nothing here.
                    case CalculatorKeyType.DeleteAll:
                        break;
                }
            }
            catch (Exception ex)
            { }
        }
    }
}
