/*
 * Exposes a plugin tile to the host through the IPlugger contract, exported with metadata naming
 * the plugin and its type. The host hands itself over with Register(host) and the second-level
 * categories with Register(params object[]), and Unregister clears the host again. Clicking the
 * tile asks the host to switch to this plugin, replaces any EditControl in the host's
 * gdRightPlugger grid, and builds a new one from the five saved intelligenceType config values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Plugger;
using System.Windows;

namespace FensaZo
{
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "FensaZo")]
    [ExportMetadata("PluginType", "SolbeRioZhiPan")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class MainControl : UserControl, IPlugger
    {
        /// <summary>
        /// 父窗体
        /// </summary>
        public PelvaVia.Catering.Plugger.IPluginHost _host;

        public MainControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前插件的名称
        /// </summary>
        #region IPlugger 成员
        public string PluggerName { get; set; } = "FensaZo";
        /// <summary>
        /// 当前插件的类型
        /// </summary>
        public string PluginType { get; set; } = "SolbeRioZhiPan";

        public ContentControl GetContentControl()
        {
            // The control itself is the content the host places on screen.
            return this;
        }

        public void Register(PelvaVia.Catering.Plugger.IPluginHost host)
        {
            _host = host;
        }

        public void Unregister()
        {
            // When no host was registered, or it was already cleared, Unregister leaves the
            // DataContext as it is and returns.
            if (_host == null)
            {
                return;
            }
            this.DataContext = null;
            _host = null;
        }

        /// <summary>
        /// 这里主体插件提供插件的命令和操作，比如打印按钮，默认供管理员和营业员操作，
        /// 由于插件是动态加载的，主体程序无法得知插件的操作命令是什么，
        /// 由插件本身把操作命令提供到该属性，主体插件把命令提供管理员，练习员等操作
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// 返回插件提供的命令列表
        /// </summary>
        public List<PluginCommand> Commands { get; private set; }

        /// <summary>
        /// 操作执行的方法
        /// 这里的cmd值是Commands属性中the command值
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {
        }
        /// <summary>
        /// 插件需要的数据，由主程序获取，然后下发给我们
        /// </summary>
        /// <param name="obj"></param>
        public void Register(params object[] obj)
        {
            // obj[0] is cast to a list of reportcategory; a null entry is replaced by an empty
            // list, so EditControl and the card window never get null from this field.
            reportcategoryErJiLists = (List<reportcategory>)obj[0];
            if (this.reportcategoryErJiLists == null)
            {
                this.reportcategoryErJiLists = new List<reportcategory>();
            }
        }

        #endregion

        #region 设置 
        /// <summary>
        /// 当前插件点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gd_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // setConTrol is found by reflection on the host's runtime type, so the call is
                // simply skipped for a host that has no public method of that name.
                var method = _host.GetType().GetMethod("setConTrol");
                if (method != null)
                {
                    method.Invoke(_host, new object[] { sender });
                }
                var _EditConTrol = ((_host as Window).FindName("gdRightPlugger") as Grid);
                if (_EditConTrol != null)
                {
                    // Only the first EditControl found is removed, and the loop breaks right after
                    // removing it so it does not go on enumerating a collection it has just
                    // changed.
                    foreach (var item in _EditConTrol.Children)
                    {
                        if (item != null && item is EditControl)
                        {
                            _EditConTrol.Children.Remove(item as EditControl);
                            break;
                        }
                    }
                    // The defaults give switch "0" and empty values, which EditControl treats as
                    // off, first brand, first model, COM1 and 4800.
                    string c0 = OperationService.GetConfigValue("intelligenceType_switch", "0");
                    string c1 = OperationService.GetConfigValue("intelligenceType_brand", "");
                    string c2 = OperationService.GetConfigValue("intelligenceType_model", "");
                    string c3 = OperationService.GetConfigValue("intelligenceType_port", "");
                    string c4 = OperationService.GetConfigValue("intelligenceType_bps", "");
                    // A new control is built on every click, so the editor always starts from the
                    // values currently in config.
                    _EditConTrol.Children.Add(new EditControl(c0, c1, c2, c3, c4, this.reportcategoryErJiLists));
                }
            }
            catch (Exception)
            { //跳过加载插件报异常的错误
            }
        }
        #endregion
        #region 当前控件需要的数据
        /// <summary>
        /// 二级大类
        /// </summary>
        private List<reportcategory> reportcategoryErJiLists = new List<reportcategory>();

        #endregion
    }
}
