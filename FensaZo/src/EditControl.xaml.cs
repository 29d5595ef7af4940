///作用：加载编辑界面之后的 逻辑
///时间：2020年8月13日09:12:54
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.PublicForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FensaZo
{
    /// <summary>
    /// EditControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditControl : UserControl
    {
        /// <summary>
        /// The five strings are the saved switch, brand, model, port and baud values as MainControl
        /// reads them from config. The Loaded handler holds them and applies them once the control
        /// is loaded, while the category list is stored right away for the write-card window.
        /// </summary>
        public EditControl(string c0, string c1, string c2, string c3, string c4, List<reportcategory> reportcategoryErJiLists)
        {
            InitializeComponent();
            this.reportcategoryErJiLists = reportcategoryErJiLists;
            this.Loaded += delegate (object s, RoutedEventArgs e)
            {
                Init(c0, c1, c2, c3, c4);
            };
        }

        /// <summary>
        /// Fills the brand, model, port and baud combo boxes and selects the entries that match the
        /// saved values. It then sets row visibility and switches to label view, so the user first
        /// sees the current settings read-only.
        /// </summary>
        private void Init(string c0, string c1, string c2, string c3, string c4)
        {
            // The saved switch text is used directly as the index: "0" selects the first entry
            // (off) and "1" the second (on), the same values BtnOk_Click writes back.
            this.c0.SelectedIndex = int.Parse(c0);

            // Brands are (id, display text) pairs; the id goes into each item's Tag, and that Tag
            // is what BtnOk_Click saves and parses.
            c1list = new List<Tuple<int, string>>();
            c1list.Add(new Tuple<int, string>(1,"zalriren"));
            foreach (var item in c1list)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.Tag = item.Item1;
                ci.Content = item.Item2;
                this.c1.Items.Add(ci);
            }
            // A saved brand id is mapped back to its display text, which is assigned to Text to
            // pick the item; an id with no match leaves c1 unselected, and an empty value selects
            // the first brand.
            if (!string.IsNullOrEmpty(c1))
            {
                var idtmp = c1list.Where(s => s.Item1 == int.Parse(c1)).FirstOrDefault();
                if(idtmp != null)
                {
                    this.c1.Text = idtmp.Item2;
                }                
            }
            else
            {
                this.c1.SelectedIndex = 0;
            }


            // Models are (brand id, model id, display text); the only entry belongs to brand 1 and
            // carries model id 1, which becomes its Tag.
            c2list = new List<Tuple<int, int, string>>();
            c2list.Add(new Tuple<int, int, string>(1, 1, "ALL"));

            // autoc2list starts as the whole model list and is narrowed to the models whose brand
            // id matches the brand shown in c1, so with brand 1 selected only brand 1's models are
            // listed.
            var autoc2list = c2list;
            if (!string.IsNullOrEmpty(this.c1.Text))
            {
                var tempc1 = c1list.Where(s => s.Item2 == this.c1.Text).FirstOrDefault();
                if(tempc1 != null)
                {
                    autoc2list = c2list.Where(s => s.Item1 == tempc1.Item1).ToList();
                }
            }
            foreach (var item in autoc2list)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.Tag = item.Item2;
                ci.Content = item.Item3;
                this.c2.Items.Add(ci);
            }
            // The saved value is matched against the model id, not the brand id; an empty value
            // selects the first listed model.
            if (!string.IsNullOrEmpty(c2))
            {
                var idtmp = autoc2list.Where(s => s.Item2 == int.Parse(c2)).FirstOrDefault();
                if (idtmp != null)
                {
                    this.c2.Text = idtmp.Item3;
                }
            }
            else
            {
                this.c2.SelectedIndex = 0;
            }

            // Port ids 0 to 9 are the values saved to config: 0 is USB and 1 to 9 are COM1 to
            // COM9, so a saved "3" selects COM3.
            c3list = new List<Tuple<int, string>>();
            c3list.Add(new Tuple<int, string>(0,"USB"));
            c3list.Add(new Tuple<int, string>(1, "COM1"));
            c3list.Add(new Tuple<int, string>(2, "COM2"));
            c3list.Add(new Tuple<int, string>(3, "COM3"));
            c3list.Add(new Tuple<int, string>(4, "COM4"));
            c3list.Add(new Tuple<int, string>(5, "COM5"));
            c3list.Add(new Tuple<int, string>(6, "COM6"));
            c3list.Add(new Tuple<int, string>(7, "COM7"));
            c3list.Add(new Tuple<int, string>(8, "COM8"));
            c3list.Add(new Tuple<int, string>(9, "COM9"));
            foreach (var item in c3list)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.Tag = item.Item1;
                ci.Content = item.Item2;
                this.c3.Items.Add(ci);
            }
            if (!string.IsNullOrEmpty(c3))
            {
                var idtmp = c3list.Where(s => s.Item1 == int.Parse(c3)).FirstOrDefault();
                if(idtmp != null)
                {
                    this.c3.Text = idtmp.Item2;
                }
                
            }
            else
            {
                // With no saved port, index 1 is chosen, so the default is COM1 rather than USB.
                this.c3.SelectedIndex = 1;
            }

            // Baud rates have no separate id: the text shown is the value saved and later parsed,
            // and an empty saved value selects 4800.
            c4list = new List<string>();
            c4list.Add("4800");
            c4list.Add("9600");
            c4list.Add("19200");
            c4list.Add("38400");
            c4list.Add("115200");
            foreach (var item in c4list)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.Content = item;
                this.c4.Items.Add(ci);
            }
            if (!string.IsNullOrEmpty(c4))
            {
                this.c4.Text =  c4;
            }
            else
            {
                this.c4.SelectedIndex = 0;
            }

            // The baud row (l4, sp4) is shown only for COM ports; c3_SelectionChanged applies the
            // same rule when the port changes later.
            if(((ComboBoxItem)this.c3.SelectedItem).Content.ToString() == "USB")
            {
                l4.Visibility = Visibility.Collapsed;
                sp4.Visibility = Visibility.Collapsed;
            }
            else
            {
                l4.Visibility = Visibility.Visible;
                sp4.Visibility = Visibility.Visible;
            }

            // Switch-based row visibility runs after the port check, so with the switch off the
            // baud row is hidden again together with rows 1 to 3.
            getComboBox();

            // The combo boxes are still visible here, so SetEditBool copies their selections into
            // the labels and hides the combo boxes; the write-card button is shown only when the
            // switch is on.
            SetEditBool();
            if (this.c0.SelectedIndex == 1)
            {
                setBtnWriteCardVisibility(true);
            }
        }
        /// <summary>
        /// 控制界面显示的
        /// </summary>
        private void SetEditBool()
        {
            // Toggles between edit view and label view by checking whether c0 is visible. In edit
            // view each combo box's SelectionBoxItem text is copied into its label before the
            // combo boxes are hidden, so the labels show the last selection. Otherwise the labels
            // are hidden and the combo boxes are shown again with their selections unchanged.
            if (this.c0.Visibility == Visibility.Visible)
            {
                this.lbl0.Visibility = Visibility.Visible;
                this.lbl1.Visibility = Visibility.Visible;
                this.lbl2.Visibility = Visibility.Visible;
                this.lbl3.Visibility = Visibility.Visible;
                this.lbl4.Visibility = Visibility.Visible;
                this.lbl0.Content = this.c0.SelectionBoxItem.ToString();
                this.lbl1.Content = this.c1.SelectionBoxItem.ToString();
                this.lbl2.Content = this.c2.SelectionBoxItem.ToString();
                this.lbl3.Content = this.c3.SelectionBoxItem.ToString();
                this.lbl4.Content = this.c4.SelectionBoxItem.ToString();

                this.c0.Visibility = Visibility.Collapsed;
                this.c1.Visibility = Visibility.Collapsed;
                this.c2.Visibility = Visibility.Collapsed;
                this.c3.Visibility = Visibility.Collapsed;
                this.c4.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbl0.Visibility = Visibility.Collapsed;
                this.lbl1.Visibility = Visibility.Collapsed;
                this.lbl2.Visibility = Visibility.Collapsed;
                this.lbl3.Visibility = Visibility.Collapsed;
                this.lbl4.Visibility = Visibility.Collapsed;

                this.c0.Visibility = Visibility.Visible;
                this.c1.Visibility = Visibility.Visible;
                this.c2.Visibility = Visibility.Visible;
                this.c3.Visibility = Visibility.Visible;
                this.c4.Visibility = Visibility.Visible;
            }
        }
        private void getComboBox()
        {
            // Index 0 (off) hides rows 1 to 4 and the write-card button; any other index shows all
            // four rows and leaves the write-card button to the caller.
            if (this.c0.SelectedIndex == 0)
            {//停用
                this.l1.Visibility = Visibility.Collapsed;
                this.sp1.Visibility = Visibility.Collapsed;
                this.l2.Visibility = Visibility.Collapsed;
                this.sp2.Visibility = Visibility.Collapsed;
                this.l3.Visibility = Visibility.Collapsed;
                this.sp3.Visibility = Visibility.Collapsed;
                this.l4.Visibility = Visibility.Collapsed;
                this.sp4.Visibility = Visibility.Collapsed;
                setBtnWriteCardVisibility(false);
            }
            else
            {//启用
                this.l1.Visibility = Visibility.Visible;
                this.sp1.Visibility = Visibility.Visible;
                this.l2.Visibility = Visibility.Visible;
                this.sp2.Visibility = Visibility.Visible;
                this.l3.Visibility = Visibility.Visible;
                this.sp3.Visibility = Visibility.Visible;

                this.l4.Visibility = Visibility.Visible;
                this.sp4.Visibility = Visibility.Visible;
                
            }
        }
        /// <summary>
        /// Works as a toggle. In edit view it saves the selections, relabels the button with the
        /// str_Modify resource and returns to label view. In label view it relabels the button with
        /// str_Save, hides the write-card button and opens edit view.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                if (this.c0.Visibility == Visibility.Visible)
                {
                    this.btnOk.Content = (Application.Current.TryFindResource("str_Modify").ToString());
                    // Turning off writes "0" and clears the other four keys, so the next load
                    // falls back to the first brand, first model, COM1 and 4800.
                    if (this.c0.SelectedIndex == 0)
                    {
                        OperationService.SetConfigValue("intelligenceType_switch", "0");
                        OperationService.SetConfigValue("intelligenceType_brand", "");
                        OperationService.SetConfigValue("intelligenceType_model", "");
                        OperationService.SetConfigValue("intelligenceType_port", "");
                        OperationService.SetConfigValue("intelligenceType_bps", "");
                        Public.IntelligencetypeIsOpenBool = false;
                    }
                    else
                    {
                        // Turning on replaces the shared list with a single entry built from the
                        // selected Tags and the baud text, and saves the same values as config
                        // keys; text that int.Parse cannot read throws and ends up in the log
                        // below.
                        Public.intelligenceTypeList = null;
                        Public.intelligenceTypeList = new List<getIntelligenceTypeClass>();
                        getIntelligenceTypeClass getDishesTypeClass1 = new getIntelligenceTypeClass();
                        OperationService.SetConfigValue("intelligenceType_switch", "1");
                        OperationService.SetConfigValue("intelligenceType_brand", ((ComboBoxItem)this.c1.SelectedItem).Tag.ToString());
                        OperationService.SetConfigValue("intelligenceType_model", ((ComboBoxItem)this.c2.SelectedItem).Tag.ToString());
                        OperationService.SetConfigValue("intelligenceType_port", ((ComboBoxItem)this.c3.SelectedItem).Tag.ToString());
                        OperationService.SetConfigValue("intelligenceType_bps", this.c4.Text.Trim());
                        getDishesTypeClass1.brands = int.Parse(((ComboBoxItem)this.c1.SelectedItem).Tag.ToString());
                        getDishesTypeClass1.bdTypes = int.Parse(((ComboBoxItem)this.c2.SelectedItem).Tag.ToString());
                        getDishesTypeClass1.portbaudrate = int.Parse(this.c4.Text.Trim());
                        getDishesTypeClass1.porttype = int.Parse(((ComboBoxItem)this.c3.SelectedItem).Tag.ToString());
                        Public.intelligenceTypeList.Add(getDishesTypeClass1);
                        
                        //设置开启状态
                        Public.IntelligencetypeIsOpenBool = true;

                        //控制按钮显示
                        setBtnWriteCardVisibility(true);

                        // The infrastructure object is fetched from the provider and initialised
                        // with the first list entry only while Public.intelligencetypeInit is 0;
                        // nothing in this method changes that flag.
                        if (Public.intelligencetypeInit == 0)
                        {//第一次初始化
                            PublicClass.intelligenceTypeInfrastru = intelligenceTypeLibrary.IntelligenceTypeInfrastructureProvide.getIntelligenceTypeInfrastructure();
                            PublicClass.intelligenceTypeInfrastru.intelligenceDiskCommons.IntelligenceDiskInit(Public.intelligenceTypeList[0]);
                        }
                    }
                    SetEditBool();
                }
                else
                {
                    btnOk.Content =(Application.Current.TryFindResource("str_Save").ToString());
                    setBtnWriteCardVisibility(false);
                    SetEditBool();                                        
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its source, inner exception, message and stack
                // trace and is not shown to the user; steps already done before it, such as saved
                // keys, stay in effect.
                WebUtils.WriteLog("FensaZo插件，", "BtnOk_Click出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 控制启用加菜写入按钮是否显示
        /// </summary>
        /// <param name="boolTmp"></param>
        private void setBtnWriteCardVisibility(bool boolTmp)
        {
            if (boolTmp)
            {
                this.btnWriteCard.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnWriteCard.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 厂家下拉框变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Init selects a brand before it creates c2list, so this early return keeps that first
            // selection change from filling c2, which Init fills itself afterwards.
            if(c2list  == null)
            {
                return;
            }
            
            // Lists only the models whose brand id equals the selected brand's Tag, replacing the
            // earlier items, and selects the first of them.
            int id = int.Parse(((ComboBoxItem)this.c1.SelectedItem).Tag.ToString());
            var tempc2 = c2list.Where(s => s.Item1 == id).ToList();
            c2.Items.Clear();
            foreach (var item in tempc2)
            {
                ComboBoxItem ci = new ComboBoxItem();
                ci.Tag = item.Item2;
                ci.Content = item.Item3;
                c2.Items.Add(ci);
            }
            c2.SelectedIndex = 0;
        }
        /// <summary>
        /// USB下拉框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hides the baud row for USB and shows it for any COM port, the same rule Init applies
            // on load.
            if (((ComboBoxItem)this.c3.SelectedItem).Content.ToString() == "USB")
            {
                l4.Visibility = Visibility.Collapsed;
                sp4.Visibility = Visibility.Collapsed;
            }
            else
            {
                l4.Visibility = Visibility.Visible;
                sp4.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 启用停用下拉框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // l1 is null until InitializeComponent has connected the named elements, so a
            // selection change raised while the XAML is still loading is ignored.
            if (l1 == null)
            {
                return;
            }
            getComboBox();
        }
        #region 当前控件需要的数据

        List<Tuple<int, string>> c1list;

        /// <summary>
        /// Model options as (brand id, model id, display text); the field stays null until Init
        /// builds it, which c1_SelectionChanged checks for.
        /// </summary>
        List<Tuple<int, int, string>> c2list;

        List<Tuple<int, string>> c3list;

        List<string> c4list;

        /// <summary>
        /// 二级大类
        /// </summary>
        private List<reportcategory> reportcategoryErJiLists = new List<reportcategory>();

        #endregion
        /// <summary>
        /// 写二维码加菜卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnWriteCard_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // The card window opens as a modal child owned by the window that hosts this control,
            // and it receives the second-level categories passed in from MainControl.
            WriteCardDishesWindow WindowTmp = new WriteCardDishesWindow(this.reportcategoryErJiLists);
            WindowTmp.Owner = Window.GetWindow(this);
            WindowTmp.ShowInTaskbar = false;
            WindowTmp.ShowDialog();
        }
    }
}
