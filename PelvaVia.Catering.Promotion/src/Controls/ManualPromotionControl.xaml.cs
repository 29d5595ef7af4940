/*
 * Shows the manual promotions as a column of check boxes headed by a fixed "no discount" entry,
 * and reports every change of selection to its host. The host first calls Register(host) and then
 * Register(tableNo, previousIds). On load the control builds the boxes from
 * CommonsClass.getManualPromotionList, pre-checks the earlier ids and publishes the starting
 * selection. The check and uncheck handlers keep the no-discount entry at index 0 ticked when no
 * activity is ticked and cleared when one is, and they ask for authorization for promotions above
 * the user's grade. Each change ends in a reflective call to the host's
 * ManualPromotionApproachMethod with the selected pids as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Promotion;
using PelvaVia.Catering.Plugger;
using System.ComponentModel.Composition;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.UIs.PublicForms;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Reflection;
using PelvaVia.Catering.Api;

namespace PelvaVia.Catering.Promotion.Controls
{
    /// <summary>
    /// ManualPromotionControl.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("PluginName", "ManualPromotionControl")]
    [ExportMetadata("PluginType", "ManualPromotionControl")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class ManualPromotionControl : UserControl, IPlugger
    {
        /// <summary>
        /// Host宿主接口
        /// </summary>
        public IPluginHost _host;
        /// <summary>
        /// Table number from Register(params); it is used only when opening the authorization
        /// window.
        /// </summary>
        private string tableNo = "";
        /// <summary>
        /// Pids, as strings, to pre-check when the boxes are built; replaced by Register(params)
        /// and not null after it.
        /// </summary>
        private List<string> afferentSelectPromotionList = new List<string>();

        /// <summary>
        /// 设置或获取插件的名称
        /// </summary>
        public String PluggerName { get; set; } = "ManualPromotionControl";

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { get; set; } = "ManualPromotionControl";

        /// <summary>
        /// 构造函数
        /// </summary>
        public ManualPromotionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取承载当前插件内容的容器
        /// </summary>
        /// <returns></returns>
        public ContentControl GetContentControl()
        {
            // The control is its own content, so the host can place it directly.
            return this;
        }
        /// <summary>
        /// 接口实现
        /// </summary>
        /// <param name="host">宿主对象</param>
        public void Register(IPluginHost host)
        {
            // Must run before any selection change, because publishing and Authorize both use this
            // host, and Authorize casts it to Window for the dialog owner.
            _host = host;
        }

        /// <summary>
        /// 解除注册宿主
        /// </summary>
        public void Unregister() //一个全局变量_host：  让他等于null       让DataContext 等于null     
        {
            // Does nothing when no host is registered; otherwise drops the data context and host,
            // after which published selections no longer reach anyone.
            if (_host == null)
            {
                return;
            }

            this.DataContext = null;
            _host = null;
        }

        #region 实现IPlugger接口

        /// <summary>
        /// 获取或设置插件执行的命令
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 获取插件向宿主公开的命令列表
        /// </summary>
        public List<PluginCommand> Commands { get; private set; }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {
            
        }
        #endregion

        /// <summary>
        /// Expects obj[0] to be the table number and obj[1] a List&lt;string&gt; of earlier pids;
        /// call it before the control loads, because the list is read only in UserControl_Loaded.
        /// </summary>
        public void Register(params object[] obj)
        {
            try
            {
                // tableNo is stored before the list is read, so a missing or wrongly typed second
                // argument still keeps the new table number; that exception is swallowed and the
                // old list kept.
                tableNo = obj[0].ToString();
                //一进来 默认重新 重置手工优惠 选中的活动
                afferentSelectPromotionList = (List<String>)obj[1];
                // A null list becomes empty, so loading pre-checks nothing and starts on no
                // discount.
                if (afferentSelectPromotionList == null)
                {
                    
                    afferentSelectPromotionList = new List<string>();
                }
            }
            catch (Exception)
            {
              
            }
        }

        #region 卸载控件
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Empties gdmain when the control leaves the visual tree.
                this.gdmain.Children.Clear();

            }
            catch (Exception ex)
            {
                
            }
        }
        #endregion 

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Builds the boxes from the list handed over by Register(params).
            omp_WpDiscountInfoLoad(afferentSelectPromotionList);
        }

        private void omp_WpDiscountInfoLoad(List<string> OldActivity)
        {
            // listActivity may be null or empty; then only the no-discount entry is shown.
            List<ManualPromotionBean> listActivity = CommonsClass.getManualPromotionList(ModelsClass.promotionArray);

            omp_WpDiscountInfo.Children.Clear();



            // The no-discount entry uses pid -1, which the handlers recognise by pid < 0; it is
            // added first so that Children[0] refers to it everywhere else in this class.
            ManualPromotionBean noDiscount = new ManualPromotionBean() { pid = -1, rule_name = Application.Current.TryFindResource("str_Nodiscount").ToString() };
            CheckBox WpItem = new CheckBox();
            CheckBox itemcbBox = new CheckBox();
            WpItem.Content = noDiscount.rule_name;
            WpItem.Tag = noDiscount;
            WpItem.Style = (Style)FindResource("cb_ompManualPromotion");
            omp_WpDiscountInfo.Children.Add(WpItem);

            // Becomes true when any earlier pid matches an activity, and decides whether
            // no-discount starts ticked.
            bool isOldActivity = false;

            if (listActivity != null && listActivity.Count > 0)
            {
                foreach (ManualPromotionBean item in listActivity)
                {
                    itemcbBox = new CheckBox()
                    {
                        Content = item.rule_name,
                        Tag = item,
                        Style = (Style)FindResource("cb_ompManualPromotion")
                    };
                    //选中之前选过的活动
                    if (OldActivity != null && OldActivity.Count > 0)
                    {
                        // Matching is by string, so pid 12 matches "12" but not "012". Example:
                        // earlier ids ["12"] with activities 12 and 15 tick box 12, leave
                        // no-discount clear and publish ["12"]; ids matching no activity leave
                        // no-discount ticked.
                        if (OldActivity.Contains(item.pid.ToString()))
                        {
                            isOldActivity = true;
                            itemcbBox.IsChecked = true;
                            if (Public.isFullKeyboard)
                            {
                                // In full-keyboard mode the ticked box takes focus.
                                itemcbBox.Focus();
                            }

                        }
                    }
                    // Handlers are attached after IsChecked is set, so pre-checking does not open
                    // the authorization window or publish.
                    itemcbBox.Checked += new RoutedEventHandler(cbbox_Checked);
                    itemcbBox.Unchecked += new RoutedEventHandler(cbbox_Unchecked);
                    itemcbBox.TouchDown += cbbox_TouchDown;
                    omp_WpDiscountInfo.Children.Add(itemcbBox);
                }
            }

            if (isOldActivity == false)
            {
                WpItem.IsChecked = true;
            }
            else
            {
                WpItem.IsChecked = false;
            }

            // Same ordering for the no-discount entry: its starting state is set before its
            // handlers exist.
            WpItem.Checked += new RoutedEventHandler(cbbox_Checked);
            WpItem.Unchecked += new RoutedEventHandler(cbbox_Unchecked);
            WpItem.TouchDown += cbbox_TouchDown;

            // Publishes the starting selection so the host holds it even if the user changes
            // nothing.
            exeSelectPromotionList();
        }

        private void UncheckByDefault()
        {
            cbbox_Unchecked(omp_WpDiscountInfo.Children[0] as CheckBox, null);
        }

        #region 取消勾选时间

        /// <summary>
        /// Toggles the box itself on touch, calling the check or uncheck handler with null event
        /// args so those handlers skip their own Handled step.
        /// </summary>
        private void cbbox_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                // Marking the touch handled keeps WPF from promoting it to a mouse click that
                // would toggle the box a second time.
                e.Handled = true;
            }
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    if (cb.IsChecked.Value)
                    {
                        cbbox_Unchecked(cb, null);
                    }
                    else
                    {
                        cbbox_Checked(cb, null);
                    }

                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Handles a box being cleared. Clearing the no-discount entry by hand is undone: it is
        /// re-ticked without raising Checked, so it only goes away when an activity is chosen.
        /// </summary>
        private void cbbox_Unchecked(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }

            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (((ManualPromotionBean)cb.Tag).pid < 0)
                {
                    setCheckBoxChecked(cb);

                    return;
                }


                // Set explicitly because the TouchDown path calls in before WPF has changed the
                // box; then no-discount is reconciled and the selection published.
                cb.IsChecked = false;
                checkAndUnCheckkVoid(((ManualPromotionBean)cb.Tag));
            }
        }
        #endregion

        #region 勾选时间

        /// <summary>
        /// Handles a box being ticked, by click or through cbbox_TouchDown.
        /// </summary>
        private void cbbox_Checked(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                CheckBox cb = sender as CheckBox;
                if (cb != null)
                {
                    // A promotion whose grade exceeds Public.UserGrade must be authorized in a
                    // modal window. Example: grade 3 with UserGrade 1 opens the window; grade 1 or
                    // lower is accepted at once.
                    if(((ManualPromotionBean)cb.Tag).grade > Public.UserGrade)
                    {
                        if(Authorize((ManualPromotionBean)cb.Tag))
                        {
                            // Ticked with the Checked handler detached so this handler does not
                            // run again and ask a second time.
                            setCheckBoxChecked(cb);
                        }
                        else
                        {
                            // On refusal the box is cleared, and if that leaves nothing ticked the
                            // no-discount entry is ticked, which raises Checked for entry 0 and
                            // runs this handler for it.
                            cb.IsChecked = false;
                            if (getSelectPromotionList().Count == 0)
                            {
                                ((omp_WpDiscountInfo.Children[0] as CheckBox)).IsChecked = true;
                            }
                            return;
                        }
                    }
                    else
                    {
                        // Within the user's grade the box is ticked directly.
                        cb.IsChecked = true;
                    }
                    
                    if (Public.isFullKeyboard)
                    {
                        cb.Focus();
                    }
                    // Reconciles the no-discount entry and publishes the new selection.
                    checkAndUnCheckkVoid(((ManualPromotionBean)cb.Tag));
                }
            }
            catch (Exception ex)
            {
                // Errors here, including any from the authorization window, are logged rather than
                // raised.
                CommonsClass.WriteLog("ManualPromotionControl出错", ex.Message + ex.StackTrace);
            }
        }
        #endregion

        private bool Authorize(ManualPromotionBean manualPromotionBean)
        {
            // Opens the authorization window modally over the host with the table number and the
            // promotion bean, and returns whether it was confirmed.
            return new AuthorizationWindow(1, tableNo, "", "PreDiscountScheme", 1, manualPromotionBean, Application.Current.TryFindResource("str_Authoritycheck").ToString()) { Owner = (Window)_host, ShowInTaskbar = false, Background = { Opacity = 0.7 } }.ShowDialog().Value;
        }

        #region 勾选 取消操作
        /// <summary>
        /// Keeps no-discount and the activities apart after a box changes, then publishes the
        /// selection.
        /// </summary>
        private void checkAndUnCheckkVoid(ManualPromotionBean manualPromotionBean)
        {
            if (manualPromotionBean.pid < 0)//点击不优惠
            {

                // Ticking no-discount clears every other ticked box silently, so their Unchecked
                // handlers do not re-enter this method and tick no-discount again.
                foreach (CheckBox cb in omp_WpDiscountInfo.Children)
                {
                    if (cb != null && (cb.IsChecked == true && ((ManualPromotionBean)cb.Tag).pid != manualPromotionBean.pid))
                    {
                        setCheckBoxUnchecked(cb);
                    }
                }
            }
            else    //点击活动   第1位的取消
            {
                // Ticking an activity clears no-discount silently; clearing the last activity
                // ticks no-discount silently, so the list does not end with nothing ticked.
                if (((omp_WpDiscountInfo.Children[0] as CheckBox)).IsChecked == true)
                {
                    setCheckBoxUnchecked((omp_WpDiscountInfo.Children[0] as CheckBox));
                }
                else
                {
                    List<string> tempList = getSelectPromotionList();
                    if (tempList == null || (tempList != null && tempList.Count == 0))
                    {
                        setCheckBoxChecked((omp_WpDiscountInfo.Children[0] as CheckBox));
                    }
                }
            }

            exeSelectPromotionList();
        }
        #endregion

        #region 获取选中的活动
        /// <summary>
        /// Reads the ticked boxes and sends them to the host; runs after loading and after each
        /// change.
        /// </summary>
        private void exeSelectPromotionList()
        {
            List<string> selectPromotionList = getSelectPromotionList();
            ManualPromotionAndSetResult(selectPromotionList);
        }

        #endregion

        #region 获取选中的活动
        /// <summary>
        /// Collects the pids of ticked boxes as strings in display order, e.g. 12 and 15 ticked
        /// give ["12","15"]. A ticked no-discount entry, being first, empties the list and ends the
        /// walk, so the result is empty whenever it is ticked. A child that fails the CheckBox or
        /// bean cast also yields an empty list.
        /// </summary>
        private List<string> getSelectPromotionList()
        {
            List<string> tempSelectPromotionList = new List<string>();
            try
            {
                foreach (CheckBox cb in omp_WpDiscountInfo.Children)
                {
                    if (cb != null && (ManualPromotionBean)cb.Tag != null)
                    {
                        if (cb.IsChecked == true)//勾中
                        {
                            if (((ManualPromotionBean)cb.Tag).pid < 0)//优惠 无活动
                            {
                                tempSelectPromotionList = new List<string>();
                                break;
                            }
                            else    //优惠 有活动
                            {
                                tempSelectPromotionList.Add(((ManualPromotionBean)cb.Tag).pid + "");
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                tempSelectPromotionList = new List<string>();

            }

            return tempSelectPromotionList;
        }
        #endregion 

        #region 设置指定的Item 取消选中
        private void setCheckBoxUnchecked(CheckBox cbItem)
        {
            // Clears a box with its Unchecked handler detached, so the change is not taken for a
            // user action and does not re-run the selection logic.
            cbItem.Unchecked -= cbbox_Unchecked;
            cbItem.IsChecked = false;
            cbItem.Unchecked += cbbox_Unchecked;
        }
        #endregion

        #region 设置指定的Item 选中
        private void setCheckBoxChecked(CheckBox cbItem)
        {
            // Ticks a box with its Checked handler detached, so no authorization or publishing is
            // triggered.
            cbItem.Checked -= cbbox_Checked;
            cbItem.IsChecked = true;
            cbItem.Checked += cbbox_Checked;
        }
        #endregion 

        /// <summary>
        /// 手工折扣 数据传递方法
        /// </summary>
        /// <param name="selectPromotionList"></param>
        private void ManualPromotionAndSetResult(List<string> selectPromotionList)
        {
            // Calls the host's public ManualPromotionApproachMethod by name through reflection on
            // the UI thread, so the host needs no reference to this type. A host without that
            // method is skipped, and any exception, including one from a missing host, is
            // swallowed.
            try
            {
                //实现了插件间的通讯的方法
                Dispatcher.Invoke(
                 new Action(
                     () =>
                     {
                         Type t = _host.GetType();

                         // If the host has overloads of this name, GetMethod throws and the call
                         // is dropped by the catch.
                         MethodInfo method = t.GetMethod("ManualPromotionApproachMethod");
                         if (method != null)
                         {
                             method.Invoke(_host, new object[] { selectPromotionList });
                         }
                         return;
                     }
                               ), new object[] { });
            }
            catch (Exception)
            {
            }
        }
    }
}
