/*
 * Shows a full-screen, dimmed dialog plugin that asks for a package count and multiplies a list of
 * dishes by it. The host first passes itself to Register(IPluginHost), then calls Register(params)
 * with the dish list and a starting count before showing the window. The count is edited by the
 * on-screen calculator or the keyboard, and TextChanged checks every edit, cutting the last
 * character when a check fails. OK stores the count in getDishesPackReturnsList.packageCount,
 * scales each dish's count and toppings in place, and closes with DialogResult true, while Cancel
 * closes with false.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IsatwillpackSetCount
{
    /// <summary>
    /// IsatwillpackSetCountWindow.xaml 的交互逻辑
    /// </summary>
    [ExportMetadata("IsPlugger", "True")]
    [ExportMetadata("PluginName", "IsatwillpackSetCountWindow")]
    [ExportMetadata("PluginType", "Dishes")]
    [ExportMetadata("Version", "1.0.0")]
    public partial class IsatwillpackSetCountWindow : Window, IPlugger
    {
        /// <summary>
        /// Holds the caller's own list, so the in-place count changes made on OK are visible to
        /// whoever passed it in.
        /// </summary>
        List<MenuClass> DishesPackList;
        public string PluggerName { get; set; } = "IsatwillpackSetCountWindow";
        public string PluginType { get; set; } = "Dishes";
        public IsatwillpackSetCountWindow()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;

            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // A black brush at 0.7 opacity, together with AllowsTransparency and WindowStyle.None,
            // makes the maximized window a dimmed overlay over the screen.
            this.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            //窗口遮盖全屏            
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ShowInTaskbar = false;
            // Focus is set only after the first render, when the text box can take it.
            this.ContentRendered += (s, e) => { txtValue.Focus(); };
        }

        /// <summary>
        /// 将当前实例转为ContentContol控件
        /// </summary>
        public ContentControl GetContentControl()
        {
            return this;
        }

        /// <summary>
        /// 主程序调用，将主程序宿主实例传过来
        /// </summary>
        public IPluginHost _host;
        public void Register(IPluginHost host)
        {
            this._host = host;
        }

        /// <summary>
        /// 主程序调用。先是调用这个接口，然后主程序本身再将之释放掉。
        /// 本插件实现应该要做的是解除相关事件绑定，解除数据绑定等
        /// </summary>
        public void Unregister()
        {
            // Returns early if no host was ever registered.
            if (this._host == null)
            {
                return;
            }
            this.DataContext = null;
            this._host = null;
        }

        /// <summary>
        /// 当前插件实现识别的命令，一个字符串，只能是A-Za-z0-9即数字和英文字母及下划线组合。
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// 当前插件实现能实现的插件命令，每个插件可以实现多个命令，也可以不实现任何命令(插件命令用于在两个子窗口间通信)
        /// </summary>
        public List<PluginCommand> Commands { get; private set; }

        /// <summary>
        /// 主程序调用插件命令
        /// </summary>
        /// <param name="cmd"></param>
        public void Execute(string cmd)
        {

        }
        /// <summary>
        /// Must run before OK is pressed, because the OK loop reads DishesPackList; obj[1] must be
        /// a boxed double or the cast throws.
        /// </summary>
        public void Register(params object[] obj)
        {
            DishesPackList = (List<MenuClass>)obj[0];
            // Convert.ToInt32 rounds half to even, so 2.5 shows as "2" and 3.5 as "4".
            txtValue.Text = Convert.ToInt32((double)obj[1]).ToString();
        }



        private void Calculator1_NumClick(object sender, CalculatorArgs e)
        {
            int caret;
            string s = e.Num;
            if (string.IsNullOrEmpty(s)) return;
            switch (e.KeyType)
            {
                case CalculatorKeyType.Num:
                case CalculatorKeyType.Point:
                    caret = txtValue.SelectionStart;
                    // Replaces any selection with the key's text; for "12" with the caret at 1 and
                    // key "5", the text becomes "152" and the caret moves to 2.
                    txtValue.Text = txtValue.Text.Substring(0, caret) + s + txtValue.Text.Substring(caret + txtValue.SelectedText.Length);
                    // The "00" key inserts two characters, so the caret moves by two.
                    if (s == "00")
                        caret += 2;
                    else
                        caret++;
                    txtValue.Focus();
                    txtValue.Select(caret, 0);
                    break;
                case CalculatorKeyType.Delete:
                    caret = txtValue.SelectionStart;
                    // With no selection, one character before the caret is removed: "123" with the
                    // caret at 2 becomes "13" with the caret at 1; with a selection, only the
                    // selection is removed.
                    int deleteFrom = txtValue.SelectedText.Length > 0 ? caret : caret - 1;
                    if (caret > 0 || txtValue.SelectedText.Length > 0)
                    {
                        txtValue.Text = txtValue.Text.Substring(0, deleteFrom) + txtValue.Text.Substring(caret + txtValue.SelectedText.Length);
                        txtValue.Focus();
                        txtValue.Select(deleteFrom, 0);
                    }
                    break;
                case CalculatorKeyType.DeleteAll:
                    txtValue.Clear();
                    break;
            }
        }
        private void Quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }

        private void Queding_Click(object sender, RoutedEventArgs e)
        {

            if (e != null)
            {
                e.Handled = true;
            }
            if (string.IsNullOrEmpty(txtValue.Text.ToString().Trim()))
            {
                ToastControlsClass.makeText(this.SpMain, System.Windows.Application.Current.TryFindResource("str_PleaseenterthecorrectNum").ToString()).show();
                return;
            }
            // double.Parse uses the current culture, and the text here has already passed the
            // TextChanged checks.
            getDishesPackReturnsList.packageCount = double.Parse(txtValue.Text.ToString());
            foreach (var item in DishesPackList)
            {
                if (item != null)
                {
                    if (item.toppingsList != null)
                    {
                        // Toppings are recomputed before count is overwritten, so the old count
                        // can still be passed; for count 2 and input 3, the new count passed is 6.
                        item.toppingsList = PublicClass.setToppingsList(Math.Round((item.count * double.Parse(txtValue.Text)), 2), 1, item.toppingsList, item.count);
                    }
                    // Multiplies and rounds to two decimals, so count 1.5 with input 3 becomes
                    // 4.5.
                    item.count = Math.Round((item.count * double.Parse(txtValue.Text)), 2);
                }
            }
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.gdMain.Children.Clear();
            }
            catch (Exception ex)
            {

            };
        }

        private void TxtValue_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferred at Background priority so select-all runs after pending input work and is
            // not undone by the click that focused the box.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
           new Action(delegate
           {
               //获得焦点
               Keyboard.Focus(txtValue);
               txtValue.Select(0, txtValue.Text.Length);
           }));
        }
        private void TxtValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // Empty text is skipped, so clearing the box raises no message; the checks run in
                // order and only the first failing one fires.
                if (!string.IsNullOrEmpty(txtValue.Text.ToString().Trim()))
                {
                    if (!Patterns.IsNumber(txtValue.Text.ToString().Trim()))
                    {
                        settxtValue("str_Pleaseenterintegersgreaterthan0");
                    }
                    else if (!Patterns.IsFloat(txtValue.Text.ToString().Trim()))
                    {
                        settxtValue("str_Thenumbermustbeaninteger");
                    }
                    else if (double.Parse(txtValue.Text) >= 9999)
                    {
                        settxtValue("str_Thenumbercannotbemorethan9999");
                    }
                    else if (double.Parse(txtValue.Text) == 0)
                    {
                        settxtValue("str_Thequantitycannotbe0");
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void settxtValue(string msg)
        {
            // Looks up the message text in the application's resources by the given key and shows
            // it as a toast on SpMain.
            ToastControlsClass.makeText(this.SpMain, System.Windows.Application.Current.TryFindResource(msg).ToString()).show();
            // Text is non-empty here, because settxtValue is called only for non-empty text; the
            // change fires TextChanged again, so the shorter text is checked anew.
            txtValue.Text = txtValue.Text.ToString().Remove(txtValue.Text.Length - 1);
            txtValue.Select(txtValue.Text.Length, 0);
        }
    }
}
