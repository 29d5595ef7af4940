/*
 * Modal dialog that shows a function item's Simplified Chinese, Traditional Chinese, English and
 * other-language names in four text boxes, over a 70% opaque black background. Cancel and Confirm
 * close it with DialogResult false or true. The window does not copy edited text back into data,
 * so the caller must read the boxes.
 */
using PelvaVia.Catering.Models.Config;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.UserOper
{
    public partial class OtherLanguageSettingWindow : Window
    {
        public OtherLanguageSettingWindow(FunctionControlConfigDataViewModel data)
        {
            InitializeComponent();
            this.Background = (Brush)(new BrushConverter().ConvertFromString("#000000"));
            this.Background.Opacity = 0.7;
            zh_cn.Text = data.viewName_zh;
            zh_tw.Text = data.viewName_cht;
            en.Text = data.viewName_en;
            other.Text = data.viewName_other;
        }

        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            // Setting DialogResult closes the window and works only when it was opened with
            // ShowDialog.
            this.DialogResult = false;
            this.Close();
        }

        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) { e.Handled = true; }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Touching a box gives it keyboard focus so touch input can type into it; the four touch
        /// handlers do the same.
        /// </summary>
        private void Zh_cn_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void Zh_tw_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void En_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void Other_TouchDown(object sender, TouchEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
