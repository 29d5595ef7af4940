/*
 * Runs a full-screen settings window for the point-of-sale terminal. The constructor copies the
 * current switch flags from Public, getfromWindowFlagClass and Global into on/off images. It also
 * decides which rows show from the multilingual, meal-type and module values, and queues the
 * business-area checkboxes on the dispatcher. When the window loads, add-in panels looked up by
 * name are inserted into its panels and registered with it as IPluginHost, and some of them call
 * back into its public Save and Set methods. Tabs go through setConTrol, the pickers and popups
 * share the zhezhao mask, and switch handlers update the in-memory flag and write the matching
 * appSettings key.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.WpfControls;
using PelvaVia.Catering.WpfControls.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.UserOper
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// ModeSettings.xaml 的交互逻辑
    /// </summary>
    public partial class ModeSettings : Window, IPluginHost
    {
        /// <summary>
        /// Each switch keeps a local copy of its flag so a tap can flip it. Public holds the value
        /// the rest of the application reads.
        /// </summary>
        private bool FullKeyBoardBool = false;
        private bool FupingBool = false;
        private bool WXRemindingBool = false;
        private bool AutoCORemindingBool = false;
        private bool TakeOutFoodVoiceBool = false;
        private bool KCDoubleCheckOutPaymentMsgBool = false;
        private bool KCShowTheSameItemInTheSameLineWhenOrderingBool = false;
        private bool PrintTaskAbnormalVoiceReminderBool = false;
        /// <summary>
        /// Only LoadLoc assigns this field; the area handlers read the box they act on from sender,
        /// not from here, and the Unloaded handler sets it to null.
        /// </summary>
        private CheckBox Loc_CheckBox;
        /// <summary>
        /// Target of keypad edits in Calculator1_NumClick. It is set to txtTableNo on focus and
        /// again on the first key press if still null, so in the shown code it never refers to any
        /// other box.
        /// </summary>
        private TextBox tbname = null;
        /// <summary>
        /// Performs the pager binding in btnbinding_Click; it is created together with the window
        /// and released in the Unloaded handler.
        /// </summary>
        private CallingDeviceClass CallingDeviceCls = new CallingDeviceClass();
        /// <summary>
        /// Everything here runs before the window is shown, so each switch image reflects its flag
        /// as it stands at construction; a flag changed elsewhere while this window is open is not
        /// picked up until a new ModeSettings is built.
        /// </summary>
        public ModeSettings()
        {
            // Tells the shortcut menu which window is current before anything else runs, so the
            // menu can mark this screen.
            PelvaVia.Catering.UIs.WpfPos._AppCode.ShortcutMenu.CurrentShortcutMenuWindow = (int)Public.MenuWindow.ModeSettings;
            // Named XAML elements such as SVtysz and imgFuPing are only assigned inside
            // InitializeComponent, so every line that touches them must come after this call.
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            // Fills the primary screen. Together with NoResize, this keeps the layout at the size
            // the terminal shows.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            // LoadFunctionPanel waits for Loaded instead of running here, so add-in panels are
            // inserted into a window whose own layout already exists.
            this.Loaded += new RoutedEventHandler(ModeSettings_Loaded);
            // The menu calls MenuControlChangeMenuEvent before it switches windows; a false return
            // would keep this window open, but the handler always returns true.
            menuControl.ChangeMenu += new WpfControls.Infrastructure.ShortcutMenuControl._ChangeMenu(MenuControlChangeMenuEvent);
            // Keys reach ModeSetting_KeyDown only while this window has keyboard focus, and the
            // handler reacts to Esc alone.
            this.KeyDown += new KeyEventHandler(ModeSetting_KeyDown);
            // The general settings page opens first. The switch page stays Hidden until its tab is
            // chosen.
            SVtysz.Visibility = Visibility.Visible;
            SVkgsz.Visibility = Visibility.Hidden;
            // Only the value 1 shows the language row; 0 or any other number collapses it, and
            // Collapsed also gives back the row's space so the rows below move up.
            if (Public.multilingual == 1)
            {
                spLanguage.Visibility = Visibility.Visible;
                languageline.Visibility = Visibility.Visible;
            }
            else
            {
                spLanguage.Visibility = Visibility.Collapsed;
                languageline.Visibility = Visibility.Collapsed;
            }
            //中餐输入设置选项
            if (Public.chinesemealtype == 1)
            {
                // These six rows depend on chinesemealtype here, but the module checks further
                // down set the same rows again, and whichever assignment runs last decides what is
                // shown.
                spFastFood.Visibility = Visibility.Visible;
                FastFoodline.Visibility = Visibility.Visible;
                spFastFoodDisplaySet.Visibility = Visibility.Visible;
                FastFoodline9.Visibility = Visibility.Visible;
                spKCShowthesameiteminthesamelinewhenordering.Visibility = Visibility.Visible;
                spKCCheckOutPaymentMsg.Visibility = Visibility.Visible;
            }
            else
            {
                spFastFood.Visibility = Visibility.Collapsed;
                FastFoodline.Visibility = Visibility.Collapsed;
                spFastFoodDisplaySet.Visibility = Visibility.Collapsed;
                FastFoodline9.Visibility = Visibility.Collapsed;
                spKCShowthesameiteminthesamelinewhenordering.Visibility = Visibility.Collapsed;
                spKCCheckOutPaymentMsg.Visibility = Visibility.Collapsed;
            }
            // The keyboard-mode label is set here and again below. The second assignment gives the
            // same result.
            if (Public.isFullKeyboard)
            {
                // FullKeyBoardBool only seeds the keyboard picker state;
                // LanguageCtlFullKeyBoard_MouseLeftButtonUp overwrites it from the Tag of the
                // chosen entry.
                FullKeyBoardBool = true;
                // TryFindResource returns null for a key that is not in the loaded resources, and
                // ToString would then throw inside the constructor, so every str_ key used in this
                // window must exist in each language dictionary.
                txtblding1.Text = Application.Current.TryFindResource("str_Keyboardmode").ToString();
            }
            else
            {
                FullKeyBoardBool = false;
                txtblding1.Text = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
            }
            // This switch reads getfromWindowFlagClass instead of Public, and
            // imgFuPing_MouseLeftButtonUp writes back to the same flag and to the fupingOpened
            // config key.
            if (getfromWindowFlagClass.FuPingOpenFlag)
            {
                FupingBool = true;
                // Each switch in this window shows its state only through which of the two
                // TakeOutFood images is loaded; there is no checked property on the image to read
                // back.
                imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                FupingBool = false;
                imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            // Public.isAutoCOReminding pairs with the AutoCheckOutReminding config key, whose name
            // differs from the flag's, so both names are needed when tracing this switch.
            if (Public.isAutoCOReminding)
            {
                AutoCORemindingBool = true;
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                AutoCORemindingBool = false;
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            // Pairs with the WXReminding key that imgWXReminding_MouseLeftButtonUp writes as True
            // or False.
            if (Public.isWXReminding)
            {
                WXRemindingBool = true;
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                WXRemindingBool = false;
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            // Pairs with the TakeOutFoodVoice key that imgTakeOutFood_MouseLeftButtonUp writes.
            if (Public.isTakeOutFoodVoice)
            {
                TakeOutFoodVoiceBool = true;
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                TakeOutFoodVoiceBool = false;
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            // The flag is Public.KCDoubleCheckOutPaymentMsgBool, but its config key is
            // KCCheckOutPaymentMsgBool, without the word Double.
            if (Public.KCDoubleCheckOutPaymentMsgBool)
            {
                KCDoubleCheckOutPaymentMsgBool = true;
                imgKCCheckOutPaymentMsg.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                KCDoubleCheckOutPaymentMsgBool = false;
                imgKCCheckOutPaymentMsg.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            // Here the Public flag and the config key share one name,
            // KCShowTheSameItemInTheSameLineWhenOrderingBool.
            if (Public.KCShowTheSameItemInTheSameLineWhenOrderingBool)
            {
                KCShowTheSameItemInTheSameLineWhenOrderingBool = true;
                imgKCShowthesameiteminthesamelinewhenordering.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                KCShowTheSameItemInTheSameLineWhenOrderingBool = false;
                imgKCShowthesameiteminthesamelinewhenordering.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            // Unlike the switches above, its click handler saves through SetConfigurationManager
            // instead of opening the config inline.
            if (Public.PrintTaskAbnormalVoiceReminderBool)
            {
                PrintTaskAbnormalVoiceReminderBool = true;
                imgPrintRemind.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                PrintTaskAbnormalVoiceReminderBool = false;
                imgPrintRemind.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            // The label must hold exactly the language name, because setLanguageWindow marks the
            // current language by comparing each entry's text with txtblding7.
            txtblding7.Text = Public.LanguageName;
            if (Public.isFullKeyboard)
            {
                txtblding1.Text = Application.Current.TryFindResource("str_Keyboardmode").ToString();
            }
            else
            {
                txtblding1.Text = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
            }
            // "0" shows the dine-in format and "1" the fast-food format. Any other or missing
            // value falls back to dine-in, matching how the home tab opens windows.
            if (Public.strLoginbyDefault == "0")
            {
                txtblding8.Text = Application.Current.TryFindResource("str_Chinesefoodformats").ToString();
            }
            else if (Public.strLoginbyDefault == "1")
            {
                txtblding8.Text = Application.Current.TryFindResource("str_Fastfoodformats").ToString();
            }
            else
            {
                txtblding8.Text = Application.Current.TryFindResource("str_Chinesefoodformats").ToString();
            }

            // Module "1" controls the business-area and pager rows. Without it, staff cannot open
            // the area filter or bind a pager.
            if (!Public.OgnMudule.Contains("1"))
            {
                spLoc.Visibility = Visibility.Collapsed;
                spLocLine.Visibility = Visibility.Collapsed;
                spCallingDeviceSet.Visibility = Visibility.Collapsed;
                spCallingDeviceSetLine.Visibility = Visibility.Collapsed;
            }
            else
            {
                spLoc.Visibility = Visibility.Visible;
                spLocLine.Visibility = Visibility.Visible;
                spCallingDeviceSet.Visibility = Visibility.Visible;
                spCallingDeviceSetLine.Visibility = Visibility.Visible;
            }
            // Module "2" overrides the earlier chinesemealtype choice for these four rows, because
            // this block runs later.
            if (!Public.OgnMudule.Contains("2"))
            {
                spFastFoodDisplaySet.Visibility = Visibility.Collapsed;
                FastFoodline9.Visibility = Visibility.Collapsed;
                spKCShowthesameiteminthesamelinewhenordering.Visibility = Visibility.Collapsed;
                spKCCheckOutPaymentMsg.Visibility = Visibility.Collapsed;
            }
            else
            {
                spFastFoodDisplaySet.Visibility = Visibility.Visible;
                FastFoodline9.Visibility = Visibility.Visible;
                spKCShowthesameiteminthesamelinewhenordering.Visibility = Visibility.Visible;
                spKCCheckOutPaymentMsg.Visibility = Visibility.Visible;
            }
            // The default-mode row appears only when both modules are present. With only one,
            // there is nothing to choose between.
            if (Public.OgnMudule.Contains("1") && Public.OgnMudule.Contains("2"))
            {
                spFastFood.Visibility = Visibility.Visible;
                FastFoodline.Visibility = Visibility.Visible;
            }
            else
            {
                spFastFood.Visibility = Visibility.Collapsed;
                FastFoodline.Visibility = Visibility.Collapsed;
            }

            // This switch is read through Global and stored as "0"/"1", unlike the bool-string
            // switches that Public holds. The XAML already shows the off image, so only the on
            // case needs setting.
            if (Global.GetConfigValue("PrestoreOnOff", "0") == "1")
            {
                prestoreOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            // From here on the switches keep no local copy: their handlers read and flip the
            // Public flag itself, so this block only sets the starting image.
            if (Public.OrderNoOnOffBool)
            {
                OrderNoOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                OrderNoOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            if (Public.GuQingOnOffBool)
            {
                GuQingOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                GuQingOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            if (Public.PaymentOrderOnOffBool)
            {
                PaymentOrderOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                PaymentOrderOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            if (Public.CornerMarkOnOffBool)
            {
                CornerMarkOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                CornerMarkOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }

            // Public.MultiTouch is saved under the key MultiTouchBool, not under its own name.
            if (Public.MultiTouch)
            {
                MultiTouchOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                MultiTouchOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
            // Fills txtOverTimeSet from the overtimeset setting; the same method runs again after
            // the lock-time dialog closes with a true result.
            GetOverTimeSet();


            // Background priority lets the window render before the area checkboxes are built.
            // LoadLoc then runs on the UI thread later, with the list passed as its argument.
            grdMain.Dispatcher.BeginInvoke(DispatcherPriority.Background, new LoadLocDelegate(LoadLoc), BasicsStaticInformationClass.businesslocList);
            // The printer check runs on a pool thread after the first render, so a slow check does
            // not hold up showing the window.
            ContentRendered += (cro, cre) =>
            {
                //窗体加载完毕 自检异常打印机
                Task.Factory.StartNew(() =>
                {
                    // Both arguments are null; the task is started and not awaited, so the window
                    // does not wait for the check and its outcome is not inspected here.
                    Global.ServiceWindow.ExceptionalPrinterHandle(null, null);
                });
            };
        }

        private void ModeSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // All add-in handling lives in LoadFunctionPanel; this handler only forwards to it.
            LoadFunctionPanel();
        }

        /// <summary>
        /// 加载功能配置面板
        /// </summary>
        private void LoadFunctionPanel()
        {
            // One try covers every add-in, so an exception from one of them skips all the add-ins
            // after it in this method and leaves only a log entry.
            try
            {
                //支付方式排序
                IPlugger plugger = Public.GetPluginByName("PaymentTypeSortControl");
                // A null result means no add-in with that name is available; the row is then
                // simply absent and nothing else in the window changes.
                if (plugger != null)
                {
                    // Panels added to settingPanel appear on the general page, and panels added to
                    // sv_wrap appear on the switch page.
                    settingPanel.Children.Add(plugger.GetContentControl());
                    plugger.Register(this);
                }
                //菜品类别显示配置
                IPlugger dishesCategoryVisablePlugger = Public.GetPluginByName("DishesCategoryVisableControl");
                if (dishesCategoryVisablePlugger != null)
                {
                    sv_wrap.Children.Add(dishesCategoryVisablePlugger.GetContentControl());
                    dishesCategoryVisablePlugger.Register(this);
                }
                

                //时价菜
                if (Public.OgnMudule.Contains("1"))
                {
                    IPlugger priceChangingDishesPlugger = Public.GetPluginByName("PriceChangingDishesControl");
                    if (priceChangingDishesPlugger != null)
                    {
                        sv_wrap.Children.Add(priceChangingDishesPlugger.GetContentControl());
                        priceChangingDishesPlugger.Register(this);
                    }
                }
                //企业版不加载此项
                if (Public.backgroundType == (int)Public.BackgroundType.KFC)
                {
                    //打印机
                    IPlugger printerSettingPlugger = Public.GetPluginByName("PrinterSettingControl");
                    if (printerSettingPlugger != null)
                    {
                        var control = printerSettingPlugger.GetContentControl();
                        // When the add-in returns no control, Register is skipped as well, so the
                        // add-in is hooked to this host only if its panel is shown.
                        if (control != null)
                        {
                            spSetting.Children.Add(control);
                            printerSettingPlugger.Register(this);
                        }
                    }
                    //电子秤
                    IPlugger electronicScalePlugger = Public.GetPluginByName("ElectronicScaleSettingName");
                    if (electronicScalePlugger != null)
                    {
                        var control = electronicScalePlugger.GetContentControl();
                        if (control != null)
                        {
                            spSetting.Children.Add(control);
                            electronicScalePlugger.Register(this);
                        }
                    }
                    //IC卡
                    IPlugger icCardPlugger = Public.GetPluginByName("ICCardSettingName");
                    if (icCardPlugger != null)
                    {
                        var control = icCardPlugger.GetContentControl();
                        if (control != null)
                        {
                            spSetting.Children.Add(control);
                            icCardPlugger.Register(this);
                        }
                    }
                }
                else if (Public.intelligencetype == 3) //只能选择二级分类
                {
                    IPlugger fensaZoPlugger = Public.GetPluginByName("FensaZo");
                    if (fensaZoPlugger != null)
                    {
                        var control = fensaZoPlugger.GetContentControl();
                        if (control != null)
                        {
                            spSetting.Children.Add(control);
                            // This add-in gets the second-level category list registered before
                            // the host, so it has its data when it attaches.
                            fensaZoPlugger.Register(BasicsStaticInformationClass.reportcategoryErJiLists);
                            fensaZoPlugger.Register(this);
                        }
                    }
                }
                //手机支付语音提醒
                IPlugger mobilePaymentVoiceReminderPlugger = Public.GetPluginByName("MobilePaymentVoiceReminder");
                if (mobilePaymentVoiceReminderPlugger != null)
                {
                    // This add-in is registered before its content is added, unlike most others.
                    // It calls SaveMobilePaymentVoiceReminderConfig on this host to store its
                    // choices.
                    mobilePaymentVoiceReminderPlugger.Register(this);
                    settingPanel.Children.Add(mobilePaymentVoiceReminderPlugger.GetContentControl());
                }
                //叫号机绑定虚拟台号
                IPlugger tableCardNumberRemindPlugger = Public.GetPluginByName("TableCardNumberRemind");
                if (tableCardNumberRemindPlugger != null)
                {
                    sv_wrap.Children.Add(tableCardNumberRemindPlugger.GetContentControl());
                    tableCardNumberRemindPlugger.Register(this);
                }
                //菜品备注账单信息打印
                IPlugger printdishnotesonbillofaccountPlugger = Public.GetPluginByName("PrintdishnotesonbillofaccountControl");
                if (printdishnotesonbillofaccountPlugger != null)
                {
                    sv_wrap.Children.Add(printdishnotesonbillofaccountPlugger.GetContentControl());
                    printdishnotesonbillofaccountPlugger.Register(this);
                }
                //员工餐开关
                if (Public.backgroundType == (int)Public.BackgroundType.KFC || Public.backgroundType == (int)Public.BackgroundType.BanYouFang)
                {
                    IPlugger staffMealVisablePlugger = Public.GetPluginByName("StaffMealVisableControl");
                    if (staffMealVisablePlugger != null)
                    {
                        sv_wrap.Children.Add(staffMealVisablePlugger.GetContentControl());
                        staffMealVisablePlugger.Register(this);
                    }
                }
                //KC点菜号提醒
                IPlugger kcDefaultOrderNumberPlugger = Public.GetPluginByName("KcDefaultOrderNumber");
                if (kcDefaultOrderNumberPlugger != null)
                {
                    settingPanel.Children.Add(kcDefaultOrderNumberPlugger.GetContentControl());
                    kcDefaultOrderNumberPlugger.Register(this);
                }
                //后台开启结账分单
                if (Public.backgroundType == (int)Public.BackgroundType.IA)
                {
                    IPlugger splitInvoicePlugger = Public.GetPluginByName("SplitInvoiceControl");
                    if (splitInvoicePlugger != null)
                    {
                        sv_wrap.Children.Add(splitInvoicePlugger.GetContentControl());
                        splitInvoicePlugger.Register(this);
                    }
                }
                // The add-ins from here to the end of the method are looked up on every terminal,
                // with no module or background-type condition.
                IPlugger chineseFoodPopupModifyDishesCountPlugger = Public.GetPluginByName("ChineseFoodPopupModifyDishesCountControl");
                if (chineseFoodPopupModifyDishesCountPlugger != null)
                {
                    sv_wrap.Children.Add(chineseFoodPopupModifyDishesCountPlugger.GetContentControl());
                    chineseFoodPopupModifyDishesCountPlugger.Register(this);
                }
                IPlugger navigationPlugger = Public.GetPluginByName("NavigationControl");//菜式输入界面左侧快捷菜单切换功能
                if (navigationPlugger != null)
                {
                    settingPanel.Children.Add(navigationPlugger.GetContentControl());
                    navigationPlugger.Register(this);
                }
                IPlugger fingerprintSettingPlugger = Public.GetPluginByName("FingerprintSettingControl");
                if (fingerprintSettingPlugger != null)
                {
                    settingPanel.Children.Add(fingerprintSettingPlugger.GetContentControl());
                    fingerprintSettingPlugger.Register(this);
                }
                IPlugger kcBusinessTypePlugger = Public.GetPluginByName("KCBusinessTypeControl");//KC营业类型
                if (kcBusinessTypePlugger != null)
                {
                    settingPanel.Children.Add(kcBusinessTypePlugger.GetContentControl());
                    kcBusinessTypePlugger.Register(this);
                }
                IPlugger memberCouponReminderSwitchPlugger = Public.GetPluginByName("MemberCouponReminderSwitchControl");//KC会员优惠券提醒开关
                if (memberCouponReminderSwitchPlugger != null)
                {
                    sv_wrap.Children.Add(memberCouponReminderSwitchPlugger.GetContentControl());
                    memberCouponReminderSwitchPlugger.Register(this);
                }
                IPlugger kcLastStatusPlugger = Public.GetPluginByName("KcLastStatusContorl");//是否记忆状态
                if (kcLastStatusPlugger != null)
                {
                    sv_wrap.Children.Add(kcLastStatusPlugger.GetContentControl());
                    kcLastStatusPlugger.Register(this);
                }
                // Like the spSetting add-ins, the guest display panel is checked for null before
                // it is added, and Register waits for that check.
                IPlugger guestDisplayPlugger = Public.GetPluginByName("GuestDisplayControl");//客显
                if (guestDisplayPlugger != null)
                {
                    var control = guestDisplayPlugger.GetContentControl();
                    if (control != null)
                    {
                        settingPanel.Children.Add(control);
                        guestDisplayPlugger.Register(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are joined with no separator into a single log entry.
                Api.WriteLog("ModeSettings, LoadFunctionPanel[错误]:", $"{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Returning true lets the menu switch. With multilingual on, RefreshBool asks the next
        /// window to reload its texts.
        /// </summary>
        private bool MenuControlChangeMenuEvent()
        {
            if (Public.multilingual == 1)
            {
                Public.RefreshBool = 1;
            }
            return true;
        }

        /// <summary>
        /// An empty or missing overtimeset shows the plain "set up" label. Otherwise the seconds
        /// value is placed into the localized text, so a value of 60 reads as a 60-second
        /// auto-lock.
        /// </summary>
        private void GetOverTimeSet()
        {
            var overTimeModel = ConfigurationManager.AppSettings["overtimeset"];
            // Null and the empty string both fall through to the Setup label; the value is not
            // parsed, so whatever text is stored appears inside the localized sentence unchanged.
            if (ConfigurationManager.AppSettings["overtimeset"] != null && ConfigurationManager.AppSettings["overtimeset"].ToString() != "")
            {
                //秒后操作自动锁屏
                txtOverTimeSet.Text = string.Format(Application.Current.TryFindResource("str_SecondOperatingAutomaticLockScree").ToString(), ConfigurationManager.AppSettings["overtimeset"]);
            }
            else
            {
                //设置
                txtOverTimeSet.Text = Application.Current.TryFindResource("str_Setup").ToString();
            }
        }

        private void ModeSetting_KeyDown(object sender, KeyEventArgs e)
        {
            // In keyboard mode, Esc acts like the home tab. A throwaway Grid named gd_home is
            // passed because setConTrol chooses what to do by name only.
            if (Public.isFullKeyboard && e.Key == Key.Escape)
            {
                gd_MouseLeftButtonUp(new Grid { Name = "gd_home" }, null);
            }
        }

        #region 业务范围设置
        /// <summary>
        /// 业务范围选中
        /// <param name="JsonModellist">list集</param>
        /// <returns></returns>
        /// </summary>
        private delegate void LoadLocDelegate(List<businessloc> JsonModellist);
        /// <summary>
        /// GetSelectLocs holds area ids separated by spaces. Empty or null means no filter, so
        /// every box starts checked. Example: "12 15" checks only the areas whose blid is 12 or 15.
        /// This match is case-sensitive, unlike the one in txtblding5.
        /// </summary>
        private void LoadLoc(List<businessloc> JsonModellist)
        {
            try
            {
                string[] selectedLoc;

                // With a null or empty setting, selectedLoc becomes an empty array, which leaves
                // both the all box and every area box checked.
                if (Public.GetSelectLocs != "" && Public.GetSelectLocs != null)
                    selectedLoc = Public.GetSelectLocs.Split(' ');
                else
                    selectedLoc = new string[0];

                // Split keeps empty entries, so a value with a double space such as "12  15"
                // yields three entries including an empty one and still counts as a filter.
                if (selectedLoc.Length == 0)
                    AllcheckBox.IsChecked = true;
                else
                    AllcheckBox.IsChecked = false;

                // An empty list adds no boxes; a null list throws at Count and ends in the catch
                // log, leaving WPLoc empty.
                if (JsonModellist.Count > 0)
                {

                    foreach (var item in JsonModellist)
                    {
                        // The field is reused for each new box and ends up holding only the last
                        // one. Each box keeps its blid in Tag, which btn_ok reads back when
                        // saving.
                        Loc_CheckBox = new CheckBox();
                        Loc_CheckBox.Content = item.blname;
                        Loc_CheckBox.Tag = item.blid;
                        Loc_CheckBox.FontSize = 20;
                        // FindResource throws if cb_modeset is not in scope; inside this try that
                        // ends the loop and logs, so areas after the failing one are not added.
                        Loc_CheckBox.Style = (Style)this.FindResource("cb_modeset");
                        Loc_CheckBox.Margin = new Thickness(0, 15, 20, 0);
                        Loc_CheckBox.Click += new RoutedEventHandler(Loc_CheckBox_Click);
                        // Both Click and TouchDown are wired. The touch handler toggles the box
                        // itself because it marks the event handled.
                        Loc_CheckBox.TouchDown += Loc_CheckBox_TouchDown;
                        if (selectedLoc.Length == 0)
                        {
                            Loc_CheckBox.IsChecked = true;
                        }
                        else if (selectedLoc.Contains(Loc_CheckBox.Tag.ToString()))
                        {
                            // Tag holds blid, so the match uses blid's string form; a box whose id
                            // is not in the list keeps the default unchecked state.
                            Loc_CheckBox.IsChecked = true;
                        }
                        // Boxes are added in list order, and btn_ok relies on that order only to
                        // decide where the separating spaces go in the saved key.
                        WPLoc.Children.Add(Loc_CheckBox);
                    }
                }
            }
            catch (Exception ex)
            {
                Api.WriteLog(Application.Current.TryFindResource("str_Setting").ToString(), "LoadLoc出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unchecking any single area clears the "all" box. Checking every area by hand does not
        /// set it again. btn_ok still treats all-checked as "no filter".
        /// </summary>
        private void Loc_CheckBox_TouchDown(object sender, TouchEventArgs e)
        {
            // Marking the touch handled keeps it from being promoted to a mouse click, so the box
            // is not toggled a second time by its own Click.
            if (e != null)
                e.Handled = true;
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                if (checkbox.IsChecked.Value)
                {
                    checkbox.IsChecked = false;
                }
                else
                {
                    checkbox.IsChecked = true;
                }
            }
            // Example: with the all box and every area checked, a touch that unchecks one area
            // clears the all box while the other areas stay checked.
            if (!checkbox.IsChecked.Value)
            {
                if (AllcheckBox.IsChecked.Value)
                {
                    AllcheckBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 业务范围选中
        /// <returns></returns>
        /// </summary>
        private void Loc_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Handled stops the Click from bubbling up to the elements that contain WPLoc.
            if (e != null)
                e.Handled = true;
            // A CheckBox changes IsChecked before raising Click, so this reads the state after the
            // toggle.
            if (!(sender as CheckBox).IsChecked.Value)
            {
                if (AllcheckBox.IsChecked.Value)
                {
                    AllcheckBox.IsChecked = false;
                }
            }
        }
        #endregion

        #region 设置菜单
        /// <summary>
        /// Serves both mouse and touch on the tabs, and ModeSetting_KeyDown calls it with null
        /// args.
        /// </summary>
        private void gd_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Stops the routed event at this grid, so a containing element does not handle the
            // same press again.
            if (e != null)
                e.Handled = true;
            // A sender that is not a Grid is ignored, so wiring this handler to another element
            // type does nothing.
            var gd = sender as Grid;
            if (gd != null)
            {
                setConTrol(gd);
            }
        }

        /// <summary>
        /// Shared brushes for the tab states: brushF2F2F2 marks the chosen tab and brushFFFFFF is
        /// the normal state written back to the other tabs.
        /// </summary>
        Brush brushFFFFFF = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        Brush brushF2F2F2 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F2F2F2"));
        /// <summary>
        /// The chosen tab turns grey. Each case resets the other tabs to white, including add-in
        /// tabs that may not exist, in which case they are left alone.
        /// </summary>
        public void setConTrol(Grid gd)
        {
            // The grey is applied before the name is checked, so even a grid that falls into the
            // default case turns grey.
            gd.Background = brushF2F2F2;
            switch (gd.Name)
            {
                case "gd_home":
                    //模式设置，切换背景类型重新加载右侧导航栏
                    if (Public.multilingual == 1)
                    {
                        Public.RefreshBool = 1;
                    }
                    // Goes back to the window for the default service mode. "0" opens MainWindow,
                    // and any other value opens the fast-food main window. The settings window
                    // then closes.
                    if (Public.strLoginbyDefault == "0")
                    {
                        // A new main window is created on every visit; no existing instance is
                        // looked up or reused here.
                        new MainWindow().Show();
                    }
                    else
                    {
                        // The three arguments to SettleAccountsKCMain are fixed; this is the
                        // window that any LoginbyDefault value other than "0" leads to.
                        new SettleAccounts.SettleAccountsKCMain(true, 1, 0).Show();
                    }
                    // Close runs after Show, so another window is already on screen when this one
                    // goes away.
                    Close();
                    break;
                case "gd_Tysz":
                    //通用设置
                    gd_kgkz.Background = brushFFFFFF;
                    // SVkgsz is Collapsed here while the constructor used Hidden; both keep it
                    // invisible, and Collapsed also gives its space back.
                    SVtysz.Visibility = Visibility.Visible;
                    SVkgsz.Visibility = Visibility.Collapsed;
                    // Each of the three calls clears gdRightPlugger, so choosing a built-in tab
                    // also empties the right-hand add-in area.
                    gd_SetPluginBackground("gd_PrintSet");
                    gd_SetPluginBackground("gd_ElectronicScaleSet");
                    gd_SetPluginBackground("gd_IcCardSet");
                    break;
                case "gd_kgkz":
                    //开关控制
                    gd_Tysz.Background = brushFFFFFF;
                    SVtysz.Visibility = Visibility.Collapsed;
                    SVkgsz.Visibility = Visibility.Visible;
                    gd_SetPluginBackground("gd_PrintSet");
                    gd_SetPluginBackground("gd_ElectronicScaleSet");
                    gd_SetPluginBackground("gd_IcCardSet");
                    break;
                case "gd_PrintSet":
                    //打印机设置
                    gd_kgkz.Background = brushFFFFFF;
                    // On an add-in tab both built-in pages are hidden and only the other two
                    // add-in tabs are reset, so the chosen one keeps the grey set above.
                    gd_Tysz.Background = brushFFFFFF;
                    SVtysz.Visibility = Visibility.Collapsed;
                    SVkgsz.Visibility = Visibility.Collapsed;
                    gd_SetPluginBackground("gd_ElectronicScaleSet");
                    gd_SetPluginBackground("gd_IcCardSet");
                    break;
                case "gd_ElectronicScaleSet":
                    //电子秤设置
                    gd_kgkz.Background = brushFFFFFF;
                    gd_Tysz.Background = brushFFFFFF;
                    SVtysz.Visibility = Visibility.Collapsed;
                    SVkgsz.Visibility = Visibility.Collapsed;
                    gd_SetPluginBackground("gd_PrintSet");
                    gd_SetPluginBackground("gd_IcCardSet");
                    break;
                case "gd_IcCardSet":
                    //ic卡配置
                    gd_kgkz.Background = brushFFFFFF;
                    gd_Tysz.Background = brushFFFFFF;
                    SVtysz.Visibility = Visibility.Collapsed;
                    SVkgsz.Visibility = Visibility.Collapsed;
                    gd_SetPluginBackground("gd_ElectronicScaleSet");
                    gd_SetPluginBackground("gd_PrintSet");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the first add-in tab whose template contains the given name. It clears the
        /// right-hand add-in area on every call, even when no tab matches.
        /// </summary>
        private void gd_SetPluginBackground(string name)
        {
            try
            {
                // Only ContentControl children are searched, and FindName looks in each control's
                // own name scope, so the grid must be named inside the add-in's content.
                foreach (var item in spSetting.Children)
                {
                    if (item != null && item is ContentControl)
                    {
                        var content = ((ContentControl)item).FindName(name) as Grid;
                        if (content != null)
                        {
                            content.Background = brushFFFFFF;
                            // The break stops at the first panel that owns the name, so a second
                            // add-in using the same grid name keeps its current colour.
                            break;
                        }
                    }
                }
                gdRightPlugger.Children.Clear();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 全键盘
        /// <summary>
        /// 全键盘设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtblding1_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Resets paging and empties the list before the two mode entries are added.
            gdLanguageOrFullKey();

            // Both branches add the same two entries in the same order, with Tag false for touch
            // screen and true for keyboard; only the last constructor argument differs, and it is
            // true on the entry that matches the current mode.
            LanguageControl ctl;
            if (Public.isFullKeyboard)
            {
                ctl = new LanguageControl(Application.Current.TryFindResource("str_Touchscreenmode").ToString(), true, false);
                // MouseLeftButtonDown is used although the handler's name says Up, so the choice
                // takes effect on press; TouchDown shares the handler because both event argument
                // types derive from RoutedEventArgs.
                ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                ctl.TouchDown += LanguageCtlFullKeyBoard_MouseLeftButtonUp;
                ctl.Tag = false;
                WPLanguaeList.Children.Add(ctl);
                ctl = new LanguageControl(Application.Current.TryFindResource("str_Keyboardmode").ToString(), false, true);
                ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                ctl.TouchDown += LanguageCtlFullKeyBoard_MouseLeftButtonUp;
                ctl.Tag = true;
                WPLanguaeList.Children.Add(ctl);
            }
            else
            {
                ctl = new LanguageControl(Application.Current.TryFindResource("str_Touchscreenmode").ToString(), true, true);
                ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                ctl.TouchDown += LanguageCtlFullKeyBoard_MouseLeftButtonUp;
                ctl.Tag = false;
                WPLanguaeList.Children.Add(ctl);

                ctl = new LanguageControl(Application.Current.TryFindResource("str_Keyboardmode").ToString(), false, false);
                ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.LanguageCtlFullKeyBoard_MouseLeftButtonUp);
                ctl.TouchDown += LanguageCtlFullKeyBoard_MouseLeftButtonUp;
                ctl.Tag = true;
                WPLanguaeList.Children.Add(ctl);
            }


            scroWrap.ScrollToHome();
            // Only two entries exist, so paging stays hidden. The 120 height differs from the
            // 180-per-page layout used for languages.
            WPLanguaeList.Height = 120;
            // With exactly two entries this check always collapses spPage.
            if (WPLanguaeList.Children.Count > 3)
            {
                spPage.Visibility = Visibility.Visible;
            }
            else
            {
                spPage.Visibility = Visibility.Collapsed;
            }
        }

        private void LanguageCtlFullKeyBoard_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            LanguageControl languagectl = sender as LanguageControl;
            if (languagectl != null)
            {
                // Tag here is always a bool, unlike the language and default-mode lists where it
                // is a GetLanguageInfo. The unboxing cast depends on this handler being wired only
                // by txtblding1.
                if ((bool)languagectl.Tag)
                {
                    FullKeyBoardBool = true;
                }
                else
                {
                    FullKeyBoardBool = false;
                }
                // The label copies the entry's displayed text instead of looking the resource up
                // again, so it shows the same text the picker showed.
                var languagesname = languagectl.FindName("LanguagesName") as TextBlock;
                if (languagesname != null)
                {
                    txtblding1.Text = languagesname.Text.ToString();
                }
                zhezhao.Visibility = Visibility.Hidden;
                gdLanguage.Visibility = Visibility.Hidden;
                // Public is set before the save, so the rest of the application sees the new mode
                // even if writing the config fails.
                Public.isFullKeyboard = FullKeyBoardBool;
                // The fullKeyboard key must already exist in the exe config, because the Settings
                // indexer gives null for unknown keys. RefreshSection makes later AppSettings
                // reads see the saved value.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // bool.ToString writes the value as True or False.
                config.AppSettings.Settings["fullKeyboard"].Value = FullKeyBoardBool.ToString();
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        /// <summary>
        /// Shared setup for the picker. It shows the mask and picker, hides the other popups, and
        /// resets paging to page 1 at offset 0 so paging state from an earlier picker does not
        /// carry over.
        /// </summary>
        private void gdLanguageOrFullKey()
        {
            zhezhao.Visibility = Visibility.Visible;
            gdLanguage.Visibility = Visibility.Visible;
            // Opacity applies to the whole picker grid including its children.
            gdLanguage.Opacity = 0.7;
            gdCallingDevice.Visibility = Visibility.Hidden;
            gdCallingDeviceHelp.Visibility = Visibility.Hidden;
            gdSpLoc.Visibility = Visibility.Hidden;
            // pageNum and OffsetHeightForDishe are shared by every picker and by the up and down
            // handlers, so they must be reset whenever the list is rebuilt.
            pageNum = 1;
            OffsetHeightForDishe = 0;
            WPLanguaeList.Children.Clear();
        }
        #endregion

        /// <summary>
        /// Reopening the area popup resets every box from the saved selection, so unsaved ticks
        /// from a cancelled visit are dropped. An empty saved value checks all boxes.
        /// </summary>
        private void txtblding5_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Trim then Split: an empty setting gives a single empty entry, which the checks below
            // treat as no filter; for example " 3 7 " becomes 3 and 7.
            var selectLoc = Public.GetSelectLocs.Trim().Split(' ');
            if (selectLoc[0].Trim() == "")
            {
                AllcheckBox.IsChecked = true;
            }
            else
            {
                AllcheckBox.IsChecked = false;
            }
            for (int i = 0; i < WPLoc.Children.Count; i++)
            {
                // Every child of WPLoc is a CheckBox created by LoadLoc, and the as cast below
                // depends on that.
                CheckBox ctr = WPLoc.Children[i] as CheckBox;
                if (selectLoc[0].Trim() == "")
                {
                    ctr.IsChecked = true;
                }
                else
                {
                    bool matched = false;
                    // The loop keeps scanning after a match; matched only records whether any
                    // saved id equals this box's Tag.
                    foreach (var item in selectLoc)
                    {
                        // Ids are compared case-insensitively here, while LoadLoc compares them
                        // exactly.
                        if (item.ToLower() == ctr.Tag.ToString().ToLower())
                        {
                            ctr.IsChecked = true;
                            matched = true;
                        }
                    }
                    if (!matched)
                    {
                        ctr.IsChecked = false;
                    }
                }

            }
            gdCallingDevice.Visibility = Visibility.Hidden;
            gdCallingDeviceHelp.Visibility = Visibility.Hidden;
            gdLanguage.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Visible;
            gdSpLoc.Visibility = Visibility.Visible;
            // The title is set from the current resources on each opening, so it follows a
            // language change made earlier in this window.
            lblTitle.Content = Application.Current.TryFindResource("str_POSDisplayBusinessAreaSettings").ToString();
        }

        private void txtblding0_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // Opens the pager binding popup over the mask and hides the picker and the help
                // popup.
                gdCallingDevice.Visibility = Visibility.Visible;
                gdCallingDeviceHelp.Visibility = Visibility.Hidden;
                gdLanguage.Visibility = Visibility.Hidden;
                zhezhao.Visibility = Visibility.Visible;
                lblTitleCallingDevice.Content = Application.Current.TryFindResource("str_CallRingBindingTable").ToString();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 语言设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtblding7_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // The list is read at the moment of the tap, so a synchronization done while this
                // window is open is picked up on the next tap.
                var languages = BasicsStaticInformationClass.GetLanguageList();
                // An empty language list means nothing has been synchronized yet, so staff are
                // asked to sync instead of being shown an empty picker.
                if (languages.Count > 0)
                {
                    // Type 1 wires each entry to LanguageCtl_MouseLeftButtonUp.
                    setLanguageWindow(1, languages);
                }
                else
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_TrySynchronize").ToString()).show();
                }

            }
            catch (Exception ex)
            {
                WriteLog("txtblding7_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }
        int pageNum = 1;    //页数
        int pageCount = 0;  //总的页数  
        /// <summary>
        /// Vertical scroll offset of scroWrap; it moves in steps of 180 and stays in step with
        /// pageNum through the up and down handlers.
        /// </summary>
        private double OffsetHeightForDishe = 0;
        /// <summary>
        /// LanguageType 0 builds the default service-mode picker and 1 builds the language picker.
        /// The picker shows three entries per 180-unit page.
        /// </summary>
        private void setLanguageWindow(int LanguageType, List<GetLanguageInfo> choices)
        {
            // Clears the list first, so the picker shows only the entries passed in this call.
            gdLanguageOrFullKey();
            for (int i = 0; i < choices.Count; i++)
            {
                LanguageControl ctl = new LanguageControl(choices[i].langname, true, false);
                // The whole GetLanguageInfo goes into Tag, and the two selection handlers cast it
                // back to read languageid and langname.
                ctl.Tag = choices[i];
                // A LanguageType other than 0 or 1 still adds entries but wires no handler, so
                // tapping them does nothing.
                if (LanguageType == 0)
                {
                    ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.Defaultformat_MouseLeftButtonUp);
                    ctl.TouchDown += new EventHandler<TouchEventArgs>(this.Defaultformat_MouseLeftButtonUp);
                }
                else if (LanguageType == 1)
                {
                    ctl.MouseLeftButtonDown += new MouseButtonEventHandler(this.LanguageCtl_MouseLeftButtonUp);
                    ctl.TouchDown += new EventHandler<TouchEventArgs>(this.LanguageCtl_MouseLeftButtonUp);
                }
                WPLanguaeList.Children.Add(ctl);
            }

            // Counts the children just added, which equals choices.Count because the list was
            // cleared first.
            var pagTotal = WPLanguaeList.Children.Count;             //总项数

            if (pagTotal > 3)
            {
                spPage.Visibility = Visibility.Visible;
            }
            else
            {
                spPage.Visibility = Visibility.Collapsed;
            }
            // Rounds up to whole pages. With 7 entries, 7/3 is 2 with a remainder, giving 3 pages
            // and a panel height of 540.
            pageCount = pagTotal % 3 == 0 ? pagTotal / 3 : pagTotal / 3 + 1;                               //总页数
            // Example: 2 entries give pageCount 1 and height 180; 3 entries still give 1 and 180;
            // 4 entries give 2 and 360.
            WPLanguaeList.Height = 180 * pageCount;

            // The foreach casts every child to LanguageControl, which holds because this method
            // adds nothing else to the list.
            foreach (LanguageControl item in WPLanguaeList.Children)
            {
                var languagesName = item.FindName("LanguagesName") as TextBlock;
                if (languagesName != null)
                {
                    if (LanguageType == 0)
                    {
                        // The current choice is marked by matching its displayed text, so two
                        // entries with the same name would both be marked.
                        if (languagesName.Text.ToString() == this.txtblding8.Text.ToString())
                        {
                            // A match is shown by the #1fae92 text colour together with the imgGou
                            // image inside the entry.
                            languagesName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            var imgGou = item.FindName("imgGou") as Image;
                            if (imgGou != null)
                            {
                                imgGou.Visibility = Visibility.Visible;
                            }
                        }
                    }
                    else if (LanguageType == 1)
                    {
                        if (languagesName.Text.ToString() == txtblding7.Text.ToString())
                        {
                            languagesName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                            var imgGou = item.FindName("imgGou") as Image;
                            if (imgGou != null)
                            {
                                imgGou.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }

            scroWrap.ScrollToHome();
            // The label starts at page 1, for example 1/3 with seven entries.
            lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
        }


        #region 语言设置
        /// <summary>
        ///语言设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageCtl_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            LanguageControl ctl = sender as LanguageControl;
            // These locals are captured by the task lambda; the UI thread reads them only after
            // task.Result has returned.
            var msg = "";
            var code = "";
            string languagename = "";
            string txtblding = "";
            string txtblding8 = "";
            string txtOverTime = "";
            if (ctl != null)
            {
                try
                {
                    // A Tag that is not a GetLanguageInfo gives null here, and the access inside
                    // the task then throws; task.Result rethrows that as an AggregateException,
                    // which the catch below logs.
                    var item = (ctl.Tag as GetLanguageInfo);
                    zhezhao.Visibility = Visibility.Hidden;
                    gdLanguage.Visibility = Visibility.Hidden;
                    // SendLanguage and the resource lookups run on a pool thread, but task.Result
                    // below blocks the UI thread until they finish. The window stays unresponsive
                    // while the call is pending.
                    Task<string> task = new Task<string>(() =>
                    {
                        // The request carries the login number, the user mode and the chosen
                        // languageid; only code and msg of the reply are used.
                        ApiModel retModel = PelvaVia.Catering.UIs.WpfPos.dishes.dishesApiClass.SendLanguage(Public.LoginNo, Public.usermode, item.languageid);
                        if (retModel != null)
                        {
                            msg = retModel.msg;
                            code = retModel.code;
                        }
                        // Only code "0" counts as success. On any other code, or a null reply, an
                        // empty string is returned and the server message (possibly empty) is
                        // shown.
                        if (code == "0")
                        {
                            languagename = item.langname;
                            // LoadLanguage runs before the label texts are looked up, so the
                            // lookups below see whatever resources it has put in place.
                            BasicsStaticInformationClass.LoadLanguage(item.langname, item.languageid.ToString(), item.language, item.country);
                            if (Public.isFullKeyboard)
                            {
                                txtblding = Application.Current.TryFindResource("str_Keyboardmode").ToString();
                            }
                            else
                            {
                                txtblding = Application.Current.TryFindResource("str_Touchscreenmode").ToString();
                            }

                            // Same three-way choice as in the constructor: "0" and any unknown
                            // value give the Chinese food format label.
                            if (Public.strLoginbyDefault == "0")
                            {
                                txtblding8 = Application.Current.TryFindResource("str_Chinesefoodformats").ToString();
                            }
                            else if (Public.strLoginbyDefault == "1")
                            {
                                txtblding8 = Application.Current.TryFindResource("str_Fastfoodformats").ToString();
                            }
                            else
                            {
                                txtblding8 = Application.Current.TryFindResource("str_Chinesefoodformats").ToString();
                            }
                            if (ConfigurationManager.AppSettings["overtimeset"] != null && ConfigurationManager.AppSettings["overtimeset"].ToString() != "")
                            {
                                //秒后操作自动锁屏
                                txtOverTime = string.Format(Application.Current.TryFindResource("str_SecondOperatingAutomaticLockScree").ToString(), ConfigurationManager.AppSettings["overtimeset"]);
                            }
                            else
                            {
                                //设置
                                txtOverTime = Application.Current.TryFindResource("str_Setup").ToString();
                            }
                            // The four texts are joined with '&' and split back in order: keyboard
                            // mode, language, default mode, lock time. None of them may contain
                            // '&', or the fields shift.
                            return txtblding + "&" + languagename + "&" + txtblding8 + "&" + txtOverTime;
                        }
                        return "";
                    });
                    task.Start();
                    if (task.Result != "")
                    {
                        // Index 0 is the keyboard label, 1 the language, 2 the default mode and 3
                        // the lock time, matching the join order inside the task.
                        var localtext = task.Result.Split('&');
                        txtblding7.Text = localtext[1];
                        txtblding1.Text = localtext[0];
                        this.txtblding8.Text = localtext[2];
                        txtOverTimeSet.Text = localtext[3];
                    }
                    else
                    {
                        // On failure msg may be empty, for example when the reply was null, and
                        // the dialog then shows only its title and error icon.
                        MsgBox msgbox = new MsgBox(Application.Current.TryFindResource("str_Systemnote").ToString(), msg, MsgBoxButton.OK, MsgBoxImage.Error) { Owner = this, ShowInTaskbar = false };
                        msgbox.ShowDialog();
                    }
                    // Dispose is reached only after Result has waited for the task to finish.
                    task.Dispose();
                }
                catch (Exception ex)
                {
                    WriteLog("user.modeSetting出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);

                }

            }
        }
        #endregion

        #region 默认模式设置
        private void Defaultformat_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            LanguageControl ctl = sender as LanguageControl;
            if (ctl != null)
            {
                try
                {
                    // The entries come from txtblding8_MouseLeftButtonUp, so langname is the
                    // display text and languageid is 0 or 1.
                    var currentitem = (ctl.Tag as GetLanguageInfo);
                    zhezhao.Visibility = Visibility.Hidden;
                    gdLanguage.Visibility = Visibility.Hidden;
                    // The label changes before the save; if the save throws, the catch logs it and
                    // Public.strLoginbyDefault keeps the old value while the label shows the new
                    // one.
                    txtblding8.Text = currentitem.langname;
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    // The mode picker reuses GetLanguageInfo, so languageid carries the mode: 0 is
                    // dine-in and 1 is fast food. It is written to LoginbyDefault, which gd_home
                    // reads.
                    config.AppSettings.Settings["LoginbyDefault"].Value = currentitem.languageid.ToString();
                    config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");
                    Public.strLoginbyDefault = currentitem.languageid.ToString();
                }
                catch (Exception ex)
                {
                    WriteLog("Defaultformat_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);

                }
            }
        }
        /// <summary>
        ///设置默认快餐中餐模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtblding8_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                List<GetLanguageInfo> serviceModes = new List<GetLanguageInfo>();
                GetLanguageInfo item = new GetLanguageInfo();
                // Builds the fixed two-entry list that setLanguageWindow shows with type 0. The
                // count check below can never be zero here.
                for (int i = 0; i < 2; i++)
                {
                    // A fresh object on each pass keeps the two entries separate; reusing one item
                    // would make both entries share one langname and languageid.
                    item = new GetLanguageInfo();
                    if (i == 0)
                    {
                        item.langname = Application.Current.TryFindResource("str_Chinesefoodformats").ToString();
                        // languageid 0 is the value gd_home and the constructor treat as the
                        // Chinese food format choice.
                        item.languageid = 0;
                    }
                    else
                    {
                        item.langname = Application.Current.TryFindResource("str_Fastfoodformats").ToString();
                        item.languageid = 1;
                    }
                    serviceModes.Add(item);
                }

                if (serviceModes.Count > 0)
                {
                    setLanguageWindow(0, serviceModes);
                }
                else
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_TrySynchronize").ToString()).show();
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtblding8_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        private void txtblding9_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Modal: this window stays blocked until CustomSettings closes, and nothing in this
            // window is refreshed afterwards.
            new CustomSettings { Owner = this, ShowInTaskbar = false }.ShowDialog();
        }
        #endregion


        #region 翻页
        private void up_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                up.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/upontoushang.png", UriKind.Relative));
                // The offset steps by 180, one page, to match the height of scroWrap. At offset 0
                // the page number is left unchanged.
                if (OffsetHeightForDishe <= 0)
                {
                    return;
                }
                else
                {
                    // Example: page 3 at offset 360 becomes page 2 at offset 180, and another tap
                    // gives page 1 at offset 0.
                    pageNum = pageNum - 1;
                    lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                    OffsetHeightForDishe = OffsetHeightForDishe - 180;
                    scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
                }
            }
            catch (Exception)
            {

            }
        }

        private void down_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                down.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/dishes/downontouxia.png", UriKind.Relative));
                // Stops at the scrollable end or at the last page, whichever comes first, so
                // pageNum never goes past pageCount.
                if (OffsetHeightForDishe >= scroWrap.ScrollableHeight)
                {
                    return;
                }
                else
                {
                    // Example with seven entries: taps go from page 1 at 0 to page 2 at 180 and
                    // page 3 at 360; a fourth tap stops on the page check.
                    if (pageNum < pageCount)
                    {
                        pageNum = pageNum + 1;
                        lblPage.Content = string.Format("{0}/{1}", pageNum, pageCount);
                        OffsetHeightForDishe = OffsetHeightForDishe + 180;
                        scroWrap.ScrollToVerticalOffset(OffsetHeightForDishe);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        /// <summary>
        /// 台号输入框获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTableNo_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the box for keypad edits; SelectAll makes the next keypad digit replace the
            // whole number, since Calculator1_NumClick replaces the selection.
            tbname = txtTableNo;
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// 台号输入框内容改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTableNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This only warns. The text is kept, and the binding itself does not check the number.
            if (!string.IsNullOrEmpty(txtTableNo.Text.Trim()))
            {
                // Patterns.IsNumber decides what counts as a number; a toast appears on every
                // change while the text fails that test.
                if (!Patterns.IsNumber(txtTableNo.Text.ToString().Trim()))
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Theenteredtablenumberisnotinthecorrectformat").ToString()).show();
                    return;
                }
            }
        }

        /// <summary>
        /// 台号输入框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtTableNo_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        #region 绑定叫号机
        /// <summary>
        /// 点击绑定叫号机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnbinding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // CallingTableNo fills errMsg on failure; it starts empty, so an untouched value
                // after the call means success.
                string errMsg = "";
                // Only the first configured pager device is used. With none configured, staff are
                // told to set one up first.
                if (BasicsStaticInformationClass.getCallingDeviceCls.Count > 0)
                {
                    // The table number is only checked for being non-empty here; its format is
                    // only warned about in txtTableNo_TextChanged.
                    if (txtTableNo.Text.Trim().Length == 0)
                    {
                        Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseenterthetablenumber").ToString()).show();
                        return;
                    }
                    // The pager call reports failure through errMsg. An empty errMsg is treated as
                    // success.
                    CallingDeviceCls.CallingTableNo(BasicsStaticInformationClass.getCallingDeviceCls[0], txtTableNo.Text.Trim(), ref errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        // BeginInvoke queues the toast on the dispatcher, so it appears after this
                        // handler returns instead of inside it.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(gd_desc, errMsg).show();
                        }));
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Bindingsuccess").ToString()).show();
                        }));
                    }
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Callerdevicenotset").ToString()).show();
                    }));
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 点击操作帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbindingHelp_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // The help popup replaces the pager popup over the same mask, and btnbindingHelp_Click
            // swaps them back.
            gdCallingDeviceHelp.Visibility = Visibility.Visible;
            gdCallingDevice.Visibility = Visibility.Hidden;
            gdLanguage.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Visible;
            lblTitleCallingDeviceHelp.Content = Application.Current.TryFindResource("str_Bindingoperationinstructions").ToString();
        }

        /// <summary>
        /// 点击知道了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnbindingHelp_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            gdCallingDeviceHelp.Visibility = Visibility.Hidden;
            gdCallingDevice.Visibility = Visibility.Visible;
            gdLanguage.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Visible;
            // Focus matters because Calculator1_NumClick only edits txtTableNo while it has focus.
            txtTableNo.Focus();
        }

        #endregion

        /// <summary>
        /// 点击副屏开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgFuPing_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                if (FupingBool)
                {
                    imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                    FupingBool = false;
                }
                else
                {
                    imgFuPing.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                    FupingBool = true;
                }
                // The flag is updated in memory before the config save, so the second screen
                // follows the new choice even if the save fails. Any exception is swallowed.
                getfromWindowFlagClass.FuPingOpenFlag = FupingBool;

                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Written to the fupingOpened key as True or False, the same form the other bool
                // switches use.
                config.AppSettings.Settings["fupingOpened"].Value = FupingBool.ToString();
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception)
            {
            }
        }

        private void imgWXReminding_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (WXRemindingBool)
            {
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                WXRemindingBool = false;
            }
            else
            {
                imgWXReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                WXRemindingBool = true;
            }
            // Public is updated before the config is opened, so the in-memory flag changes even if
            // the save below throws.
            Public.isWXReminding = WXRemindingBool;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["WXReminding"].Value = WXRemindingBool.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void imgAutoCOReminding_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (AutoCORemindingBool)
            {
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                AutoCORemindingBool = false;
            }
            else
            {
                imgAutoCOReminding.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                AutoCORemindingBool = true;
            }
            Public.isAutoCOReminding = AutoCORemindingBool;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The key is AutoCheckOutReminding, a name that differs from both the field and the
            // Public flag.
            config.AppSettings.Settings["AutoCheckOutReminding"].Value = AutoCORemindingBool.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Hides every popup and the mask without writing any setting.
            gdCallingDevice.Visibility = Visibility.Hidden;
            gdCallingDeviceHelp.Visibility = Visibility.Hidden;
            gdSpLoc.Visibility = Visibility.Hidden;
            gdLanguage.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Hidden;
        }
        private void txtOverTimeSet_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            try
            {
                // Background = { Opacity = 0.7 } changes the dialog's existing background brush
                // instead of assigning a new one, and Owner keeps the dialog above this window.
                var overwindow = new PelvaVia.Catering.UIs.WpfPos.dishes.OverTimeSet() { ShowInTaskbar = false, Topmost = true, Owner = this, Background = { Opacity = 0.7 } };
                // Only a true dialog result rereads overtimeset; false leaves the label as it was.
                if (overwindow.ShowDialog().Value)
                {
                    GetOverTimeSet();
                }
            }
            catch (Exception ex)
            {
                WriteLog("txtOverTimeSet_MouseLeftButtonUp出错:" + ex.Source + ex.InnerException + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a space-separated list of checked area ids from Tag. Example: for boxes 3, 5 and
        /// 7 with 3 and 7 checked, the key is "3 7". If the first box is unchecked, the later ids
        /// start with a space, which Trim removes.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            bool allChecked = true;
            string key = "";
            // When the all box is checked the loop is skipped, key stays empty and allChecked
            // stays true, so the saved value is empty.
            if (AllcheckBox.IsChecked == false)
            {
                for (int i = 0; i < WPLoc.Children.Count; i++)
                {
                    CheckBox choosebox = WPLoc.Children[i] as CheckBox;
                    if (choosebox != null)
                    {
                        if (i == 0)
                        {
                            if (choosebox.IsChecked.Value)
                            {
                                key += choosebox.Tag.ToString();
                            }
                            else
                            {
                                // Any unchecked box clears allChecked. Example: areas 3, 5 and 7
                                // all ticked by hand with the all box off give key "3 5 7",
                                // allChecked stays true, and the key is reset to empty below.
                                allChecked = false;
                            }
                        }
                        else
                        {
                            if (choosebox.IsChecked.Value)
                            {
                                key = key + " " + choosebox.Tag.ToString();
                            }
                            else
                            {
                                allChecked = false;
                            }
                        }
                    }
                }
            }
            // With "all" unchecked, at least one area must be picked. An empty selection would be
            // stored as "no filter" and would show every area.
            if (key.Trim().Length == 0)
            {
                if (AllcheckBox.IsChecked == false)
                {
                    Toast.makeText(gd_desc, Application.Current.TryFindResource("str_Pleaseselectatleastoneoperatingdistrict").ToString()).show();
                    return;
                }
            }
            // allChecked stays true only when every box is checked, or when "all" is checked and the
            // loop is skipped. Both are stored as an empty value, which means all areas.
            if (allChecked)
            {
                key = "";
            }
            // RefreshBool is set before MainWindow is created below.
            Public.RefreshBool = 1;
            // Public and the getSelectLoc key get the same trimmed value, which LoadLoc and
            // txtblding5 later split on spaces.
            Public.GetSelectLocs = key.Trim();
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["getSelectLoc"].Value = key.Trim();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            var simpleReminder = new PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder(Application.Current.TryFindResource("str_SuccessfullyOperated").ToString(), 2);
            // ShowDialog blocks until the reminder closes, so MainWindow opens only after it.
            simpleReminder.ShowDialog();
            // Saving always returns to MainWindow, whatever the default mode is, and RefreshBool
            // asks it to reload.
            new MainWindow().Show();
            Close();
        }

        private void AllcheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // The Click handler runs after the box has toggled, so IsChecked already holds the new
            // state that every area box copies.
            if ((sender as CheckBox).IsChecked.Value)
            {
                checkBoxIschecked(true);
            }
            else
            {
                checkBoxIschecked(false);
            }
        }
        /// <summary>
        /// Sets every area box to the same state. Non-CheckBox children are skipped.
        /// </summary>
        private void checkBoxIschecked(bool boolflag)
        {
            // Setting IsChecked from code does not raise Click, so Loc_CheckBox_Click does not run
            // for these changes.
            for (int i = 0; i < WPLoc.Children.Count; i++)
            {
                CheckBox ctr = WPLoc.Children[i] as CheckBox;
                if (ctr != null)
                {
                    ctr.IsChecked = boolflag;
                }
            }
        }

        /// <summary>
        /// Keypad input only reaches the table-number box, and only while it has focus.
        /// </summary>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // Falls back to txtTableNo when no box has been focused yet, so tbname is not null
            // below.
            if (tbname == null)
                tbname = txtTableNo;
            var NumText = e.Num;
            // An empty Num ends the handler whatever the key type, so a key that sends no text
            // cannot delete or clear either.
            if (String.IsNullOrEmpty(NumText))
                return;

            int index;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    if (txtTableNo.IsFocused)
                    {
                        // Example: text 12 with the caret at 1 and no selection plus key 5 gives
                        // 152 with the caret at 2; key 00 at the end of 12 gives 1200 with the
                        // caret at 4.
                        index = tbname.SelectionStart;
                        // Replaces the selection, or inserts at the caret, then moves the caret
                        // past the typed text. The "00" key adds two characters, so the caret
                        // moves two places.
                        tbname.Text = tbname.Text.Substring(0, index) + NumText
                            + tbname.Text.Substring(index + tbname.SelectedText.Length);
                        if (NumText == "00")
                            index = index + 2;
                        else
                            index = index + 1;
                        tbname.Focus();
                        tbname.Select(index, 0);
                    }
                    break;
                case CalculatorKeyType.Delete:
                    if (txtTableNo.IsFocused)
                    {
                        index = tbname.SelectionStart;
                        // With a selection, only the selection is removed. Without one, the
                        // character before the caret is removed. At position 0 with no selection
                        // there is nothing to delete.
                        int tembs = (tbname.SelectedText.Length > 0) ? index : index - 1;

                        if ((index == 0) && (tbname.SelectedText.Length <= 0))
                        { return; }

                        // Example: 152 with the caret at 2 and no selection removes the 5, leaving
                        // 12 with the caret at 1; with 52 selected from position 1 both go,
                        // leaving 1.
                        tbname.Text = tbname.Text.Substring(0, tembs)
                            + tbname.Text.Substring(index + tbname.SelectedText.Length);
                        tbname.Focus();
                        tbname.Select(tembs, 0);
                    }
                    break;
                case CalculatorKeyType.FunctionButton:
                    if (txtTableNo.IsFocused)
                    {
                        // The function key empties the box, but only while txtTableNo has focus;
                        // the OK key does nothing here.
                        txtTableNo.Clear();
                    }
                    break;
                case CalculatorKeyType.OK:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 点击外卖播报开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgTakeOutFood_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (TakeOutFoodVoiceBool)
            {
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                TakeOutFoodVoiceBool = false;
            }
            else
            {
                imgTakeOutFood.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                TakeOutFoodVoiceBool = true;
            }
            // Saved under the key TakeOutFoodVoice.
            Public.isTakeOutFoodVoice = TakeOutFoodVoiceBool;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["TakeOutFoodVoice"].Value = TakeOutFoodVoiceBool.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void imgKCCheckOutPaymentMsg_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (KCDoubleCheckOutPaymentMsgBool)
            {
                imgKCCheckOutPaymentMsg.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                KCDoubleCheckOutPaymentMsgBool = false;
            }
            else
            {
                imgKCCheckOutPaymentMsg.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                KCDoubleCheckOutPaymentMsgBool = true;
            }
            Public.KCDoubleCheckOutPaymentMsgBool = KCDoubleCheckOutPaymentMsgBool;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["KCCheckOutPaymentMsgBool"].Value = KCDoubleCheckOutPaymentMsgBool.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void WriteLog(string content)
        {
            // Every log line from this window goes under the localized str_Setting text, so the
            // category follows the current language.
            Api.WriteLog(Application.Current.TryFindResource("str_Setting").ToString(), content);
        }

        /// <summary>
        /// Drops references to child controls and the pager helper after the window unloads, then
        /// asks WindowCommon to reclaim memory. Errors during cleanup are ignored.
        /// </summary>
        private void ModeSettingsName_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // grdMain is cleared before it is set to null, so its children are detached first.
                grdMain.Children.Clear();
                WPLoc.Children.Clear();
                lbl1 = null;
                lbl2 = null;
                lbl3 = null;
                lbl4 = null;
                lbl5 = null;
                lbl6 = null;
                spFullKeyboard = null;
                spFuping = null;
                spWXReminding = null;
                spAutoCOReminding = null;
                spLoc = null;
                spTakeOutFood = null;
                Loc_CheckBox = null;
                btn_cancel = null;
                btn_ok = null;
                grdMain = null;
                AllcheckBox = null;
                tbname = null;
                label1 = null;
                txtTableNo = null;
                btnbinding = null;
                imgbingdingHelp = null;
                txtbindingHelp = null;
                imgbingdingHelp1 = null;
                txtbindingHelp0 = null;
                txtbindingHelp1 = null;
                txtbindingHelp2 = null;
                txtbindingHelp3 = null;
                txtbindingHelp4 = null;
                btnbindingHelp = null;
                CallingDeviceCls = null;
                calculator1 = null;
                // FlushMemory runs only after all the references above have been dropped.
                WindowCommon.FlushMemory();
            }
            catch (Exception)
            {
            }
        }

        private void imgCallingDeviceClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Closes the pager popup, its help and the picker together with the mask.
            gdCallingDevice.Visibility = Visibility.Hidden;
            gdCallingDeviceHelp.Visibility = Visibility.Hidden;
            gdLanguage.Visibility = Visibility.Hidden;
            zhezhao.Visibility = Visibility.Hidden;
        }


        private void imgKCShowthesameiteminthesamelinewhenordering_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (KCShowTheSameItemInTheSameLineWhenOrderingBool)
            {
                imgKCShowthesameiteminthesamelinewhenordering.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                KCShowTheSameItemInTheSameLineWhenOrderingBool = false;
            }
            else
            {
                imgKCShowthesameiteminthesamelinewhenordering.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                KCShowTheSameItemInTheSameLineWhenOrderingBool = true;
            }
            Public.KCShowTheSameItemInTheSameLineWhenOrderingBool = KCShowTheSameItemInTheSameLineWhenOrderingBool;
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["KCShowTheSameItemInTheSameLineWhenOrderingBool"].Value = KCShowTheSameItemInTheSameLineWhenOrderingBool.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void imgPrintRemind_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            if (PrintTaskAbnormalVoiceReminderBool)
            {
                imgPrintRemind.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                PrintTaskAbnormalVoiceReminderBool = false;
            }
            else
            {
                imgPrintRemind.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                PrintTaskAbnormalVoiceReminderBool = true;
            }
            Public.PrintTaskAbnormalVoiceReminderBool = PrintTaskAbnormalVoiceReminderBool;
            // Goes through SetConfigurationManager with the same key name as the Public flag.
            SetConfigurationManager("PrintTaskAbnormalVoiceReminderBool", PrintTaskAbnormalVoiceReminderBool.ToString());
        }

        /// <summary>
        /// The key must already exist in the exe config, because the Settings indexer gives null
        /// for unknown keys. RefreshSection makes later AppSettings reads return the new value.
        /// </summary>
        private void SetConfigurationManager(string keyStr, string valueStr)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[keyStr].Value = valueStr;
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void prestoreOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Any stored value other than "0", including "1", counts as on, so the next tap writes
            // "0".
            if (Global.GetConfigValue("PrestoreOnOff", "0") == "0")
            {
                Global.SetConfigValue("PrestoreOnOff", "1");
                prestoreOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
            }
            else
            {
                Global.SetConfigValue("PrestoreOnOff", "0");
                prestoreOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// KC显示订单编号开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderNoOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // No local copy: Public.OrderNoOnOffBool is read and flipped directly and saved under
            // the key OrderNoOnOffBool.
            if (!Public.OrderNoOnOffBool)
            {
                OrderNoOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                Public.OrderNoOnOffBool = true;
                SetConfigurationManager("OrderNoOnOffBool", Public.OrderNoOnOffBool.ToString());
            }
            else
            {
                OrderNoOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                Public.OrderNoOnOffBool = false;
                SetConfigurationManager("OrderNoOnOffBool", Public.OrderNoOnOffBool.ToString());
            }
        }

        private void GuQingOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Same pattern: Public.GuQingOnOffBool is flipped and saved under the key
            // GuQingOnOffBool.
            if (!Public.GuQingOnOffBool)
            {
                GuQingOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                Public.GuQingOnOffBool = true;
                SetConfigurationManager("GuQingOnOffBool", Public.GuQingOnOffBool.ToString());
            }
            else
            {
                GuQingOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                Public.GuQingOnOffBool = false;
                SetConfigurationManager("GuQingOnOffBool", Public.GuQingOnOffBool.ToString());
            }
        }

        private void PaymentOrderOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Flips Public.PaymentOrderOnOffBool and saves it under the same key name.
            if (!Public.PaymentOrderOnOffBool)
            {
                PaymentOrderOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                Public.PaymentOrderOnOffBool = true;
                SetConfigurationManager("PaymentOrderOnOffBool", Public.PaymentOrderOnOffBool.ToString());
            }
            else
            {
                PaymentOrderOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                Public.PaymentOrderOnOffBool = false;
                SetConfigurationManager("PaymentOrderOnOffBool", Public.PaymentOrderOnOffBool.ToString());
            }
        }

        /// <summary>
        /// A trailing comma is stripped before saving, so "1,3,2," is stored as "1,3,2". An empty
        /// value is stored as empty.
        /// </summary>
        public void SavePaymentTypeSortConfig(string value)
        {
            try
            {
                // A null value throws inside TrimEnd and is swallowed, so nothing is saved; only
                // trailing commas are removed, not leading or inner ones.
                Global.SetConfigValue("PaymentTypeOrder", value.TrimEnd(new char[] { ',' }));
            }
            catch
            {
            }
        }

        private void CornerMarkOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            // Flips Public.CornerMarkOnOffBool and saves it under CornerMarkOnOffBool.
            if (!Public.CornerMarkOnOffBool)
            {
                CornerMarkOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                Public.CornerMarkOnOffBool = true;
                SetConfigurationManager("CornerMarkOnOffBool", Public.CornerMarkOnOffBool.ToString());
            }
            else
            {
                CornerMarkOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                Public.CornerMarkOnOffBool = false;
                SetConfigurationManager("CornerMarkOnOffBool", Public.CornerMarkOnOffBool.ToString());
            }
        }

        /// <summary>
        /// Toggles the box by hand because the touch event is marked handled, then applies the new
        /// state to every area box.
        /// </summary>
        private void AllcheckBox_TouchDown(object sender, TouchEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                if (checkbox.IsChecked.Value)
                {
                    checkbox.IsChecked = false;
                }
                else
                {
                    checkbox.IsChecked = true;
                }
            }
            if (checkbox.IsChecked.Value)
            {
                checkBoxIschecked(true);
            }
            else
            {
                checkBoxIschecked(false);
            }
        }

        /// <summary>
        /// Focusing on touch lets keypad input reach the box, since Calculator1_NumClick checks
        /// IsFocused before editing.
        /// </summary>
        private void TxtTableNo_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Toggles are logged so changes to the multi-touch setting can be traced. In the XAML this
        /// switch is wired to mouse only, with no TouchDown handler.
        /// </summary>
        private void MultiTouchOnOff_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            if (!Public.MultiTouch)
            {
                WriteLog($"禁用实时触摸:开");
                MultiTouchOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/on.png", UriKind.Relative));
                Public.MultiTouch = true;
                SetConfigurationManager("MultiTouchBool", Public.MultiTouch.ToString());
            }
            else
            {
                WriteLog($"禁用实时触摸:关");
                MultiTouchOnOff.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/TakeOutFood/off.png", UriKind.Relative));
                Public.MultiTouch = false;
                SetConfigurationManager("MultiTouchBool", Public.MultiTouch.ToString());
            }
        }

        /// <summary>
        /// Keeps memory and config in step for the voice add-in. A failed save is ignored, which
        /// can leave Public changed but the config not updated.
        /// </summary>
        public void SaveMobilePaymentVoiceReminderConfig(bool IsOpenBool, int VoiceType)
        {
            try
            {
                // Each Public value is set just before its config write, so if the first write
                // throws, the voice type is neither set nor saved.
                Public.MobilePaymentVoiceReminderIsOpen = IsOpenBool;
                Global.SetConfigValue("MobilePaymentVoiceReminderIsOpen", IsOpenBool.ToString());
                Public.MobilePaymentVoiceReminderVoiceType = VoiceType;
                Global.SetConfigValue("MobilePaymentVoiceReminderVoiceType", VoiceType.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// 设置员工餐导航图标显示
        /// </summary>
        /// <param name="staffMeal"></param>
        public void SetStaffMeal(bool staffMeal)
        {
            // Shows or hides the staff-meal entry in the side menu of this window immediately.
            menuControl.SetIconVisible((int)Public.MenuWindow.StaffMeal, staffMeal);
        }

        /// <summary>
        /// 重新加载导航栏
        /// </summary>
        public void ReloadNav()
        {
            // Rebuilds the side menu, for example after a setting changes which entries it should
            // list.
            menuControl.Init();
        }
    }
}
