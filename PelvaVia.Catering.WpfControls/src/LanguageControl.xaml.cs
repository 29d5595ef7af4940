/*
 * Builds one row of a language list. The constructor shows the given name and takes two flags: one
 * shows or hides the separator line, the other switches between a green name with a check mark and
 * a white name without one. When the control unloads, it drops its references to the named child
 * elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Service;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// LanguageControl.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageControl : UserControl
    {
        public LanguageControl(string LanguageName, bool LineFlag, bool SelectionFlag)
        {
            //初始化控件内容
            InitializeComponent();

            this.LanguagesName.Text = LanguageName;//名称

            // Hidden, unlike Collapsed, still reserves the line's layout space, so the row keeps
            // the same height whether or not the line shows.
            if (LineFlag)
            {
                this.Line1.Visibility = Visibility.Visible;
            }
            else
            {
                this.Line1.Visibility = Visibility.Hidden;
            }
            if (SelectionFlag)
            {
                //字体变成选中状态
                this.LanguagesName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));
                //显示对号
                this.imgGou.Visibility = Visibility.Visible;

            }
            else
            {
                //字体变成未选中状态
                this.LanguagesName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("White"));
                //隐藏对号
                this.imgGou.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears the fields that point at the named elements, and swallows any exception thrown
        /// while doing so.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LanguagesName = null;
                this.imgGou = null;
                this.Line1 = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
