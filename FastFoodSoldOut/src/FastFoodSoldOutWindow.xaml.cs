/*
 * Shows a WPF dialog, exported through MEF metadata as a plugin, that lists sold-out dishes by
 * name. The host calls Register(host) to store itself, then Register(params) with a list of
 * getGqlist items whose dishesname values are joined into txtDishesNames. Cancel and confirm both
 * set DialogResult to true and differ only in Tag, "1" or "2". The close button sets DialogResult
 * to false. Unregister drops the host and DataContext, and unloading clears gdMain.
 */
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace FastFoodSoldOut
{
    [ExportMetadata("Version", "1.0.0")]
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "FastFoodSoldOutWindowContorl")]
    [ExportMetadata("PluginType", "FastFoodSeldOut")]
    public partial class FastFoodSoldOutWindow : Window, IPlugger
    {
        #region 私有变量
        public IPluginHost _host;

        private List<getGqlist> GqListOut = new List<getGqlist>();
        #endregion
        #region 属性设置
        /// <summary>
        /// 插件名
        /// </summary>
        public string PluggerName { get; set; } = "FastFoodSoldOutWindowContorl";
        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginType { get; set; } = "FastFoodSeldOut";
        #endregion
        /// <summary>
        /// 初始化窗口。
        /// </summary>
        public FastFoodSoldOutWindow()
        {
            InitializeComponent();
        }



        #region 界面叠加时不能点击后面界面
        /// <summary>
        /// Returns the window itself so the host can place it as content.
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }

        public void Register(IPluginHost host)
        {
            _host = host;
        }

        public void Unregister()
        {
            // When no host was registered, DataContext is left untouched.
            if (_host == null)
            {
                return;
            }
            this.DataContext = null;
            _host = null;
        }

        public string Command { get; set; }

        public List<PluginCommand> Commands { get; private set; }

        public void Execute(string cmd)
        {
        }
        public void Register(params object[] obj)
        {
            try
            {
                // Expects a List<getGqlist> at obj[0]. An empty array or another type throws, is
                // caught, and leaves the names text unchanged.
                GqListOut = (List<getGqlist>)obj[0];
                if (GqListOut != null)
                {
                    string names = "";
                    foreach (var item in GqListOut)
                    {
                        // Each name is followed by the separator. For example, "A" and "B" build
                        // "A、B、", and TrimEnd turns that into "A、B".
                        names += item.dishesname + "、";
                    }
                    txtDishesNames.Text = names.TrimEnd('、');
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion


        #region 窗体点击事件
        /// <summary>
        /// 窗口卸载时清空内容。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FastFoodSoldOutWin_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                gdMain.Children.Clear();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// 点击取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quxiao_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so it does not bubble further.
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Callers must read Tag to tell cancel from confirm, because both report
                // DialogResult true.
                this.Tag = "1";
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Tag "2" marks confirm. DialogResult is the same as for cancel.
                this.Tag = "2";
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdClse_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // Gives a false result and leaves Tag unchanged, unlike the two buttons.
                DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
