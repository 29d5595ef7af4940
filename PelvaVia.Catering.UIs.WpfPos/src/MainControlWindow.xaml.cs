/*
 * Hosts a single named plugin control in a full-screen window and passes itself to the plugin as
 * its host. When content first renders, the window starts the printer exception check on a
 * background task and loads the plugin. For "MemberServicesContorl" it first makes sure the first
 * plugin argument holds a non-empty member level list, fetching one from MemberService if needed,
 * and shows an empty-state panel when none can be had. The menu control asks
 * MenuControlChangeMenuEvent whether it may leave; for the custom-keys plugin the answer comes
 * from CheckOutCustomizeKeyIsExit. The Back methods open the checkout windows that a plugin
 * returns to.
 */
using PelvaVia.Catering.WpfControls;
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.WpfPos._AppCode;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.WpfControls.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace PelvaVia.Catering.UIs.WpfPos
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// MainControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainControlWindow : Window, IPluginHost
    {
        private string controlName = "";
        /// <summary>
        /// These arguments are handed to the plugin through Register. For member services, slot 0
        /// is cast to List&lt;MemberLevel&gt;.
        /// </summary>
        private object[] objTemp;

        private IPlugger plugger =
            null;

        /// <summary>
        /// The answer returned to the menu control. It becomes true for any plugin other than the
        /// custom-keys one; otherwise only CheckOutCustomizeKeyIsExit changes it.
        /// </summary>
        private bool IsExitBool = false;
        #region 构造方法
        public MainControlWindow(string controlName, int shortcutMenuWindow = -1, params object[] pluginArgs)
        {
            ShortcutMenu.CurrentShortcutMenuWindow = shortcutMenuWindow;
            this.controlName = controlName;
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            this.objTemp = pluginArgs;
            // Two ContentRendered handlers are attached. This one loads the plugin on the UI
            // thread; the other starts the printer handling on a thread-pool task and does not
            // wait for it.
            this.ContentRendered += new EventHandler(MainControlWindow_ContentRendered);
            menuControl.ChangeMenu += MenuControlChangeMenuEvent;
            Unloaded += MainControlWindow_Unloaded;

            ContentRendered += (cro, cre) => System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
            });
        }

        private void MainControlWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window flag is cleared on unload, and any exception is ignored.
                getfromWindowFlagClass.ISOPENEDCKW = false;
            }
            catch (System.Exception ex)
            {

            }
        }
        #endregion
        #region 菜单控制
        /// <summary>
        /// 菜单控制
        /// </summary>
        /// <returns></returns>
        private bool MenuControlChangeMenuEvent()
        {
            // For the custom-keys plugin, the value returned is whatever IsExitBool holds after
            // Execute("IsExit") returns. That may be a value set through
            // CheckOutCustomizeKeyIsExit, or else the previous value.
            if (plugger != null && plugger.PluggerName == "CustomizeKeysSetControl")
            {
                plugger.Execute("IsExit");//判断退出自定义快捷键
            }
            else
            {
                // With no plugin or any other plugin, leaving is allowed, and the flag stays true
                // from then on.
                IsExitBool = true;
            }

            return IsExitBool;
        }

        /// <summary>
        /// 长按菜单关闭弹框
        /// </summary>
        /// <param name="boolTmp"></param>
        public void CheckOutCustomizeKeyIsExit(bool boolTmp)
        {
            IsExitBool = boolTmp;
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MainControlWindow_ContentRendered(object sender, EventArgs e)
        {
            //绑定会员服务列表
            if (controlName == "MemberServicesContorl")
            {
                // The checks short-circuit, so a null array, an empty array or a null slot never
                // reaches the cast. A non-null slot 0 of any other type makes the cast throw.
                if (objTemp == null || objTemp.Length == 0 || objTemp[0] == null || ((List<MemberLevel>)objTemp[0]).Count == 0)
                {
                    // Slot 0 is filled only when the service returns code "0" and a non-empty
                    // list. Otherwise the plugin is never loaded, and an image with a message is
                    // added to controlPanel instead.
                    MemberLevelModel model = new MemberService().GetQueryMemberLevelOrderNum(true);
                    if (model != null && model.code == "0" && model.list != null && model.list.Count > 0)
                    {
                        // Also reached when obj was passed as an empty array; in that case
                        // a one-element array is allocated here.
                        if (objTemp == null || objTemp.Length == 0)
                            objTemp = new object[1];
                        objTemp[0] = model.list;
                        LoadFunctionPanel();
                    }
                    else
                    {
                        WrapPanel p = new WrapPanel();
                        p.Width = 155;
                        p.Height = 160;
                        p.Children.Add(new Image()
                        {
                            Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/SettleAccountsImages/kong.png", UriKind.Relative)),
                            Width = 151,
                            Height = 118
                        });
                        p.Children.Add(new Label()
                        {
                            FontSize = 18,
                            Width = 155,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            Margin = new Thickness(0, 10, 0, 0),
                            Content = Application.Current.FindResource("m_202104201103").ToString()
                        });
                        controlPanel.Children.Add(p);
                    }
                }
                else
                    LoadFunctionPanel();
            }
            else
            {
                LoadFunctionPanel();
            }
        }

        /// <summary>
        /// 加载UserControl
        /// </summary>
        private void LoadFunctionPanel()
        {
            try
            {
                //所需插件
                plugger = Public.GetPluginByName(controlName);
                if (plugger != null)
                {
                    // Register is called with the host first and then with the argument array. If
                    // no plugin matches the name, nothing is added. Exceptions are logged with
                    // their message and stack trace.
                    plugger.Register(this);
                    plugger.Register(objTemp);
                    controlPanel.Children.Add(plugger.GetContentControl());
                }
            }
            catch (Exception e)
            {
                Api.WriteLog("MainControlWindow, LoadFunctionPanel[错误]:", e.Message + e.StackTrace);
            }
        } 
        #endregion
        /// <summary>
        /// 提示消息
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMessage(string msg)
        {
            try
            {
                // Any failure of the reminder dialog is ignored.
                new SimpleReminder(msg, 2).ShowDialog();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 返回挂账结账界面
        /// </summary>
        public void BackCheckOutKC(List<getMenuByTableModel> menuModel, List<couponsusedClass> couponList, int staffmealflag)
        {
            try
            {
                // If the menu for the KC table cannot be loaded, a warning is shown and this
                // window stays open.
                if (!PublicClass.DishesMenu_Load(FastFoodClass.KCtableNo, "", 1, true, 1))
                {
                    new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), Application.Current.TryFindResource("str_ThereisnorecipeintheoperatingareacorrespondingtothistableorthereisnomenuforthisrecipePleasesetitupandloginagain").ToString(), MsgBoxButton.OK, MsgBoxImage.Warning) { Owner = GetWindow(this) }.ShowDialog();
                    return;
                }
                // Showing the window as Topmost and then clearing the flag brings it to the front
                // once without keeping it above other windows. This window then closes, and any
                // exception is swallowed.
                var settleWindow = new SettleAccountsKCMain(menuModel, couponList, staffmealflag) { Topmost = true };
                settleWindow.Show();
                settleWindow.Topmost = false;
                Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 返回正餐结账界面
        /// </summary> 
        public void BackCheckOutZC(BackCheckOutViewModel model)
        {
            // The main window for the table opens modally, so this call blocks, and this window
            // stays open underneath until that window closes.
            MainWindow tmp = new MainWindow(model.TableNumber);
            tmp.ShowDialog();
        }
    }
}
