/*
 * Runs a full-screen dimmed dialog that asks a member for a payment password or a verification
 * code during settlement. The constructor stores the card and business identifiers and sets the
 * label and hint text from the type. The confirm handler sends the typed secret to the member
 * service and closes with a true result only on success. The reset link asks the employee service
 * to reset the card's transaction secret. The on-screen keypad types into the focused password box
 * by sending simulated key events.
 */
using SimpleReminder = PelvaVia.Catering.UIs.PublicForms.MessageReminder.SimpleReminder;
using Newtonsoft.Json;
using PelvaVia.Catering.BusinessMethodService;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Member;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Service.Member;
using PelvaVia.Catering.Service.User;
using PelvaVia.Catering.UIs.WpfPos.MessageReminder;
using PelvaVia.Catering.WpfControls;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts
{
    /// <summary>
    /// MemberPasswordCheck.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPasswordCheck : Window
    {
        /// <summary>
        /// The business id and card number are sent unchanged in the verify request, and the card
        /// number is also sent in the reset request.
        /// </summary>
        private string bizId;
        private string cardNumber;
        /// <summary>
        /// A value of 1 selects payment-password mode, and any other value selects
        /// verification-code mode. The value is also sent as verify_type.
        /// </summary>
        private int type;
        int isstorecard;
        public MemberPasswordCheck(string bizId, string cardNumber, int type, int isstorecard)
        {
            WebUtils.WriteLog("会员密码验证窗体", string.Format("构造方法开始：bizId={0},cardNumber={1},type={2}", bizId, cardNumber, type));
            this.isstorecard = isstorecard;
            this.bizId = bizId;
            this.cardNumber = cardNumber;
            this.type = type;
            InitializeComponent();



            this.ResizeMode = ResizeMode.NoResize;//窗体不可调节大小
            // Maximized state, full screen width, no title bar and a black background at 0.7
            // opacity together cover the screen with a dim overlay.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;

            this.WindowStyle = WindowStyle.None;//去标题栏
            // WPF only accepts AllowsTransparency as true when WindowStyle is None, which the
            // previous line sets.
            this.AllowsTransparency = true;
            this.WindowState = WindowState.Maximized;//全屏
            this.ShowInTaskbar = false;
            TextBlock hint = null;
            // The hint text is the TextBlock drawn by a VisualBrush held in txtTip's resources.
            // When there are several resources, the last one enumerated wins, and the code expects
            // at least one.
            foreach (var item in txtTip.Resources.Values)
            {
                hint = (TextBlock)((VisualBrush)item).Visual;
            }
            if (type ==1)
            {
                this.tb.Text = Application.Current.FindResource("str_Paymentpassword").ToString();
                hint.Text = Application.Current.FindResource("m_202206091107").ToString();
            }
            else
            {
                this.tb.Text = Application.Current.FindResource("str_Verificationcode").ToString();
                hint.Text = Application.Current.FindResource("m_202206091108").ToString();
            }

            // The password box takes focus so that key events simulated by the keypad land in it.
            txtTip.Focus();
            WebUtils.WriteLog("会员密码验证窗体", "构造方法结束");
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // Setting DialogResult to false closes the dialog, and the caller's ShowDialog returns
            // false.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 确定会员支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            // The typed password or code is sent as verify_code, with verify_type taken from the
            // constructor's type.
            GatewayModel<Gateway_Result> gateway = new MemberService().DealLockVerify(new MemberLockVerifyRequest { isstorecard =isstorecard, biz_id = this.bizId, cno = this.cardNumber, verify_type = this.type, verify_code = txtTip.Password }, true);
            // Success needs all four checks: a response, code "0", a non-null list and errcode 0.
            // In any other case the dialog stays open, so the user can retry.
            if (gateway != null && gateway.code == "0" && gateway.list != null && gateway.list.errcode == 0)
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                // When the response or its list is null, the reminder gets a null message.
                SimpleReminder simpleReminder = new SimpleReminder(gateway?.list?.errmsg, 2);
                simpleReminder.ShowDialog();
            }
        }
        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_TouchDown(object sender, RoutedEventArgs e)
        {

            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }

                // The reset request carries only the card number.
                MembrerResetClass membrerResetClass = new MembrerResetClass();
                membrerResetClass.cno = cardNumber;
                WeiLiveModel w = new EmployeeService().GetUserresetTransSecret(membrerResetClass, true);
                // The else-if is the exact complement of this test, so exactly one reminder is
                // shown.
                if (w != null && w.code == "0")
                {
                    SimpleReminder simpleReminder = new SimpleReminder(Application.Current.FindResource("str_Operatedsuccessfully").ToString(), 2);
                    simpleReminder.ShowDialog();
                }
                else if (w == null || w.code != "0")
                {
                    SimpleReminder simpleReminder = new SimpleReminder(w?.msg, 2);
                    simpleReminder.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the user sees no message.
                WebUtils.WriteLog("MemberPasswordCheck", "重置密码错误：" + ex.Message + ex.StackTrace + ex.Source);
            }

        }

        //按键精灵仿真


        /// <summary>
        /// 调用USER32.DLL，实现键盘或鼠标的仿真
        /// VIRTUALKEYCODE
        /// </summary>
        /// <param name="bVk"></param>
        /// <param name="bScan"></param>
        /// <param name="dwFlags"></param>
        /// <param name="dwExtralnfo"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern int keybd_event(System.Windows.Forms.Keys bVk, byte bScan, int dwFlags, int dwExtralnfo);
        /// <summary>
        /// 计算器按键输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            // An empty Num ends the handler before the key type is checked, so even Delete and
            // DeleteAll do nothing when Num is empty.
            if (string.IsNullOrEmpty(e.Num))
            {
                return;
            }

            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                    // Each digit string maps to one key event. Num strings not listed here send
                    // nothing.
                    switch (e.Num)
                    {
                        case "1":
                            keybd_event(System.Windows.Forms.Keys.D1, 0, 0, 0);
                            break;
                        case "2":
                            keybd_event(System.Windows.Forms.Keys.D2, 0, 0, 0);
                            break;
                        case "3":
                            keybd_event(System.Windows.Forms.Keys.D3, 0, 0, 0);
                            break;
                        case "4":
                            keybd_event(System.Windows.Forms.Keys.D4, 0, 0, 0);
                            break;
                        case "5":
                            keybd_event(System.Windows.Forms.Keys.D5, 0, 0, 0);
                            break;
                        case "6":
                            keybd_event(System.Windows.Forms.Keys.D6, 0, 0, 0);
                            break;
                        case "7":
                            keybd_event(System.Windows.Forms.Keys.D7, 0, 0, 0);
                            break;
                        case "8":
                            keybd_event(System.Windows.Forms.Keys.D8, 0, 0, 0);
                            break;
                        case "9":
                            keybd_event(System.Windows.Forms.Keys.D9, 0, 0, 0);
                            break;
                        case "0":
                            keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                            break;
                        // For "00", two press-and-release pairs of D0 type two zeros, e.g. "12"
                        // becomes "1200".
                        case "00":
                            keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                            keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                            keybd_event(System.Windows.Forms.Keys.D0, 0, 0, 0);
                            keybd_event(System.Windows.Forms.Keys.D0, 0, 2, 0);
                            break;
                    }
                    break;
                case CalculatorKeyType.Delete:
                    // A simulated Backspace removes the last character from the focused box.
                    keybd_event(System.Windows.Forms.Keys.Back, 0, 0, 0);
                    break;
                case CalculatorKeyType.DeleteAll:
                    // DeleteAll clears the password directly instead of simulating repeated
                    // Backspace presses.
                    this.txtTip.Password = "";
                    break;
                // Letter, OK and Key presses are ignored, so confirming still needs the confirm
                // button.
                case CalculatorKeyType.Letter:
                case CalculatorKeyType.OK:
                case CalculatorKeyType.Key:
                    break;
                default:
                    break;
            }
        }
    }
}
