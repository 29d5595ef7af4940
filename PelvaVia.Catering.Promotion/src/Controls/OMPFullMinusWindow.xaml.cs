/*
 * Dialog window that hosts a ManualPromotionControl and relays its choice outward, acting as the
 * control's host and as a plugin of its own host. On load it creates the control, registers
 * itself, passes FastFoodClass.KCtableNo and the incoming pid list, and puts the control in row 1
 * of rootGrid. The control pushes each selection change into ManualPromotionApproachMethod, which
 * only stores it. OK forwards the last stored list to this window's own host by the same
 * reflective call and closes with a true result, while Cancel closes with false and forwards
 * nothing. The caller should call Register(host) and Register(pids) before showing it.
 */
using System;
using System.Collections.Generic;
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
    /// OMPFullMinusWindow.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("PluginName", "OMPFullMinusControl")]
    [ExportMetadata("PluginType", "OMPFullMinus")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class OMPFullMinusWindow : Window, IPluginHost, IPlugger
    {
        /// <summary>
        /// Outer host that receives the final list when OK is pressed.
        /// </summary>
        public IPluginHost _host;
        /// <summary>
        /// Pids to pre-check, from Register(params); handed to the control at load.
        /// </summary>
        private List<string> afferentSelectPromotionList = new List<string>();
        /// <summary>
        /// Latest selection reported by the control; empty until its first report, which it sends
        /// while loading.
        /// </summary>
        private List<string> selectPromotionList = new List<string>();

        public String PluggerName { get; set; } = "OMPFullMinusControl";

        public string PluginType { get; set; } = "OMPFullMinus";

        public OMPFullMinusWindow()
        {
            InitializeComponent();
            // Click and TouchDown share one handler; TouchEventArgs derives from RoutedEventArgs,
            // so the handler fits both, and marking the touch handled keeps it from also arriving
            // as a click.
            btnCancel.Click += new RoutedEventHandler(BtnCancel_Click);
            btnCancel.TouchDown += new EventHandler<TouchEventArgs>(BtnCancel_Click);
            btnOk.Click += new RoutedEventHandler(BtnOk_Click);
            btnOk.TouchDown += new EventHandler<TouchEventArgs>(BtnOk_Click);
        }

        /// <summary>
        /// 获取承载当前插件内容的容器
        /// </summary>
        /// <returns></returns>
        public ContentControl GetContentControl()
        {
            return this;
        }
        /// <summary>
        /// 接口实现
        /// </summary>
        /// <param name="host">宿主对象</param>
        public void Register(IPluginHost host)
        {
            // Stores the outer host; it must be set before OK, because forwarding uses it.
            _host = host;
        }

        /// <summary>
        /// 解除注册宿主
        /// </summary>
        public void Unregister() //一个全局变量_host：  让他等于null       让DataContext 等于null     
        {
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
        /// Expects obj[0] to be a List&lt;string&gt; of earlier pids; null becomes an empty list,
        /// and a wrong type or missing argument is swallowed, keeping the previous list. Call it
        /// before the window loads.
        /// </summary>
        public void Register(params object[] obj)
        {
            try
            {
                //一进来 默认重新 重置手工优惠 选中的活动
                afferentSelectPromotionList = (List<String>)obj[0];
                if (afferentSelectPromotionList == null)
                {
                    
                    afferentSelectPromotionList = new List<string>();
                }
            }
            catch (Exception)
            {
              
            }
        }
        #region 取消单击
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Cancel returns false and leaves the outer host's list untouched.
            this.DialogResult = false;
            this.Close();
        }
        #endregion 

        #region 确定单击
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            
            // Forwards before closing, so the caller already has the new list when ShowDialog
            // returns true.
            ManualPromotionAndSetResult(selectPromotionList);

            this.DialogResult = true;
            this.Close();
        }
        #endregion

        #region 卸载控件
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes everything in rootGrid, the embedded control included, when the window
                // leaves the tree.
                this.rootGrid.Children.Clear();

            }
            catch (Exception ex)
            {
                
            }
        }
        #endregion

        /// <summary>
        /// Found by the embedded control through reflection by this exact name, and the same name
        /// is called on the outer host, so renaming it quietly breaks both links; it keeps the list
        /// object it receives.
        /// </summary>
        public void ManualPromotionApproachMethod(List<string> selectPromotionListTmp)
        {

            try
            {
                selectPromotionList = selectPromotionListTmp;
            }
            catch (Exception)
            {
            }
        }
        #region 加载控件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new control on each load, so each opening starts from
                // afferentSelectPromotionList rather than from earlier clicks.
                ManualPromotionControl manualPromotionControl = new ManualPromotionControl();
                if (manualPromotionControl != null)
                {
                    // Registering this window as host comes first, so the control's report during
                    // its own load reaches ManualPromotionApproachMethod and its authorization
                    // dialogs are owned by this window.
                    manualPromotionControl.Register(this);
                    manualPromotionControl.Register(FastFoodClass.KCtableNo, afferentSelectPromotionList);
                    manualPromotionControl.Margin = new Thickness(10, 000, 10, 0);
                    rootGrid.Children.Add(manualPromotionControl);
                    Grid.SetRow(manualPromotionControl, 1);
                }
            }
            catch (Exception ex)
            {
                
            }

        }
        #endregion

        /// <summary>
        /// 手工折扣 数据传递方法
        /// </summary>
        /// <param name="selectPromotionListTmp"></param>
        private void ManualPromotionAndSetResult(List<string> selectPromotionListTmp)
        {
            // Same reflective call the control uses, one level up: it finds a public
            // ManualPromotionApproachMethod on the outer host and passes the list; a missing
            // method is skipped and any exception, such as with no host registered, is swallowed.
            try
            {
                //实现了插件间的通讯的方法
                Dispatcher.Invoke(
                 new Action(
                     () =>
                     {
                         Type t = _host.GetType();

                         MethodInfo method = t.GetMethod("ManualPromotionApproachMethod");
                         if (method != null)
                         {
                             method.Invoke(_host, new object[] { selectPromotionListTmp });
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
