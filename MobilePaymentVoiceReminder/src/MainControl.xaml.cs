/*
 * Shows in a host settings screen whether the mobile payment voice reminder is on, and lets the
 * user change it through a modal dialog. The plugin metadata and the two name properties carry the
 * same name and type strings. The host hands itself in through Register, and the click handler
 * later uses it to persist the result. After the dialog closes with OK, the label is refreshed
 * from the returned flag, and the host's save method is called by reflection.
 */
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Reflection;

namespace MobilePaymentVoiceReminder
{
    /// <summary>
    /// 移动支付语音提醒设置主控件
    /// </summary>
    [ExportMetadata("PluginName", "MobilePaymentVoiceReminder")]
    [ExportMetadata("PluginType", "setting")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class MainControl : UserControl, IPlugger
    {
        public IPluginHost _host = null;

        /// <summary>
        /// 插件名
        /// </summary>
        public string PluggerName { set; get; }

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { set; get; }

        public MainControl()
        {
            InitializeComponent();
            PluggerName = "MobilePaymentVoiceReminder";
            PluginType = "setting";

            // The label reflects the global flag only at construction time, using
            // application-level string resources for the opened and not-opened texts.
            if (PelvaVia.Catering.Commons.Public.MobilePaymentVoiceReminderIsOpen)
            {
                txtMobilePaymentVoiceReminder.Text = System.Windows.Application.Current.TryFindResource("str_strOpened").ToString();
            }
            else
            {
                txtMobilePaymentVoiceReminder.Text = System.Windows.Application.Current.TryFindResource("str_strNotopen").ToString();
            }
        }

        public ContentControl GetContentControl()
        {
            return this;
        }

        public void Register(IPluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Returns early when no host is held, so repeated or premature calls do nothing.
        /// </summary>
        public void Unregister()
        {
            if (_host == null)
            {
                return;
            }

            this.DataContext = null;
            _host = null;
        }

        #region ICommunicate接口实现

        public string Command { set; get; }

        public List<PluginCommand> Commands { get; private set; }

        /// <summary>
        /// Both ICommunicate members are empty, so commands sent to this plugin have no effect.
        /// </summary>
        public void Execute(string cmd)
        {

        }

        public void Register(params object[] obj)
        {

        }
        #endregion

        #region 打开移动支付语音提醒

        /// <summary>
        /// 打开移动支付语音提醒设置
        /// </summary>
        private void TxtMobilePaymentVoiceReminder_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                bool IsOpenBoolTmp = false;
                int VoiceTypeTmp = 0;
                // The dialog is seeded with the current global flag and voice type, so it opens
                // showing the stored settings.
                SetMobilePaymentVoiceReminder setMobilePaymentVoiceRemin = new SetMobilePaymentVoiceReminder(PelvaVia.Catering.Commons.Public.MobilePaymentVoiceReminderIsOpen,
                    PelvaVia.Catering.Commons.Public.MobilePaymentVoiceReminderVoiceType);
                // The dialog raises this event before it sets DialogResult, so the captured locals
                // are filled by the time ShowDialog returns.
                setMobilePaymentVoiceRemin.onSuccess += (bool IsOpenBool, int VoiceType) =>
                {
                    IsOpenBoolTmp = IsOpenBool;
                    VoiceTypeTmp = VoiceType;
                };
                setMobilePaymentVoiceRemin.Owner = System.Windows.Window.GetWindow(this);
                // Cancel also raises the event with (false, 0), but it leaves DialogResult false,
                // so that pair is neither shown nor saved.
                if (setMobilePaymentVoiceRemin.ShowDialog() == true)
                {
                    if (IsOpenBoolTmp == true)
                    {
                        txtMobilePaymentVoiceReminder.Text = System.Windows.Application.Current.TryFindResource("str_strOpened").ToString();
                    }
                    else
                    {
                        txtMobilePaymentVoiceReminder.Text = System.Windows.Application.Current.TryFindResource("str_strNotopen").ToString();
                    }
                    // The save method is looked up by name on the host's runtime type. If the host
                    // does not define it, the label still changes but nothing is persisted, and
                    // this method never writes the global flag itself.
                    MethodInfo mi = _host.GetType().GetMethod("SaveMobilePaymentVoiceReminderConfig");
                    if (mi != null)
                    {
                        // Arguments must match the save method's parameter order: the on/off flag
                        // first, then the voice type.
                        mi.Invoke(_host, new object[] { IsOpenBoolTmp, VoiceTypeTmp });
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

    }
}
