/*
 * Handles a host command by asking the day-end service whether a manual day-end closing may run,
 * and then opens the matching dialog. The host calls Register to hand over its window, then calls
 * Execute with "DayEndExe". That runs EndDayVoid, which sends a check request with isend 0 and
 * branches on the returned code. Code "0" needs an authorization through
 * AuthorizationsAuthorizations before EndDayWindow opens with the returned authorization number.
 * Code "2" opens EndDayWindow in notice mode, code "3005" opens Jde, and any other code shows the
 * service message. Each dialog is modal and owned by the host held in _host.
 */
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Service.Operate;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.UIs.PublicForms.MessageReminder;
using PelvaVia.Catering.Commons;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace DayEnd
{
    #region 手动拉取日结插件DLL类

    /// <summary>
    /// 手动拉取日结插件-实现IPlugger接口 
    /// </summary>
    [ExportMetadata("PluginName", "DayEndControl")]
    [ExportMetadata("Version", "1.0.0")]
    [ExportMetadata("PluginType", "DayEnd")]
    [ExportMetadata("IsPlugger", "True")]
    public class DayEndClass : IPlugger
    {
        #region 属性

        /// <summary>
        /// 插件名称
        /// </summary>
        public string PluggerName { get; set; } = "DayEndControl";

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { get; set; } = "DayEnd";
        /// <summary>
        /// Returned by Commands. Nothing in this class adds to it, so the host sees an empty list.
        /// </summary>
        private List<PluginCommand> commands = new List<PluginCommand>();
        /// <summary>
        /// One service instance per plugin, used for the day-end check request.
        /// </summary>
        private OperateService operateService = new OperateService();

        #endregion

        #region 实现接口IPlugger的方法

        /// <summary>
        /// 无返回内容的UI控件
        /// </summary>
        public System.Windows.Controls.ContentControl GetContentControl()
        {
            // The plugin has no embedded view; all of its UI appears as separate modal windows.
            return null;
        }

        /// <summary>
        /// 注册到宿主
        /// </summary>
        /// <param name="host"></param>
        public void Register(IPluginHost host)
        {
            // The stored host is later cast to Window to own the dialogs, so the host passed here
            // must be a WPF Window.
            this._host = host;
        }

        /// <summary>
        /// 注册的重写
        /// </summary>
        /// <param name="obj"></param>
        public void Register(params object[] obj)
        {
            return;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Unregister()
        {
            if (this._host == null)
            {
                return;
            }
            this._host = null;
        }

        /// <summary>
        /// 执行指令
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {
            // Only the exact, case-sensitive command "DayEndExe" is acted on; any other value is
            // ignored.
            if (cmd == "DayEndExe")
            {
                EndDayVoid();
            }
        }

        /// <summary>
        /// 命令集
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 命令集
        /// </summary>
        public List<PluginCommand> Commands
        {
            get
            {
                return this.commands;
            }
        }

        #endregion

        /// <summary>
        /// 宿主 外层经营日结界面（菜单主框架窗体）
        /// </summary>
        public IPluginHost _host = null;

        #region 方法

        /// <summary>
        /// 调用日结接口
        /// </summary>
        private void EndDayVoid()
        {
            try
            {
                // This first request sends isend 0 and no epno. The closing request in
                // EndDayWindow sends isend 1 together with the authorization number.
                logisticsdayendClass paraModel = new logisticsdayendClass();
                paraModel.epno = "";
                paraModel.isend = 0;
                paraModel.id = Public.id.ToString();
                LogisticsdayendModel model = operateService.GetLogisticsdayendService(paraModel, true);

                // A null response leaves code and msg empty, which falls through to the final
                // branch and shows a reminder with an empty message.
                string code = "";
                string msg = "";
                if (model != null)
                {
                    code = model.code;
                    msg = model.msg;
                }
                if (code == "0")
                {
                    AuthorizationRequestsCls = new AuthorizationRequestsClass();
                    // Passes type 2, no bill numbers or dish details, privilege key "endofday" and
                    // bill type 0. If the dialog is not confirmed, the flow stops and no day-end
                    // window opens. The title resource must exist, because ToString is called on
                    // the lookup result.
                    if (!AuthorizationsAuthorizations(2, "", "", "endofday", Application.Current.TryFindResource("str_Manualdailyclosingpermissioncheck").ToString(), out AuthorizationRequestsCls, 0))
                    {
                        return;
                    }

                    try
                    {
                        // Flag 1 makes EndDayWindow keep accreditNo for its closing request. The
                        // direct cast throws if _host is not a Window.
                        new EndDayWindow(AuthorizationRequestsCls.accreditNo, 1, model)
                        {
                            Owner = (Window)this._host,
                            ShowInTaskbar = false,
                            Background = { Opacity = 0.7 },
                        }.ShowDialog();
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (code == "2")
                {
                    // Flag 0 puts EndDayWindow in notice mode: msg is shown as text in place of an
                    // authorization number, and the closing buttons are hidden.
                    new EndDayWindow(msg, 0, model)
                    {
                        Owner = (Window)this._host,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 },
                    }.ShowDialog();
                }
                else if (code == "3005")
                {
                    //可拉取日结，但云端已校验过销售金额，不允许在手动拉取日结
                    new Jde()
                    {
                        Owner = (Window)this._host,
                        ShowInTaskbar = false,
                        Background = { Opacity = 0.7 },
                    }.ShowDialog();
                }
                else
                {
                    // Covers every other code, including the empty code from a null response.
                    new SimpleReminder(msg, 2).ShowDialog();
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Filled through the out argument of AuthorizationsAuthorizations; its accreditNo is what
        /// EndDayWindow receives.
        /// </summary>
        private AuthorizationRequestsClass AuthorizationRequestsCls;
        /// <summary>
        /// 授权弹框窗口
        /// </summary>
        /// <param name="iAccreditType">授权方式（0：未知；1：账号+密码；2：密码；3：微信）</param>
        /// <param name="tablenos">授权单号（如：结算单编号、转台单单号等，如果道具本身未产生单据，则传当前盘面的订单single码）</param>
        /// <param name="ibillbackdetailed">单据菜品明细</param>
        /// <param name="privilegeno">配置管理-我的设置-我的授权</param>
        /// <param name="FormTitleString">授权弹框的窗口标题</param>
        /// <param name="OutModel">弹框窗口返回参数</param>
        /// <param name="accreditbillType">授权订单类型（1：结算单；2：日结）</param>
        /// <returns></returns>
        private bool AuthorizationsAuthorizations(int iAccreditType, string tablenos, string ibillbackdetailed, string privilegeno,
            string FormTitleString, out AuthorizationRequestsClass OutModel, int accreditbillType = 1)
        {
            // Uses "as", so a host that is not a Window gives a null Owner instead of an
            // exception.
            var win = new AuthorizationWindow(iAccreditType, tablenos, ibillbackdetailed, privilegeno, accreditbillType, FormTitleString);
            win.Owner = this._host as Window;
            win.ShowInTaskbar = false;
            win.Background.Opacity = 0.7;
            // ShowDialog blocks until the authorization window closes, and its result becomes the
            // return value. The window's AuthorizationRequestsCls is read afterwards whatever the
            // result was.
            bool confirmed = (bool)win.ShowDialog();
            OutModel = win.AuthorizationRequestsCls; //弹框窗口返回参数
            return confirmed;
        }
        #endregion
    }
    #endregion
}
