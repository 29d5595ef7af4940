/*
 * Runs a modal editing dialog for one order line (menuclass), covering its name, unit price,
 * quantity, weight typed by hand or read from a scale, practices, remarks, toppings, and giving or
 * cancelling a give. The constructor stores the line, the order list and the dish catalog, then
 * calls DishesEditorLoad. That method clears the result holders, builds the remark, practice and
 * topping controls, and opens the base-info tab through txtbJcxx_MouseDown. The tab-header
 * handlers switch grids through txtBorderBackground and CheckVisibility, and the on-screen
 * calculator and popup keyboard type into the text box held in se. queding_Click validates each
 * section and writes the results into dishesEditorFromcls and menuclass, raises OnSuccessed with
 * the chosen practices and toppings, runs HandleGive and closes with DialogResult true.
 * deleteBtn_Click goes through the same method with statusflag set, and quxiao_Click raises
 * OnSuccessed with the stored lists and closes with false.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
namespace PelvaVia.Catering.UIs.WpfPos.dishes {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls.Primitives;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using PelvaVia.Catering.Commons;
    using PelvaVia.Catering.Models;
    using PelvaVia.Catering.Models.Requests;
    using PelvaVia.Catering.Models.Returns;
    using PelvaVia.Catering.Service.Dishes;
    using UIs.PublicForms;
    using UIs.WpfPos.MessageReminder;
    using UIs.WpfPos._AppCode.Control;
    using UIs.WpfPos.SettleAccounts.UserControls;
    using WpfControls;
    using WpfControls.DishesCon;

    /// <summary>
    /// DishesEditor.xaml 的交互逻辑
    /// </summary>
    public partial class DishesEditor: Window {
        
        #region 字段
        
        /// <summary>
        /// 菜品接口类
        /// </summary>
        private readonly DishesOperateService dishesOperateService = new DishesOperateService();
        
        /// <summary>
        /// 操作餐牌类
        /// </summary>
        private MenuClass menuclass;

        /// <summary>
        /// 菜品类
        /// </summary>
        private DishesClass dishesclass;

        /// <summary>
        /// 选择的textbox
        /// </summary>
        private TextBox se;

        /// <summary>
        /// 特色做法集合
        /// </summary>
        private List<disheprice> DishesPracticeList = new List<disheprice>();

        /// <summary>
        /// 备注控件
        /// </summary>
        private RemarksControl Remark;

        /// <summary>
        /// 操作当前餐牌记录
        /// </summary>
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// 存储旧重量
        /// </summary>
        private string weightDoubleOld = "";

        /// <summary>
        /// 记录重量变化
        /// </summary>
        private int weightDoubleFrequency;

        /// <summary>
        /// 做法集合临时，控制最大选择数量
        /// </summary>
        List<disheprice> PracticeEditTmpList = new List<disheprice>();

        /// <summary>
        /// 当前订单菜集合
        /// </summary>
        List<MenuClass> getgdOrderlist = new List<MenuClass>();

        /// <summary>
        /// 备注二级集合
        /// </summary>
        List<reportcategory> dishSecendList = new List<reportcategory>();

        /// <summary>
        /// 配料集合
        /// </summary>
        List<Toppings> toppingsListTmp = new List<Toppings>();

        /// <summary>
        /// 配料编辑
        /// </summary>
        IngredientEditorControl ingredientCtl;

        /// <summary>
        /// 配料组
        /// </summary>
        List<Toppinggroups> tgList = new List<Toppinggroups>();

        /// <summary>
        /// 标识（0：编辑菜品明细菜品 1：添加订单菜品）
        /// </summary>
        string _editMode = "0";

        /// <summary>
        /// 桌台号
        /// </summary>
        private string tableno = "";

        /// <summary>
        /// 虚拟键盘
        /// </summary>
        private Popup popupKeyboards;

        /// <summary>
        /// 弹出键盘的文本框
        /// </summary>
        private TextBox focusedTextBox;

        /// <summary>
        /// 赠送原因
        /// </summary>
        private string zsly = "";

        /// <summary>
        /// 授权标识（1：已授权）
        /// </summary>
        private int AuthorizationFlag;

        /// <summary>
        /// 赠送原因总页数
        /// </summary>
        private int pageCountZS;

        /// <summary>
        /// 赠送原因当前页
        /// </summary>
        private int pageIndexZS;

        private Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));

        private Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));

        /// <summary>
        /// 授权信息
        /// </summary>
        private AuthorizationRequestsClass AuthorizationReturnsCls;

        #endregion

        #region 构造方法

        /// <summary>
        /// 初始化DishesEditor实例
        /// </summary>
        /// <param name="tableno">桌台号</param>
        /// <param name="orderEditMenuCls">操作菜品餐牌</param>
        /// <param name="getgdOrderTmplist">整个订单菜品</param>
        /// <param name="dishesClass">门店菜品</param>
        /// <param name="editMode">标识（0：编辑菜品明细菜品 1：添加订单菜品）</param>
        public DishesEditor(string tableno, MenuClass orderEditMenuCls, List<MenuClass> getgdOrderTmplist, DishesClass dishesClass, string editMode = "0", int taoCanLinShiCai = 0) {
            // tableno and _editMode are stored before InitializeComponent. _editMode matters only
            // in Window_Loaded: with "1" a weighed dish starts in the weight box, and in every
            // other case the quantity box gets focus. tableno is used only when the give tab has
            // to ask for authorization.
            this.tableno = tableno;
            _editMode = editMode;
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Resizing is switched off and the width is fixed to the primary screen width, so the
            // dialog spans the screen horizontally whatever the XAML width is.
            this.Width = SystemParameters.PrimaryScreenWidth;

            menuclass = orderEditMenuCls;
            dishesclass = dishesClass;
            getgdOrderlist = getgdOrderTmplist;

            // Until queding_Click replaces it, toppingsListTmp refers to the very same list object
            // as menuclass.toppingsList, not a copy. If the ingredient control is never built,
            // that original list is what gets sorted and sent to OnSuccessed.
            toppingsListTmp = this.menuclass.toppingsList;

            // DishesEditorLoad needs menuclass, dishesclass and getgdOrderlist to be assigned
            // first. It also calls txtbJcxx_MouseDown, which reads menuclass and fills the name,
            // price, quantity and weight boxes.
            DishesEditorLoad();

            // 自定义备注
            if (Public.IsOpenCustomRemarks == 0) {
                txtbQtBzx.Visibility = Visibility.Collapsed;
            }

            // The weight unit label comes from weighdnname and falls back to "斤" when that is
            // empty. queding_Click's weight limit and both weight conversions use the same
            // fallback, so the label, the limit and the converted value agree on one unit.
            txtbCzCouName.Text = new PelvaVia.Catering.Service.Operate.OperateService().GetUnit(string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname);

            // With taoCanLinShiCai set to 1 the give tab is collapsed and the delete button is
            // hidden. Hidden keeps the button's layout slot, while Collapsed frees it.
            if (taoCanLinShiCai == 1) {
                txtbZs.Visibility = Visibility.Collapsed;
                deleteBtn.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region 加载餐牌数据

        /// <summary>
        /// 加载餐牌数据
        /// </summary>
        private void DishesEditorLoad() {
            // With changnameFlag 1 the title uses changDishesName and the name box is filled here.
            // Otherwise the title uses dishesname, and txtbJcxx_MouseDown fills the name box from
            // dishesname.
            if (menuclass.changnameFlag == 1) {
                FormTitleName.Content = menuclass.changDishesName + (string)Application.Current.TryFindResource("str_Edit");
                txtbCuknames.Text = menuclass.changDishesName;
            } else {
                FormTitleName.Content = menuclass.dishesname + (string)Application.Current.TryFindResource("str_Edit");
            }
            txtUnit.Text = menuclass.dnname;
            // Passing null event args opens the base-info tab as the starting tab. Each tab
            // handler and both buttons test e for null because they are also called directly like
            // this.
            txtbJcxx_MouseDown(txtbJcxx, null);
            //清空待编辑菜品菜品  全局变量
            dishesEditorFromcls.count = 0;
            dishesEditorFromcls.czcount = 0;
            dishesEditorFromcls.DisheschangName = "";
            dishesEditorFromcls.DisheschangPrice = 0d;
            dishesEditorFromcls.dishesstatus = 0;
            dishesEditorFromcls.Practiceid = 0;
            dishesEditorFromcls.remark = "";
            dishesEditorFromcls.remarkTemp = "";
            BatchRemarkFromcls.TaoCanRemark = "";
            BatchRemarkFromcls.TaoCanRemarkTemp = "";
            dishesEditorFromcls.statusflag = 0;

            // getFormReturnsCls is cleared to empty and zero on every load in the same way.
            getFormReturnsCls.raddnname = "";
            getFormReturnsCls.raddnprice = 0d;
            getFormReturnsCls.raddnpricea = 0;
            getFormReturnsCls.raddnmemberprice = 0d;
            getFormReturnsCls.raddnTabIndex = 0;
            getFormReturnsCls.raddnSpecialOffer = 0;
            getFormReturnsCls.raddnOrderPrice = 0d;
            getFormReturnsCls.raddnDeliveryPrice = 0d;
            getFormReturnsCls.raddnChefPrice = 0d;
            getFormReturnsCls.raddnradecost = 0d;


            #region 备注

            // One of two remark controls is chosen. An editable name always gets the generic
            // RemarksControl. Otherwise the dish's second-level labels are fetched: a non-empty
            // list builds an RcRemarksControl and an empty list falls back to the generic control.
            // Both are queued at Render priority, so they run after the constructor returns. The
            // typed delegate decides which DishesEditorLoadRemark overload runs.
            if (menuclass.changnameFlag == 1) {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesWindow(DishesEditorLoadRemark));
            } else {
                //获取备注二级标签
                var dishSecendListTmp = dishesApiClass.getDishRemark(menuclass.rcId, menuclass.tpids);

                if (dishSecendListTmp.Count > 0) {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesRcRemarkWindow(DishesEditorLoadRemark), dishSecendListTmp);
                } else {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new delegateDishesWindow(DishesEditorLoadRemark));
                }
            }

            #endregion

            #region 做法

            // The practice tab appears only when the line already carries order practices.
            // DishesPractice then fills DishesPracticeList from the catalog, and queding_Click
            // checks practices only when that list is non-empty. In the other case
            // PracticeEditTmpList is reset, so cancel and confirm send an empty practice list.
            if (menuclass.orderPractices.Count > 0) {
                txtbZf.Visibility = Visibility.Visible;
                DishesPractice(menuclass.dishesNo);
                LoadGridDishesPracticeControl(DishesPracticeList);
            } else {
                txtbZf.Visibility = Visibility.Collapsed;
                PracticeEditTmpList = new List<disheprice>();
            }
            #endregion

            #region 配料

            // Toppings apply only to whole quantities. A count of 2 prints as "2" and passes
            // IsInt, while 1.5 fails and keeps the topping tab collapsed. dishSecendList is filled
            // only inside this branch, and queding_Click's topping-group check runs only when it
            // is non-empty.
            if (Patterns.IsInt(menuclass.count.ToString())) {
                //备注标签
                dishSecendList = DishesMethodClass.setReportcategoryListsV2remarkgroups(BasicsStaticInformationClass.reportcategoryLists_V2, menuclass.rcId, menuclass.tpids);

                // getToppingBool on the dish's topping ids decides whether the topping tab is
                // shown and the ingredient control is built.
                if (DishesMethodClass.getToppingBool(menuclass.tpids)) {
                    txtbPL.Visibility = Visibility.Visible;
                    List<Toppings> toppingsList = new List<Toppings>();
                    Toppings toppingsTmp = new Toppings();
                    // The loop builds a new list, but each element is the same Toppings instance
                    // taken from menuclass.toppingsList. The Toppings object created before each
                    // assignment is replaced straight away.
                    foreach (var item in menuclass.toppingsList) {
                        toppingsTmp = new Toppings();
                        toppingsTmp = item;
                        toppingsList.Add(toppingsTmp);
                    }
                    // tgList is kept in a field because queding_Click applies its per-group
                    // selectflag and selectcount rules to whatever the user has picked.
                    tgList = BasicsStaticInformationClass.GetToppinggroupsList(menuclass);

                    LoadGridDishesIngredientControl(tgList, toppingsList);
                } else {
                    txtbPL.Visibility = Visibility.Collapsed;
                }
            } else {
                txtbPL.Visibility = Visibility.Collapsed;
            }
            #endregion
            //菜品没有配料时，隐藏配料相关选项
            if (menuclass.tpids.Count == 0) {
                chk_ZsIngredientDiscount.Visibility = Visibility.Hidden;

                chk_CancelFree.Visibility = Visibility.Hidden;
            }

        }
        /// <summary>
        /// This overload loads the generic remark control from the full remark type and item lists.
        /// Boxes are pre-checked from the line's remark, free text goes to remarkTemp, and
        /// detailStatus is passed along as the status flag.
        /// </summary>
        private void DishesEditorLoadRemark() {
            LoadGridRemarkControl(dishesApiClass.RemarkTypeList(), dishesApiClass.RemarkList(), menuclass.remark, menuclass.remarkTemp, menuclass.detailStatus);
        }
        /// <summary>
        /// This overload receives the label list that DishesEditorLoad fetched and queued through
        /// the typed delegate, together with the line's current remarks.
        /// </summary>
        private void DishesEditorLoadRemark(List<reportcategory> dishSecendListTmp) {
            LoadGridRemarkControl(dishSecendListTmp, menuclass.remark, menuclass.remarkTemp, menuclass.detailStatus);
        }
        /// <summary>
        /// 加载点菜备注控件（二级标签控件）
        /// </summary>
        /// <param name="dishSecendListTmp">备注二级标签数据</param>
        /// <param name="remarks">已存在的备注内容（判断打勾状态显示用）</param>
        /// <param name="remarktemps">已存在的其他备注内容</param>
        /// <param name="statusFlag">备注状态</param>
        private void LoadGridRemarkControl(List<reportcategory> dishSecendListTmp, string remarks, string remarktemps, int statusFlag) {
            //备注标签
            RcRemarksControl RemarkTmp = new RcRemarksControl(dishSecendListTmp, remarks, statusFlag, true);
            // Both loaders register their control under the same name "RemarkCtl" in grdremark.
            // queding_Click looks it up by that name and tests its type to learn which kind was
            // loaded. DishesEditorLoad queues just one loader per window, which matters because
            // WPF throws when a name is registered twice in one scope.
            grdremark.RegisterName("RemarkCtl", RemarkTmp);
            grdremark.Children.Add(RemarkTmp);

            // The free-text remark box is filled after the label control, from the line's stored
            // remarkTemp.
            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// 菜品做法加载
        /// </summary>
        /// <param name="dishesno">菜品编号</param>
        public void DishesPractice(string dishesno) {
            try {
                // The dish is looked up by number in setRequestsClass.dihsesListKd. If nothing is
                // found, or the lookup throws, DishesPracticeList keeps its previous value, which
                // is empty for a fresh window. On a match the field points at the model's own
                // practice list.
                var model = setRequestsClass.dihsesListKd.Where(o => o.dishesno == dishesno).FirstOrDefault();
                if (model != null) {
                    DishesPracticeList = new List<disheprice>();
                    DishesPracticeList = model.dishesPractices;
                }
            } catch (Exception) {

            }
        }

        /// <summary>
        /// 加载菜品做法控件
        /// </summary>
        /// <param name="JsonModellist">菜品做法</param>
        private void LoadGridDishesPracticeControl(List<disheprice> JsonModellist) {
            // The control receives the practice categories, this dish's practices and the
            // practices already on the order line. queding_Click reads it back as
            // gdZf.Children[0], so it has to stay the first child of gdZf.
            PracticesControl practiceCtl = new PracticesControl(BasicsStaticInformationClass.getpracticeCategoryCls, JsonModellist, menuclass.orderPractices);
            gdZf.Children.Add(practiceCtl);
        }

        /// <summary>
        /// 加载点菜备注控件
        /// </summary>
        /// <param name="JsonModellist">备注明细数据</param>
        /// <param name="remarks">已存在的备注内容（判断打勾状态显示用）</param>
        private void LoadGridRemarkControl(List<dictionaryTypeClass> JsonModelTypelist, List<dictionary> JsonModellist, string remarks, string remarktemps, int statusFlag) {
            //备注标签
            Remark = new RemarksControl(JsonModelTypelist, JsonModellist, remarks, statusFlag);
            // The generic control is also kept in the Remark field, but queding_Click reads it
            // back through the registered name instead of this field.
            grdremark.RegisterName("RemarkCtl", Remark);
            grdremark.Children.Add(Remark);

            setTxtbQtBzx(remarktemps);
        }

        /// <summary>
        /// 其他备注赋值
        /// </summary>
        /// <param name="remarktemps">其他备注</param>
        private void setTxtbQtBzx(string remarktemps) {
            // The stored free text is split on the full-width '；' and the pieces are joined with
            // no separator, so "a；b" shows as "ab". An empty string leaves the box empty.
            txtbQtBzx.Text = "";
            if (remarktemps != "") {
                string[] strArray = remarktemps.Split('；');
                for (int j = 0; j < strArray.Length; j++) {
                    txtbQtBzx.Text += strArray[j];
                }
            } else {
                txtbQtBzx.Text = "";
            }
        }

        #region 加载配料控件

        /// <summary>
        /// 加载配料控件
        /// </summary>
        /// <param name="toppinggroupsList">配料组</param>
        /// <param name="toppingsList">配料子项</param>
        private void LoadGridDishesIngredientControl(List<Toppinggroups> toppinggroupsList, List<Toppings> toppingsList) {
            // gdPL is cleared first so it holds exactly one ingredient control. queding_Click
            // reads that control as gdPL.Children[0] and takes its tList as the chosen toppings.
            ingredientCtl = new IngredientEditorControl(toppinggroupsList, toppingsList, menuclass);
            gdPL.Children.Clear();
            gdPL.Children.Add(ingredientCtl);
        }
        #endregion

        #endregion

        /// <summary>
        /// Shows the base-info grid and fills the name, price, quantity and weight boxes. It then
        /// sets which boxes are read-only, attaches or removes the weight box handlers depending on
        /// whether a scale is used, and decides where focus goes.
        /// </summary>
        private void txtbJcxx_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            this.txtBorderBackground(sender);

            //148155【PC3T/WP3EC-T】【支持一体机】【扫码点餐】结账后，选择打包菜品后，不支持键盘输入控制数量。
            calculator11.Visibility = Visibility.Visible;

            //不可改价的菜品显示原单价
            if (menuclass.changpriceflag == 0 && menuclass.isatwillpack == 0) {
                txtbTckCou.Text = menuclass.pricea.ToString();
            }
            //不可改菜名时显示原菜名和单价
            if (menuclass.changnameFlag == 0) {
                txtbCuknames.Text = menuclass.dishesname;//菜名
                txtbTckCou.Text = menuclass.pricea.ToString();//单价
            }

            // Quantity and price are filled only when their box is empty, so returning to this tab
            // keeps what the user typed. The weight block below uses the same test.
            if (txtbCous.Text == "") {
                txtbCous.Text = menuclass.count.ToString();  //菜数量
            }
            if (txtbTckCou.Text == "") {
                txtbTckCou.Text = menuclass.pricea.ToString();   //单价
            }

            // When weighingdishes is 0 and czCount is 0, the weight box stays blank, and
            // queding_Click then demands a weight. In every other case czCount is shown with three
            // decimals: 1.5 becomes "1.500" and 0 becomes "0.000".
            if (txtbCzCou.Text == "") {
                if (Public.weighingdishes == 0) {
                    if (menuclass.czCount == 0) {
                        txtbCzCou.Text = "";
                    } else {
                        txtbCzCou.Text = menuclass.czCount.ToString("F3");
                    }
                } else {
                    txtbCzCou.Text = menuclass.czCount.ToString("F3");
                }

                //当开启电子秤且需要称重，且标示有错误的时候
                if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1) {
                    String dnNames = Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 ? "千克" : Public.gElectronicScaleCls[0].weighdnname;
                    txtbCzCoukg.Text = new PelvaVia.Catering.Service.Operate.OperateService().WeightConvert(string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname, string.IsNullOrEmpty(dnNames) ? "千克" : dnNames, this.menuclass.czCount.ToString());
                    
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                        //重量文本框聚焦
                        System.Windows.Input.Keyboard.Focus(txtbCzCoukg);
                        //全选中
                        txtbCzCoukg.SelectAll();
                    }));
                } else {
                    //删除方法进来后，不能执行输入框聚焦
                    if (menuclass.changnameFlag == 0) {
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                            //焦点放到  
                            System.Windows.Input.Keyboard.Focus(txtbCzCou);
                            //全选中
                            txtbCzCou.SelectAll();
                        }));
                    }
                }
            }

            //不可改价时单价只读
            if (menuclass.changpriceflag == 0 && menuclass.isatwillpack == 0) {
                txtbTckCou.IsReadOnly = true;
                txtbTckCou.BorderThickness = new System.Windows.Thickness() { Bottom = 0, Left = 0, Right = 0, Top = 0 };

                txtbTckCou.LostFocus -= txtbTckCou_LostFocus;
                txtbTckCou.GotFocus -= txtbTckCou_GotFocus;
                txtbTckCou.TextChanged -= txtbTckCou_TextChanged;
                txtbTckCou.TouchDown -= TxtbTckCou_TouchDown;
            } else {
                txtbTckCou.IsReadOnly = false;
                txtbTckCou.BorderThickness = new System.Windows.Thickness() { Bottom = 1, Left = 0, Right = 0, Top = 0 };
                //可改价时单价获取焦点
                txtbTckCou.Focus();
                txtbTckCou.SelectAll();
            }

            //菜名可以修改时，菜名和单价都可编辑
            if (menuclass.changnameFlag == 0) {
                txtbCuknames.IsReadOnly = true;
                txtbCuknames.Focusable = false;
                txtbCuknames.BorderThickness = new System.Windows.Thickness() { Bottom = 0, Left = 0, Right = 0, Top = 0 };
            } else {
                txtbCuknames.IsReadOnly = false;
                txtbCuknames.BorderThickness = new System.Windows.Thickness() { Bottom = 1, Left = 0, Right = 0, Top = 0 };

                txtbTckCou.IsReadOnly = false;
                txtbTckCou.BorderThickness = new System.Windows.Thickness() { Bottom = 1, Left = 0, Right = 0, Top = 0 };
            }

            // For a weighed dish with a scale, txtbCzCou becomes a read-only 90-wide display that
            // txtbCzCoukg_TextChanged fills, and its input handlers are removed. Without a scale
            // it becomes a 130-wide editable box, with focus, validation, lost-focus and touch
            // handlers attached. Dishes that are not weighed hide the weight panel.
            if (menuclass.isNoWeighing == 1) {
                if (Public.IsOpenElectronicScale) {
                    panelCzkg.Visibility = Visibility.Visible;
                    if (Public.gElectronicScaleCls != null && Public.gElectronicScaleCls.Count > 0) {
                        txtbCzCoukgName.Text = new PelvaVia.Catering.Service.Operate.OperateService().GetUnit(string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname) ? "千克" : Public.gElectronicScaleCls[0].weighdnname);
                    }
                    txtbCz.Text = (string)Application.Current.TryFindResource("str_Statisticalweight");
                    txtbCzCou.Width = 90;
                    txtbCzCou.IsReadOnly = true;
                    txtbCzCou.Focusable = false;
                    txtbCzCou.BorderThickness = new Thickness() { Bottom = 0, Left = 0, Right = 0, Top = 0 };
                    txtbCzCou.GotFocus -= txtbCous_GotFocus;
                    txtbCzCou.TextChanged -= txtbCzCou_TextChanged;
                    txtbCzCou.LostFocus -= txtbCzCou_LostFocus;
                    txtbCzCou.TouchDown -= TxtbCous_TouchDown;
                    panelCz.Visibility = Visibility.Visible;
                } else {
                    panelCzkg.Visibility = Visibility.Collapsed;
                    txtbCz.Text = (string)Application.Current.TryFindResource("str_Weight");
                    txtbCzCou.Width = 130;
                    txtbCzCou.IsReadOnly = false;
                    txtbCzCou.Focusable = true;
                    txtbCzCou.BorderThickness = new Thickness() { Bottom = 1, Left = 0, Right = 0, Top = 0 };
                    txtbCzCou.GotFocus += txtbCous_GotFocus;
                    txtbCzCou.TextChanged += txtbCzCou_TextChanged;
                    txtbCzCou.LostFocus += txtbCzCou_LostFocus;
                    txtbCzCou.TouchDown += TxtbCous_TouchDown;
                    panelCz.Visibility = Visibility.Visible;
                }
            } else {
                panelCz.Visibility = Visibility.Collapsed;
            }

            // Of the content grids, only the base-info grid gdJc stays visible. The practice,
            // remark, topping and three give grids are collapsed.
            gdZf.Visibility = Visibility.Collapsed;

            gdJc.Visibility = Visibility.Visible;

            gdBz.Visibility = Visibility.Collapsed;
            gdPL.Visibility = Visibility.Collapsed;
            gdZs.Visibility = Visibility.Collapsed;
            gdqxzs.Visibility = Visibility.Collapsed;
            gdBkzs.Visibility = Visibility.Collapsed;

            //开启电子秤并且需要称重的时候
            if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1) {
                //重量 输入框聚焦
                txtbCzCoukg.Focus();
            } else {
                //重量 输入框聚焦
                txtbCzCou.Focus();
            }
        }

        /// <summary>
        /// 做法
        /// </summary>
        private void txtbZf_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            this.txtBorderBackground(sender);
            CheckVisibility(sender);
        }


        /// <summary>
        /// 备注菜谱
        /// </summary>
        private void txtbBz_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            this.txtBorderBackground(sender);
            CheckVisibility(sender);
        }

        /// <summary>
        /// Closes the popup keyboard and marks the clicked header Border as the active tab: white,
        /// with no bottom edge. Every other visible Border in the same parent StackPanel becomes
        /// grey with a full border. The method assumes the header's parent is a StackPanel, and a
        /// sender that is not a Border only closes the keyboard.
        /// </summary>
        private void txtBorderBackground(object sender) {
            CloseKeyboards();

            BrushConverter brushConverter = new BrushConverter();

            Border b = sender as Border;
            if (b != null) {
                b.Background = (Brush)brushConverter.ConvertFromString("White");
                b.BorderThickness = new Thickness() { Top = 1, Left = 1, Right = 1, Bottom = 0 };

                StackPanel stackPanel = b.Parent as StackPanel;

                for (int i = 0; i < stackPanel.Children.Count; i++) {
                    Border border = stackPanel.Children[i] as Border;
                    if (border != null) {
                        if (border.Visibility == Visibility.Visible) {
                            if (border != b) {
                                border.Background = (Brush)brushConverter.ConvertFromString("#f2f2f2");
                                border.BorderThickness = new Thickness() { Top = 1, Left = 1, Right = 1, Bottom = 1 };
                            }
                        }
                    }
                }
            }
        }


        //退出
        private void quxiao_Click(object sender, RoutedEventArgs e) {
            // Cancel raises OnSuccessed with PracticeEditTmpList, which is empty unless a confirm
            // got past the practice checks, and with the line's original toppings list. It then
            // closes with DialogResult false. HandleGive also calls this method with null args
            // when a give is refused.
            if (e != null) {
                e.Handled = true;
            }

            OnSuccessed(PracticeEditTmpList, menuclass.toppingsList);

            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e) {
            // Runs in order: the field-to-field hop, the scale gate, the delete shortcut,
            // quantity, name and weight checks, practice checks, topping checks with the callback,
            // copying values into dishesEditorFromcls, remark checks, and finally HandleGive. Any
            // failed check shows a toast and returns, so the window stays open.
            if (e != null) {
                e.Handled = true;
            }
            try {
                //支持点击下一项备注
                if (menuclass.changnameFlag == 1 || menuclass.changpriceflag == 1) {
                    if (txtbCuknames.IsFocused) {
                        txtbTckCou.Focus();
                        txtbTckCou.SelectAll();
                        return;
                    }

                    if (txtbTckCou.IsFocused) {
                        txtbCous.Focus();
                        txtbCous.SelectAll();
                        return;
                    }
                }

                // A weighed dish on a scale cannot be confirmed until at least one reading has
                // come in, meaning weightDoubleFrequency is 1 or more. Until then the click
                // returns with no message.
                if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1) {
                    //点击确定的时候，判断是否重复设置重量
                    if (weightDoubleFrequency < 1) {
                        //此时不触法确定操作
                        return;
                    }
                }

                //如果是删除按钮 就按照成功执行
                if (dishesEditorFromcls.statusflag != 1) {
                    if (Patterns.IsFloat(txtbCous.Text.ToString())) {
                        #region 营销活动限制可否购买菜品
                        //点菜模式为1或2时，校验捆绑菜品的数量
                        if (Public.choosedishesflag == 1 || Public.choosedishesflag == 2) {
                            if (menuclass.mealmarkflag == 1 && menuclass.mkGroups != null) {
                                var strError = "";
                                if (!DishesMethodClass.checkMealmarkDetail(getgdOrderlist, menuclass, double.Parse(txtbCous.Text) - menuclass.count, out strError)) {
                                    Toast.makeText(gdDishesEditor, strError).show();
                                    return;
                                }
                            }
                        }

                        #endregion

                        //餐牌名称
                        if (txtbCuknames.Text == "") {
                            Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Youhavententeredthedishname")).show();
                            return;
                        }
                        //菜品数量
                        if (double.Parse(txtbCous.Text) == 0) {
                            Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Thequantitycannotbe0")).show();
                            return;
                        }
                        if (double.Parse(txtbCous.Text) > 9999) {
                            Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Thenumbercannotexceed999")).show();
                            return;
                        }
                        if (menuclass.isNoWeighing == 1) {
                            // An empty weight box gives a "please enter the weight" toast when
                            // weighingdishes is 0. In every other mode it is treated as "0".
                            if (string.IsNullOrEmpty(txtbCzCou.Text)) {
                                if (Public.weighingdishes == 0) {

                                    txtbCzCou.Focus();
                                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleaseentertheweight")).show();
                                    return;
                                } else {
                                    txtbCzCou.Text = "0";
                                }
                            }

                            // The weight limit depends on the unit. An empty name or "斤" gives
                            // 500000, "千克" gives 1000, and any other unit name keeps 1000000. The
                            // toast shows the limit followed by the unit, for example "500000斤".
                            int limitValue = 1000000;
                            if (string.IsNullOrEmpty(menuclass.weighdnname)) {
                                limitValue = limitValue / 2;
                            } else {
                                if (menuclass.weighdnname == "斤") {
                                    limitValue = limitValue / 2;
                                } else if (menuclass.weighdnname == "千克") {
                                    limitValue = limitValue / 1000;
                                }
                            }

                            if (double.Parse(txtbCzCou.Text) > limitValue) {
                                Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Theweightcannotexceed1000"), limitValue + (string.IsNullOrEmpty(menuclass.weighdnname) ? "斤" : menuclass.weighdnname))).show();
                                return;
                            }
                        }

                        #region 验证做法
                        //添加验证特色做法数量 如果有做法
                        if (DishesPracticeList.Count > 0) {

                            PracticesControl practicectl = gdZf.Children[0] as PracticesControl;
                            if (practicectl != null) {
                                if (practicectl.CheckpracticeTmp.Count == 0) {
                                    Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1"))).show();
                                    return;
                                }
                                #region 验证普通做法数量
                                //存储做法
                                if (DishesPracticeList.Count(oo => oo.groupid != 99999) > 0) {
                                    int choicecount = 0;
                                    // Only categories that contain this dish's practices and have
                                    // choiceflag 1 are checked. choicetype 0 needs at least one
                                    // pick. Any other choicetype also needs at least one pick,
                                    // plus no more than selectcount when selectcount is above 0:
                                    // with selectcount 2, three picks are rejected, and
                                    // selectcount 0 sets no cap.
                                    foreach (var practiceCategoryClsTmp in BasicsStaticInformationClass.getpracticeCategoryCls) {

                                        if (DishesPracticeList.Count(oo => oo.groupid == practiceCategoryClsTmp.groupid) > 0) {
                                            //通知做法
                                            choicecount = 0;
                                            if (practiceCategoryClsTmp.choiceflag == 1) {
                                                //必选
                                                if (practiceCategoryClsTmp.choicetype == 0) {
                                                    foreach (KeyValuePair<disheprice, int> customer in practicectl.CheckpracticeTmp) {
                                                        if (customer.Value == practiceCategoryClsTmp.groupid) {
                                                            choicecount++;
                                                        }
                                                    }
                                                    //通知做法做法是否为空
                                                    if (choicecount < 1) {
                                                        Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit"), practiceCategoryClsTmp.practicetypename)).show();
                                                        return;
                                                    }
                                                } else {
                                                    //多选
                                                    foreach (KeyValuePair<disheprice, int> customer in practicectl.CheckpracticeTmp) {
                                                        if (customer.Value == practiceCategoryClsTmp.groupid) {
                                                            choicecount++;
                                                        }
                                                    }

                                                    if (choicecount < 1) {
                                                        Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit"), practiceCategoryClsTmp.practicetypename)).show();
                                                        return;
                                                    }

                                                    //判断选择的数量不能超过做法约束的数量
                                                    if (practiceCategoryClsTmp.selectcount > 0 && choicecount > practiceCategoryClsTmp.selectcount) {
                                                        Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("Practiceisnotallowedtoexceed"), practiceCategoryClsTmp.practicetypename, practiceCategoryClsTmp.selectcount)).show();
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                } else {
                                    if (practicectl.CheckpracticeTmp.Count < 1) {
                                        Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechoosethemethodbeforeyouconfirmit1"))).show();
                                        return;
                                    }
                                }

                                #endregion
                            }

                            // PracticeEditTmpList is rebuilt only after every practice check has
                            // passed, and it is what both OnSuccessed calls and quxiao_Click send.
                            PracticeEditTmpList.Clear();
                            foreach (var item in practicectl.CheckpracticeTmp) {
                                PracticeEditTmpList.Add(item.Key);
                            }
                        }
                        #endregion
                        #region 验证配料数量
                        // When the ingredient control exists, its tList replaces toppingsListTmp.
                        // When it does not, toppingsListTmp is still the line's original toppings
                        // list.
                        if (Patterns.IsInt(menuclass.count.ToString())) {

                            if (gdPL.Children.Count > 0) {
                                IngredientEditorControl ctrig = gdPL.Children[0] as IngredientEditorControl;
                                if (ctrig != null) {
                                    toppingsListTmp = ctrig.tList;
                                }
                            }

                            // Topping groups are checked only when the name is not editable and
                            // the dish has label data. If no group has selectflag 0 or 1, so every
                            // configured group is of another kind, the check passes.
                            if (menuclass.changnameFlag == 0 && dishSecendList.Count > 0) {
                                bool strFlag = false;
                                bool isConfigTopping = false;
                                for (int i = 0; i < tgList.Count; i++) {
                                    if (tgList[i].selectflag == 0 || tgList[i].selectflag == 1) {
                                        isConfigTopping = true;
                                        break;
                                    }
                                }
                                //当菜品只配置了不可选和隐藏的配料时，默认验证通过。
                                if (isConfigTopping) {
                                    for (int i = 0; i < tgList.Count; i++) {

                                        // A selectflag 0 group needs exactly selectcount chosen
                                        // toppings whose remarkid equals the group id. With
                                        // selectcount 2 and one pick, the count is 1, the toast
                                        // names the group, and the loop stops.
                                        if (tgList[i].selectflag == 0) {
                                            for (int j = 0; j < toppingsListTmp.Count; j++) {
                                                //判断当前有没有选择配料对应的配料项
                                                if (toppingsListTmp[j].remarkid == tgList[i].groupid) {
                                                    //移除一样的，判断是否和选项数量一致
                                                    if (toppingsListTmp.Where(t => t.remarkid == toppingsListTmp[j].remarkid).ToList().Count == tgList[i].selectcount) {
                                                        strFlag = true;
                                                        break;
                                                    } else {
                                                        strFlag = false;
                                                    }
                                                } else {
                                                    strFlag = false;
                                                }
                                            }
                                            if (strFlag) {
                                                continue;
                                            }
                                            Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechooseingredient"), tgList[i].remarktypename)).show();
                                            break;
                                        } else if (tgList[i].selectflag == 1) {
                                            //可选配料组至少要选择一项
                                            for (int j = 0; j < toppingsListTmp.Count; j++) {
                                                if (toppingsListTmp[j].remarkid == tgList[i].groupid) {
                                                    strFlag = true;
                                                    break;
                                                } else {
                                                    strFlag = false;
                                                }
                                            }

                                            if (!strFlag) {
                                                Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleasechooseingredient"), tgList[i].remarktypename)).show();
                                                break;
                                            }
                                        }
                                    }
                                } else {
                                    strFlag = true;
                                }
                                // The first failing group leaves strFlag false after its toast,
                                // and the method returns here without raising the callback.
                                if (!strFlag) {
                                    return;
                                }

                                // Toppings are sorted by order and then by tpno before they are
                                // sent. The callback fires at this point, before the remark checks
                                // and HandleGive below, so it can run even when one of those later
                                // checks returns and the window stays open.
                                toppingsListTmp = toppingsListTmp.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
                                OnSuccessed(PracticeEditTmpList, toppingsListTmp);
                            } else if (menuclass.changnameFlag == 1 && toppingsListTmp.Count > 0) {
                                toppingsListTmp = toppingsListTmp.OrderBy(t => t.order).ThenBy(t => t.tpno).ToList();
                                OnSuccessed(PracticeEditTmpList, toppingsListTmp);
                            } else {
                                OnSuccessed(PracticeEditTmpList, new List<Toppings>());
                            }
                        } else {
                            OnSuccessed(PracticeEditTmpList, new List<Toppings>());
                        }
                        #endregion

                        // Values are copied from the boxes. A price or quantity that double.Parse
                        // rejects throws into the catch below, and an empty weight is stored as 0.
                        dishesEditorFromcls.DisheschangName = txtbCuknames.Text;
                        dishesEditorFromcls.DisheschangPrice = double.Parse(txtbTckCou.Text);
                        dishesEditorFromcls.count = double.Parse(txtbCous.Text);
                        dishesEditorFromcls.czcount = double.Parse(string.IsNullOrEmpty(txtbCzCou.Text) ? "0" : txtbCzCou.Text);

                        #region 获取备注
                        RemarksControl Remark;
                        dishesEditorFromcls.remark = "";
                        // The generic control is read when the name is editable or a
                        // RemarksControl is registered, and the RcRemarksControl is read
                        // otherwise. In both cases privateDengJiaoFlag 1 sets dishesstatus to 1,
                        // and any other value sets it to 0.
                        if (menuclass.changnameFlag == 1 || grdremark.FindName("RemarkCtl") as RemarksControl != null) {
                            //备注标签
                            Remark = grdremark.FindName("RemarkCtl") as RemarksControl;
                            if (Remark != null) {
                                if (Remark.privateDengJiaoFlag == 1) {
                                    dishesEditorFromcls.dishesstatus = 1;
                                } else {
                                    dishesEditorFromcls.dishesstatus = 0;
                                }

                                // Splitting on '；' and joining again with '；' keeps the same
                                // pieces in the same order, so "a；b" stays "a；b".
                                string[] strArray = Remark.privateSelectedRemark.Split('；');
                                for (int j = 0; j < strArray.Length; j++) {
                                    if (dishesEditorFromcls.remark == "") {
                                        dishesEditorFromcls.remark += strArray[j].ToString();
                                    } else {
                                        //添加规则为前面是 厚切+自己输入文字，则厚切要加符号分隔，否则影响服务端备注解析
                                        dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + strArray[j].ToString();
                                    }

                                }
                            }
                        } else {
                            RcRemarksControl RemarkTmp = grdremark.FindName("RemarkCtl") as RcRemarksControl;
                            if (RemarkTmp != null) {
                                if (RemarkTmp.privateDengJiaoFlag == 1) {
                                    dishesEditorFromcls.dishesstatus = 1;
                                } else {
                                    dishesEditorFromcls.dishesstatus = 0;
                                }

                                // Each label group is checked against the ticked remarks by group
                                // id. selectflag 0 needs exactly selectcount picks and selectflag
                                // 1 needs exactly one, so two picks in a selectflag 1 group are
                                // rejected. Groups with other flags are not checked.
                                int count = 0;
                                foreach (var item in RemarkTmp.dishSecend.remarkgroups) {
                                    count = 0;
                                    if (item.selectflag == 0) {
                                        foreach (KeyValuePair<Remarks, int> customer in RemarkTmp.CheckRemarksTmp) {
                                            if (customer.Value == item.groupid) {
                                                count++;
                                            }
                                        }
                                        if (count == item.selectcount) {
                                            continue;
                                        } else {
                                            Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleaseselectremark"), item.remarktypename)).show();
                                            return;
                                        }
                                    } else if (item.selectflag == 1) {
                                        foreach (KeyValuePair<Remarks, int> customer in RemarkTmp.CheckRemarksTmp) {
                                            if (customer.Value == item.groupid) {
                                                count++;
                                            }
                                        }
                                        if (count != 1) {
                                            Toast.makeText(gdDishesEditor, string.Format((string)Application.Current.TryFindResource("str_Pleaseselectremark"), item.remarktypename)).show();
                                            return;
                                        }
                                    }
                                }

                                // The ticked remark names are joined with '；' in the order
                                // CheckRemarksTmp enumerates them.
                                foreach (KeyValuePair<Remarks, int> customer in RemarkTmp.CheckRemarksTmp) {
                                    if (dishesEditorFromcls.remark == "") {
                                        dishesEditorFromcls.remark += customer.Key.dnname;
                                    } else {
                                        //添加规则为前面是 厚切+自己输入文字，则厚切要加符号分隔，否则影响服务端备注解析
                                        dishesEditorFromcls.remark = dishesEditorFromcls.remark + "；" + customer.Key.dnname;
                                    }

                                }
                            }
                        }

                        // remarkTemp is written only when the box has text. A cleared box leaves
                        // the empty value set by DishesEditorLoad.
                        if (txtbQtBzx.Text != "") {
                            dishesEditorFromcls.remarkTemp = txtbQtBzx.Text;
                        }

                        #endregion

                        // HandleGive runs last. When it returns false, the window either stays
                        // open or has already been closed through quxiao_Click.
                        if (!HandleGive()) {
                            return;
                        }

                        this.DialogResult = true;
                        this.Close();
                    } else {
                        Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleasefillinthecorrectquantity")).show();
                        return;
                    }
                } else {
                    this.DialogResult = true;
                    this.Close();
                }

            } catch (Exception) {
                WpfPos.MsgBox msgBox = new WpfPos.MsgBox((string)Application.Current.TryFindResource("str_Systemnote"), (string)Application.Current.TryFindResource("str_Thesettingitemformatisincorrect"), MsgBoxButton.OK, MsgBoxImage.Question) {
                    Owner = this,
                    ShowInTaskbar = false,
                };
                msgBox.ShowDialog();
            }
        }

        #region 赠送赠项与取消赠送赠项
        /// <summary>
        /// Which panel is visible decides the action: gdZs gives the line, and gdqxzs cancels an
        /// existing give. When neither is visible the line's give fields are left as they are and
        /// the method returns true.
        /// </summary>
        private bool HandleGive() {
            if (gdZs.Visibility == Visibility.Visible) {
                // The reason is zsly followed by the trimmed custom text. When both are empty and
                // reasons are required, a reminder is shown and the method returns false.
                if (String.IsNullOrEmpty(zsly + txtRemark.Text.Trim()) && Public.IsRequiredReason) {
                    new SimpleReminder(((string)Application.Current.TryFindResource("str_Nochoosethereasonofgiftgiving")), 2).ShowDialog();
                    return false;
                }

                // The amount check sees the table's existing dishes, converted from
                // tableInfoList[0].orderDishesList, followed by the getgdOrderlist passed to the
                // constructor.
                List<MenuClass> getgdOrderTmplist = new List<MenuClass>();
                foreach (getMenuByTableMenuListItem item in setRequestsClass.tableInfoList[0].orderDishesList) {
                    getgdOrderTmplist.Add(dishesApiClass.getMenuByTableMenuListItemToMenuClass(item));
                }
                foreach (var item in getgdOrderlist) {
                    getgdOrderTmplist.Add(item);
                }

                AuthorizationRequestsClass authorizationReturnsCls;
                // The check gets the given quantity from txtbZSDjCou, the line's weight, whether
                // authorization already happened, and the ingredient-discount choice. A refusal
                // cancels the whole editor through quxiao_Click.
                if (!PelvaVia.Catering.UIs.PublicForms.PublicClass.CheckTheAmountOfGiveControl(menuclass, getgdOrderTmplist, double.Parse(txtbZSDjCou.Text), menuclass.czCount, AuthorizationFlag == 1, chk_ZsIngredientDiscount.IsChecked.Value, out authorizationReturnsCls, 0, 0)) {
                    this.quxiao_Click(null, null);
                    return false;
                }

                // When the check itself returns an authorization, AuthorizationFlag becomes 1 and
                // its accreditNo is copied into AuthorizationReturnsCls, which is created first if
                // it is null.
                if (authorizationReturnsCls != null) {
                    AuthorizationFlag = 1;
                    if (AuthorizationReturnsCls == null) {
                        AuthorizationReturnsCls = new AuthorizationRequestsClass();
                    }
                    AuthorizationReturnsCls.accreditNo = authorizationReturnsCls.accreditNo;
                }

                // Giving sets IsGive to 1, or to 2 when the ingredient discount is ticked, and
                // stores the reason. grantUser is the authorizer's accreditNo when
                // AuthorizationFlag is 1 and the logged-in user's number otherwise.
                menuclass.IsGive = 1;
                menuclass.freeflag = 1;
                menuclass.freememo = zsly + txtRemark.Text.Trim();
                if (AuthorizationFlag == 1) {
                    menuclass.grantUser = AuthorizationReturnsCls.accreditNo;
                } else {
                    menuclass.grantUser = Public.LoginNo;
                }

                if (chk_ZsIngredientDiscount.IsChecked.Value) {
                    menuclass.IsGive = 2;
                }
            } else if (gdqxzs.Visibility == Visibility.Visible) {
                if (chk_CancelFree.IsChecked.Value) {
                    menuclass.IsGive = 0;
                } else {
                    menuclass.IsGive = 3;
                }
                menuclass.freeflag = 0;
                menuclass.freememo = "";
                menuclass.grantUser = "";
            }

            return true;
        }
        #endregion

        #region 删除按钮操作
        /// <summary>
        /// 删除按钮操作
        /// </summary>
        private void deleteBtn_Click(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            // Delete goes through queding_Click so that it shares its closing path. The field hop
            // and the scale gate at the top of queding_Click run before the statusflag test and
            // can still stop the delete.
            dishesEditorFromcls.statusflag = 1;
            queding_Click(null, null);
        }
        #endregion

        #region 焦点
        /// <summary>
        /// The box that got focus becomes se, the calculator's target. Re-focusing and select-all
        /// are queued at Background priority so they run after the focus change has finished, and
        /// the calculator is made visible.
        /// </summary>
        private void txtbCous_GotFocus(object sender, RoutedEventArgs e) {
            try {
                se = sender as TextBox;
                if (se != null) {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                        if (se != null) {
                            System.Windows.Input.Keyboard.Focus(se);
                            se.SelectAll();
                        }
                    }));
                    calculator11.Visibility = Visibility.Visible;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 输入框加载数字
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">返回类型</param>
        private void calculator1_NumClick(object sender, CalculatorArgs e) {
            // Calculator keys always edit se. They do nothing when no box has been recorded or the
            // key sends empty text.
            try {
                if (se == null) {
                    return;
                }

                //当前输入框光标位置
                int caretIndex;

                string strNum = e.Num;
                if (string.IsNullOrEmpty(strNum)) {
                    return;
                }

                CalculatorKeyType keyType = e.KeyType;
                switch (keyType) {
                    case CalculatorKeyType.Num:
                    case CalculatorKeyType.Point:
                        // A digit or point replaces the selection or is inserted at the caret.
                        // "12" with the caret at 1 plus "5" gives "152" with the caret at 2, and
                        // "00" there gives "1002" with the caret at 3. After a replacement the
                        // caret is first placed at the selection start and then moved to the end
                        // by the queued call.
                        caretIndex = se.SelectionStart;
                        if (se.SelectedText.Length > 0) {
                            se.Text = se.Text.Substring(0, caretIndex) + strNum + se.Text.Substring(caretIndex + se.SelectedText.Length);

                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => {
                                System.Windows.Input.Keyboard.Focus(se);
                                //光标覆盖到最后
                                se.Select(se.Text.Length, 0);
                            }));
                        } else {
                            se.Text = se.Text.Substring(0, caretIndex) + strNum + se.Text.Substring(caretIndex);
                            if (strNum.Equals("00")) {
                                caretIndex = caretIndex + strNum.Length;
                            } else {
                                caretIndex++;
                            }
                        }

                        se.Focus();
                        se.Select(caretIndex, 0);
                        break;
                    // With a selection, delete removes it and leaves the caret at the selection
                    // start. Without one, it removes the character before the caret: "152" with
                    // the caret at 2 becomes "12" with the caret at 1. At position 0 with no
                    // selection nothing changes.
                    case CalculatorKeyType.Delete:
                        caretIndex = se.SelectionStart;
                        var selectedTextLength = se.SelectedText.Length > 0 ? caretIndex : caretIndex - 1;

                        if (caretIndex != 0 || se.SelectedText.Length > 0) {
                            se.Text = se.Text.Substring(0, selectedTextLength) + se.Text.Substring(caretIndex + se.SelectedText.Length);

                            se.Focus();
                            se.Select(selectedTextLength, 0);
                        }
                        break;
                    case CalculatorKeyType.DeleteAll:
                        se.Text = "";
                        break;
                    // OK moves focus to the confirm button only when se holds a number. It does
                    // not confirm the edit.
                    case CalculatorKeyType.OK: {
                            if (!CheckNum(se.Text)) {
                                return;
                            }
                            //焦点跳到确定按钮
                            queding.Focus();
                        }
                        break;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// “确定”按钮点击事件
        /// </summary>
        private void calculator11_SubmitClick(object sender, EventArgs e) {
            // Submit and close behave the same way. se must hold a number, and focus goes to the
            // confirm button only when the name is not editable, so the user can keep moving
            // between the name and price boxes.
            try {
                if (!CheckNum(se.Text)) {
                    return;
                }
                //不可修改菜名时，焦点跳到确定按钮
                if (menuclass.changnameFlag == 0) {
                    //焦点跳到确定按钮
                    queding.Focus();
                }
            } catch (Exception) {
            }

        }

        /// <summary>
        /// “下一步”按钮点击事件;
        /// 小键盘上的下一步按钮，跳转到确定按钮
        /// </summary>
        private void calculator11_CloseClick(object sender, EventArgs e) {
            try {

                if (!CheckNum(se.Text)) {
                    return;
                }
                //不可修改菜名时，焦点跳到确定按钮
                if (menuclass.changnameFlag == 0) {
                    //焦点跳到确定按钮
                    queding.Focus();
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Tests the text of se with Patterns.IsFloat and shows a toast when it is not a number. An
        /// exception counts as a failed check.
        /// </summary>
        private bool CheckNum(string strNum) {
            try {
                if (!Patterns.IsFloat(se.Text)) {
                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleaseenterthenumber")).show();
                    return false;
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }
        #endregion

        #region 设置重量
        /// <summary>
        /// Every change re-checks the weight. Text that is not an unsigned number is cleared with a
        /// toast. Text that fails IsMoney3 loses its last character and the caret goes to the end,
        /// and the new Text raises this handler again, which re-checks the shortened value.
        /// </summary>
        private void txtbCzCou_TextChanged(object sender, TextChangedEventArgs e) {
            if (!string.IsNullOrEmpty(txtbCzCou.Text.ToString().Trim())) {
                if (!Patterns.IsNumberNoSign(txtbCzCou.Text.ToString().Trim())) {
                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectweight")).show();
                    txtbCzCou.Text = "";
                    return;
                }

                if (!ValidateUtil.IsMoney3(txtbCzCou.Text.ToString().Trim()) && txtbCzCou.Text.Length >= 1) {
                    txtbCzCou.Text = (txtbCzCou.Text.ToString().Trim()).Remove(Math.Max(txtbCzCou.Text.Trim().Length - 1, 0));
                    //光标到插
                    txtbCzCou.Select(txtbCzCou.Text.Length, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// Quantity follows the same rules, except that a line with toppings accepts only whole
        /// numbers: typing "2." turns it back into "2" with a toast. Lines without toppings are
        /// checked with IsMoney2 instead.
        /// </summary>
        private void txtbCous_TextChanged(object sender, TextChangedEventArgs e) {
            if (!string.IsNullOrEmpty(txtbCous.Text.ToString().Trim())) {
                if (!Patterns.IsNumberNoSign(txtbCous.Text.ToString().Trim())) {
                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_PleaseenterthecorrectNum")).show();
                    txtbCous.Text = "";
                    return;
                }

                //带配料不能输入小数
                if (menuclass.toppingsList.Count > 0) {
                    if (!Patterns.IsInt(txtbCous.Text.ToString()) && txtbCous.Text.Length >= 1) {
                        txtbCous.Text = (txtbCous.Text.ToString()).Remove(txtbCous.Text.Length - 1);
                        //光标到插
                        txtbCous.Select(txtbCous.Text.Length, 0);
                        Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient")).show();
                        return;
                    }
                } else if (!ValidateUtil.IsMoney2(txtbCous.Text.ToString().Trim()) && txtbCous.Text.Length >= 1) {
                    txtbCous.Text = (txtbCous.Text.ToString().Trim()).Remove(Math.Max(txtbCous.Text.Trim().Length - 1, 0));
                    //光标到插
                    txtbCous.Select(txtbCous.Text.Length, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// se keeps pointing at the weight box after it loses focus, so calculator keys pressed
        /// next still edit it.
        /// </summary>
        private void txtbCzCou_LostFocus(object sender, RoutedEventArgs e) {
            try {
                se = sender as TextBox;
            } catch (Exception) {
            }
        }
        #endregion
        #region 设置单价
        /// <summary>
        /// Price follows the same rules as quantity: whole numbers only when the line has toppings,
        /// and IsMoney2 otherwise.
        /// </summary>
        private void txtbTckCou_TextChanged(object sender, TextChangedEventArgs e) {
            if (!string.IsNullOrEmpty(txtbTckCou.Text.ToString().Trim())) {
                if (!Patterns.IsNumberNoSign(txtbTckCou.Text.ToString().Trim())) {
                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectunitprice")).show();
                    txtbTckCou.Text = "";
                    return;
                }

                //带配料不能输入小数
                if (menuclass.toppingsList.Count > 0) {
                    if (!Patterns.IsInt(txtbTckCou.Text.ToString()) && txtbTckCou.Text.Length >= 1) {
                        txtbTckCou.Text = (txtbTckCou.Text.ToString()).Remove(txtbTckCou.Text.Length - 1);
                        //光标到插
                        txtbTckCou.Select(txtbTckCou.Text.Length, 0);
                        Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_NoDecimalInputIsAllowedForDishesWithIngredient")).show();
                        return;
                    }
                } else if (!ValidateUtil.IsMoney2(txtbTckCou.Text.ToString().Trim()) && txtbTckCou.Text.Length >= 1) {
                    txtbTckCou.Text = (txtbTckCou.Text.ToString().Trim()).Remove(Math.Max(txtbTckCou.Text.Trim().Length - 1, 0));
                    //光标到插
                    txtbTckCou.Select(txtbTckCou.Text.Length, 0);
                    return;
                }
            }
        }

        //单价输入框聚焦时选中全部内容
        private void txtbTckCou_GotFocus(object sender, RoutedEventArgs e) {
            // Unlike the quantity handler, this uses the synchronous Invoke, so the handler waits
            // until the queued focus and select-all have run at Background priority.
            try {
                se = sender as TextBox;
                //同步调用
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                    System.Windows.Input.Keyboard.Focus(se);
                    se.SelectAll();
                }));
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Keeps se on the price box after focus leaves it, so the calculator still edits the
        /// price.
        /// </summary>
        private void txtbTckCou_LostFocus(object sender, RoutedEventArgs e) {
            try {
                se = sender as TextBox;
            } catch (Exception) {
            }
        }
        #endregion

        /// <summary>
        /// Tags the free-remark box through Uid: "0" when the full keyboard setting is on and "1"
        /// otherwise.
        /// </summary>
        private void txtbQtBzx_GotFocus(object sender, RoutedEventArgs e) {
            TextBox textbox = sender as TextBox;
            if (Public.isFullKeyboard) {
                textbox.Uid = "0";
            } else {
                textbox.Uid = "1";
            }
        }

        #region 日志记录
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="content">日志内容</param>
        private void WriteLog(string content) {
            PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api.WriteLog((string)Application.Current.TryFindResource("str_Editinginterfaceofnoorderdish"), content);
        }
        #endregion

        #region 键盘
        /// <summary>
        /// 打开键盘
        /// </summary>
        private void OpenKeyboards(TextBox tb) {
            // Does nothing when the full keyboard setting is on. Closing and then reopening
            // re-anchors the popup under tb, and StaysOpen is true only while tb has keyboard
            // focus.
            if (Public.isFullKeyboard) {
                return;
            }
            popupKeyboards.IsOpen = false;
            popupKeyboards.PlacementTarget = tb;
            focusedTextBox = tb;
            popupKeyboards.IsOpen = true;

            //使虚拟键盘从一个文本框转换到另一个文本框后依然为打开状态  
            if (tb.IsKeyboardFocused == true) {
                popupKeyboards.StaysOpen = true;
            } else {
                popupKeyboards.StaysOpen = false;
            }
        }

        /// <summary>
        /// 关闭键盘
        /// </summary>
        private void CloseKeyboards() {
            // Closes the popup only when it has been created and the full keyboard setting is off.
            if (!Public.isFullKeyboard) {
                if (popupKeyboards != null) {
                    popupKeyboards.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// 创建键盘                                                                  
        /// </summary>
        private void CreateKeyboards(TextBox textBox) {
            // Builds a popup that slides open below its target, with a KeyBoards bound to textBox
            // whose Close event calls CloseKeyboards. It is added to WindowShowDialog so that it
            // is part of the window, and Window_Unloaded clears it.
            popupKeyboards = new Popup();
            popupKeyboards.AllowsTransparency = true;
            popupKeyboards.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popupKeyboards.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popupKeyboards.IsOpen = false;
            KeyBoards KeyBoards = new KeyBoards(textBox);
            KeyBoards.Close += new KeyBoards.CloseHandler(KeyBoards_Close);
            popupKeyboards.Child = KeyBoards;//此方法将虚拟键盘添加到popup中
            this.WindowShowDialog.Children.Add(popupKeyboards);
        }

        private void KeyBoards_Close() {
            CloseKeyboards();
        }

        //弹出键盘的调用
        private void TextBox_PreviewMouseUp(object sender, RoutedEventArgs e) {
            (sender as TextBox).Focus();
            // A fresh popup is built whenever none exists or the current one is closed, because
            // KeyBoards receives its target text box when it is constructed. It is then opened
            // under the tapped box.
            if (!Public.isFullKeyboard) {
                if (popupKeyboards == null || popupKeyboards.IsOpen == false) {//判断虚拟键盘是否已打开，如果没有初始化，为了减少资源消耗，所以不需要创建时就初始化，而是在使用的时候才初始化的。
                    CreateKeyboards(sender as TextBox);
                }
                OpenKeyboards(sender as TextBox);
            }
        }

        //失去焦点
        private void Text_LostFocus(object sender, RoutedEventArgs e) {
            CloseKeyboards();
        }

        /// <summary>
        /// 界面加载完成以后焦点放到数量框上
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The scale event is subscribed only for weighed dishes while the scale is switched
            // on. Window_Unloaded unsubscribes under the same condition, and the two conditions
            // have to stay identical.
            if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1) {
                PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent += ServiceWindow_DoGetWeightWorkEvent;
            }

            // An editable name gets focus and the popup keyboard at once. For other lines,
            // _editMode "1" focuses the weight box of a weighed dish, and every other case focuses
            // the quantity box.
            if (menuclass.changnameFlag == 1) {
                txtbCuknames.Focus();
                txtbCuknames.SelectAll();
                TextBox_PreviewMouseUp(txtbCuknames, null);
            } else {
                //添加订单菜品时，称重菜聚焦重量框
                if (_editMode == "1") {
                    if (menuclass.isNoWeighing == 1) {
                        txtbCzCou.Focus();
                        txtbCzCou.SelectAll();
                    } else {
                        txtbCous.Focus();
                        txtbCous.SelectAll();
                    }
                } else {
                    //数量 输入框聚焦
                    txtbCous.Focus();
                    txtbCous.SelectAll();
                }
            }

            //编辑菜品单价获取焦点
            if (menuclass.changnameFlag == 0) {
                if (menuclass.isNoWeighing == 0) {
                    if (menuclass.changpriceflag == 1) {
                        txtbTckCou.Focus();
                        txtbTckCou.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// 电子秤的事件方法
        /// </summary>
        /// <param name="data">电子秤返回信息</param>
        private void ServiceWindow_DoGetWeightWorkEvent(string[] data) {
            // Scale data is queued onto the window's dispatcher so the text boxes are updated on
            // the UI thread. data[0] "0" means failure, with an optional message in data[1];
            // otherwise data[1] holds the weight and data[2] a bool text.
            this.Dispatcher.BeginInvoke(new Action(() => {
                //称重失败
                if (data[0] == "0") {
                    if (!string.IsNullOrEmpty(data[1])) {
                        Toast.makeText(gdDishesEditor, data[1]).show();
                    }
                    txtbCzCoukg.Text = "";
                    return;
                }

                if (!string.IsNullOrEmpty(data[1])) {
                    txtbCzCoukg.Text = data[1];

                    // Each non-empty reading adds 1 to the counter that queding_Click tests.
                    // data[2] "true" jumps it to 100, and once it passes 200 it restarts at 1, so
                    // the 201st plain reading sets it to 1 and it stays positive.
                    weightDoubleFrequency++;

                    //需要保持称重画面时，直接允许确定
                    if (bool.Parse(data[2])) {
                        weightDoubleFrequency = 100;
                    }

                    if (weightDoubleFrequency > 200) {
                        weightDoubleFrequency = 1;
                    }
                }
            }));
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e) {
            // Unsubscribes from the scale, drops references, and clears the remark grid and the
            // host of the keyboard popup. Any exception during cleanup is swallowed.
            try {
                if (Public.IsOpenElectronicScale && menuclass.isNoWeighing == 1) {
                    PublicClass.ElectronicScaleCls.DoGetWeightWorkEvent -= ServiceWindow_DoGetWeightWorkEvent;
                }

                menuclass = null;
                se = null;

                DishesPracticeList = null;

                Remark = null;
                grdremark.Children.Clear();
                //键盘
                popupKeyboards = null;
                focusedTextBox = null;

                WindowShowDialog.Children.Clear();
            } catch (Exception) {
            }
        }

        #endregion
        /// <summary>
        /// 根据【称重单位】自动转换重量
        /// </summary>
        private void txtbCzCoukg_TextChanged(object sender, TextChangedEventArgs e) {
            // The scale weight box uses the same filters as txtbCzCou. Its value is then converted
            // from the scale's unit (default "千克") into the dish's unit (default "斤") and written
            // into the read-only txtbCzCou that queding_Click parses. Clearing this box also
            // clears txtbCzCou.
            if (!string.IsNullOrEmpty(txtbCzCoukg.Text.ToString().Trim())) {
                if (!Patterns.IsNumberNoSign(txtbCzCoukg.Text.ToString().Trim())) {
                    Toast.makeText(gdDishesEditor, (string)Application.Current.TryFindResource("str_Pleaseenterthecorrectweight")).show();
                    txtbCzCoukg.Text = "";
                    return;
                }

                if (!ValidateUtil.IsMoney3(txtbCzCoukg.Text.ToString().Trim()) && txtbCzCoukg.Text.Length >= 1) {
                    txtbCzCoukg.Text = (txtbCzCoukg.Text.ToString().Trim()).Remove(Math.Max(txtbCzCoukg.Text.Trim().Length - 1, 0));
                    //光标到插
                    txtbCzCoukg.Select(txtbCzCoukg.Text.Length, 0);
                    return;
                }
                //电子秤单位换算成菜品称重单位
                txtbCzCou.Text = new PelvaVia.Catering.Service.Operate.OperateService().WeightConvert(Public.gElectronicScaleCls == null || Public.gElectronicScaleCls.Count == 0 || string.IsNullOrEmpty(Public.gElectronicScaleCls[0].weighdnname) ? "千克" : Public.gElectronicScaleCls[0].weighdnname,
                    string.IsNullOrEmpty(this.menuclass.weighdnname) ? "斤" : this.menuclass.weighdnname, txtbCzCoukg.Text);
            } else {
                txtbCzCou.Text = "";
            }
        }

        /// <summary>
        /// 配料选择
        /// </summary>
        private void txtbPL_MouseDown(object sender, RoutedEventArgs e) {
            // The topping header works like the other tabs: it marks itself active, then shows
            // gdPL and hides the calculator.
            if (e != null) {
                e.Handled = true;
            }
            this.txtBorderBackground(sender);
            CheckVisibility(sender);
        }
        /// <summary>
        /// 检验切换标签时，是否显示内容到界面
        /// </summary>
        private void CheckVisibility(object sender) {
            // Every tab switch hides the calculator. The matching grid is shown, while "txtbZs"
            // collapses every content grid so that txtbZs_MouseDown can pick which give panel to
            // show. A header name that matches no branch leaves the grids as they were.
            Border border = sender as Border;

            //150273 【开源版】餐饮终端点单，WIN10的PC，选择需要称重的菜品，在电子秤称重时切换至其他标签，此时显示内容为其他标签，但此时保存，仍按照菜品所属称重单位保存称重结果
            calculator11.Visibility = Visibility.Hidden;

            if (border.Name == "txtbBz") {
                gdZs.Visibility = Visibility.Collapsed;
                gdqxzs.Visibility = Visibility.Collapsed;
                gdBkzs.Visibility = Visibility.Collapsed;
                gdPL.Visibility = Visibility.Collapsed;
                gdJc.Visibility = Visibility.Collapsed;
                gdZf.Visibility = Visibility.Collapsed;
                gdBz.Visibility = Visibility.Visible;
            } else if (border.Name == "txtbZf") {
                gdZs.Visibility = Visibility.Collapsed;
                gdqxzs.Visibility = Visibility.Collapsed;
                gdBkzs.Visibility = Visibility.Collapsed;
                gdPL.Visibility = Visibility.Collapsed;
                gdJc.Visibility = Visibility.Collapsed;
                gdZf.Visibility = Visibility.Visible;
                gdBz.Visibility = Visibility.Collapsed;
            } else if (border.Name == "txtbPL") {
                gdZs.Visibility = Visibility.Collapsed;
                gdqxzs.Visibility = Visibility.Collapsed;
                gdBkzs.Visibility = Visibility.Collapsed;
                gdPL.Visibility = Visibility.Visible;
                gdJc.Visibility = Visibility.Collapsed;
                gdZf.Visibility = Visibility.Collapsed;
                gdBz.Visibility = Visibility.Collapsed;
            } else if (border.Name == "txtbZs") {
                gdZs.Visibility = Visibility.Collapsed;
                gdqxzs.Visibility = Visibility.Collapsed;
                gdBkzs.Visibility = Visibility.Collapsed;
                gdPL.Visibility = Visibility.Collapsed;
                gdJc.Visibility = Visibility.Collapsed;
                gdZf.Visibility = Visibility.Collapsed;
                gdBz.Visibility = Visibility.Collapsed;
            }
        }

        #region 触碰

        /// <summary>
        /// 价格获得焦点
        /// </summary>
        private void TxtbTckCou_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 数量获得焦点
        /// </summary>
        private void TxtbCous_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void TxtbCuknames_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        private void TxtbQtBzx_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// 赠送赠项
        /// </summary>
        private void txtbZs_MouseDown(object sender, RoutedEventArgs e) {
            // The give tab shows one of three panels. gdBkzs appears when isfreegift is 0 and
            // gdqxzs when the line is already given. Otherwise the give form is filled, and gdZs
            // is shown once permission is settled.
            try {
                if (e != null) {
                    e.Handled = true;
                }
                //当输入其他备注再切换到赠送时，不会清空备注信息。
                txtBorderBackground(sender);
                CheckVisibility(sender);
                if (menuclass.isfreegift == 0) {
                    gdBkzs.Visibility = Visibility.Visible;
                } else {
                    //赠送赠项菜和取消赠送赠项菜
                    if (menuclass.freeflag == 1) {
                        gdqxzs.Visibility = Visibility.Visible;
                    } else {
                        // The stored authorization is cleared so an earlier one cannot be reused.
                        // The quantity offered is count plus TuiCount: count 2 with TuiCount 1
                        // shows "3".
                        AuthorizationReturnsCls = null;
                        txtbZSName.Text = menuclass.dishesname;
                        txtbZSName.Tag = menuclass.dishesNo;
                        txtbZSDjCou.Text = (menuclass.count + menuclass.TuiCount).ToString();
                        txtbZSUnit.Text = menuclass.dnname;
                        if (menuclass.isNoWeighing == 1) {
                            txtbZS_zl.Text = menuclass.czCount.ToString() + menuclass.dnname;
                        }

                        //赠送赠项备注
                        LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));


                        if (menuclass.freeflag == 0) {
                            // When reasons are optional, the reason buttons and the custom-text
                            // area are collapsed.
                            if (!PelvaVia.Catering.Commons.Public.IsRequiredReason) {
                                WPgdZs.Visibility = Visibility.Collapsed;
                                SPtxt.Visibility = Visibility.Collapsed;
                            }
                            // Giving is allowed without a prompt when the dish needs no
                            // authorization or the user holds "Give". Otherwise the authorization
                            // dialog decides, and a refusal closes the whole editor with
                            // DialogResult false.
                            if (menuclass.givenoauthorize == 1 || APICommons.ValidatePrivilege("Give")) {
                                AuthorizationFlag = 0;
                                gdZs.Visibility = Visibility.Visible;
                            } else if (Authorizations(1, tableno, menuclass.billdetailedid, "Give", 1)) {
                                AuthorizationFlag = 1;
                                gdZs.Visibility = Visibility.Visible;
                            } else {
                                this.DialogResult = false;
                                this.Close();
                            }
                        } else {
                            AuthorizationFlag = 0;
                            gdZs.Visibility = Visibility.Visible;
                        }
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Shows 15 reasons per page on a 4×4 grid and leaves cell (3,3) empty. With 20 reasons,
        /// pageCountZS is 2: page 0 shows indices 0–14 and page 1 shows 15–19. When there is more
        /// than one page, a pager button is added at column 4, row 4.
        /// </summary>
        private void LoadGridGiveRemarkControl(List<dictionary> JsonModellist) {
            WPgdZs.Children.Clear();
            RemarkClass Remarkcls = null;
            int count = JsonModellist.Count;
            if (count > 0) {
                pageCountZS = count % 15 == 0 ? count / 15 : (count / 15) + 1;
                for (int i = 0; i < 4; i++) {
                    for (int j = 0; j < 4; j++) {
                        if (i * 4 + j + (pageIndexZS * 15) < count) {
                            if (i == 3 && j == 3) {
                                break;
                            }
                            Remarkcls = new RemarkClass();
                            Remarkcls.remarkid = JsonModellist[i * 4 + j + (pageIndexZS * 15)].dnid;
                            Remarkcls.remarkname = JsonModellist[i * 4 + j + (pageIndexZS * 15)].dnname;
                            ContentViewControl btn = new ContentViewControl(160, 50, Remarkcls.remarkname, 18, "#333333");
                            btn.Tag = Remarkcls;
                            btn.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                            btn.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                            btn.Margin = new Thickness(5, 0, 0, 5);
                            // A button whose name equals zsly is ticked, so the chosen reason
                            // stays marked when the user pages back to it.
                            if (Remarkcls.remarkname == zsly) {
                                ContentViewControlService.CheckGreen(btn);
                            }
                            this.WPgdZs.Children.Add(btn);
                            Grid.SetColumn(btn, j);
                            Grid.SetRow(btn, i);
                        }
                    }
                }
                if (pageCountZS > 1) {
                    RemarkClass Remarkcls66 = new RemarkClass();
                    Remarkcls66.remarkid = 0;
                    Remarkcls66.remarkname = "∨";
                    CuiQiControl btn7 = new CuiQiControl(Remarkcls66);
                    btn7.remarkclass = Remarkcls66;
                    btn7.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                    btn7.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);
                    btn7.Tag = -1;//用来翻页用的
                    (btn7.FindName("bdCuiQi") as Border).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f2f2"));//用来翻页
                    btn7.Margin = new Thickness(5, 0, 0, 5);
                    WPgdZs.Children.Add(btn7);
                    Grid.SetColumn(btn7, 4);
                    Grid.SetRow(btn7, 4);
                }
            }
        }

        /// <summary>
        /// The pager moves to the next page and wraps from the last page back to 0. A reason button
        /// works as a single choice: all ticks are cleared, and clicking an already-ticked reason
        /// empties zsly, while clicking another ticks it and stores its text. Errors are written to
        /// the log and not shown.
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e) {
            if (e != null) {
                e.Handled = true;
            }
            try {
                if (sender.GetType() == typeof(CuiQiControl)) {
                    if (pageIndexZS + 1 < pageCountZS) {
                        pageIndexZS = pageIndexZS + 1;
                    } else {
                        pageIndexZS = 0;
                    }
                    LoadGridGiveRemarkControl(BasicsStaticInformationClass.GiveRemarkList(false));
                } else {
                    ContentViewControl btn = sender as ContentViewControl;
                    if (btn != null) {
                        dishesEditorFromcls.remark = "";

                        bool isClick = false;//是否点击了已经划钩墩的标签,点击了已经划钩墩的标签
                        if (ContentViewControlService.IsChecked(btn)) {
                            isClick = true;
                        }

                        for (int i = 0; i < WPgdZs.Children.Count; i++) {
                            if (WPgdZs.Children[i].GetType() == typeof(ContentViewControl)) {
                                ContentViewControlService.UnCheck(WPgdZs.Children[i] as ContentViewControl);
                            }
                        }

                        if (isClick) {
                            zsly = "";
                        } else {
                            ContentViewControlService.CheckGreen(btn);
                            zsly = btn.ContentValue;
                        }
                    }
                }
            } catch (Exception ex) {
                WebUtils.WriteLog("DishesEditor", "ctrGiveRemarkcon_MouseDown错误:" + ex.Message + ex.StackTrace + ex.Source);
            }
        }

        /// <summary>
        /// Shows the authorization dialog modally over a 0.7-opacity backdrop. Whatever the result,
        /// its AuthorizationRequestsCls is stored in AuthorizationReturnsCls, and the dialog result
        /// decides the return value.
        /// </summary>
        private bool Authorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno, int iAccreditbillType) {
            PublicForms.AuthorizationWindow au = new PublicForms.AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, iAccreditbillType, (string)Application.Current.TryFindResource("str_Authorizedoperation"), null);
            au.Owner = this;
            au.ShowInTaskbar = false;
            //1桌面  遮罩透明度
            au.Background.Opacity = 0.7;
            bool authorized = au.ShowDialog().Value;
            AuthorizationReturnsCls = au.AuthorizationRequestsCls;
            return authorized;
        }

        /// <summary>
        /// 自定义备注触碰事件
        /// </summary>
        private void TxtRemark_TouchDown(object sender, TouchEventArgs e) {
            (sender as TextBox).Focus();
        }
        #endregion

        /// <summary>
        /// 编辑成功回调
        /// </summary>
        public delegate void OnSuccessHandler(List<disheprice> PracticeTmpList, List<Toppings> toppingsList);

        /// <summary>
        /// A delegate type of its own lets Dispatcher.BeginInvoke pick the DishesEditorLoadRemark
        /// overload that takes a list, while delegateDishesWindow selects the parameterless one.
        /// </summary>
        private delegate void delegateDishesRcRemarkWindow(List<reportcategory> dishSecendList);

        public delegate void delegateDishesWindow();
    }
}
