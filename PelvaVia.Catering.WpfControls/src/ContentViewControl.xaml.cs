/*
 * Draws a sized, coloured border holding a text block and a check-mark image that starts
 * collapsed. Callers size and colour it through the constructor, then switch the mark with
 * SetImageVisible and SetImageCollapsed and read it back through IsImageVisible. Every Set method
 * wraps its change in try and writes failures to WebUtils.WriteLog instead of throwing.
 * ContentValue holds a copy of the text set by the constructor or SetContent.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// ContentViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class ContentViewControl : UserControl
    {
        /// <summary>
        /// Assigning this property directly does not change the shown text; only SetContent and the
        /// constructor update both.
        /// </summary>
        public string ContentValue { get; set; }
        public ContentViewControl()
        {
            // Collapsing the image here means every instance starts unchecked, including those
            // built through the sized constructor that chains to this one.
            InitializeComponent();
            //设置√不显示
            imageName.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化ViewControl的值
        /// </summary>
        /// <param name="width">控件宽度</param>
        /// <param name="height">空间高度</param>
        /// <param name="content">显示内容</param>
        /// <param name="contentColor">内容显示文字的颜色</param>
        public ContentViewControl(double width, double height, string content, double contentFontSize = 18, string contentColor = "#333333")
            : this()
        {
            //控件一同创建
            this.Width = width;
            this.Height = height;
            // The inner border gets the same size as the control so the background fills it.
            this.borderName.Width = width;
            this.borderName.Height = height;

            //显示内容
            ContentValue = content;
            contentName.Text = content;
            contentName.FontSize = contentFontSize;
            // ConvertFromString accepts strings such as "#333333". There is no try in the
            // constructor, so an unparsable colour throws to the caller.
            contentName.Foreground = new SolidColorBrush(
                (System.Windows.Media.Color)ColorConverter.ConvertFromString(contentColor));
        }

        /// <summary>
        /// 判断开台时间内部几个选项是否被选中了,√显示出来
        /// </summary>
        public bool IsImageVisible
        {
            get
            {
                // Hidden and Collapsed both count as not selected; only Visible returns true.
                if (imageName.Visibility == Visibility.Visible)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 设置显示内容
        /// </summary>
        /// <param name="content"></param>
        public void SetContent(string content)
        {
            try
            {
                contentName.Text = content;
                ContentValue = content;
            }
            catch (Exception ex)
            {
                // Log lines carry the message, stack trace and source together.
                WebUtils.WriteLog("ContentViewControl", "SetContent错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }

        /// <summary>
        /// 设置背景色
        /// </summary>
        /// <param name="colorValue"></param>
        public void SetBackground(string colorValue)
        {
            try
            {
                // If colorValue cannot be parsed, the error is logged and the previous background
                // stays.
                borderName.Background = new SolidColorBrush(
                    (System.Windows.Media.Color)ColorConverter.ConvertFromString(colorValue));
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("ContentViewControl", "SetBackgroupColor错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        /// <param name="borderThickness"></param>
        public void SetBorder(double borderThickness, string BorderBrushColor)
        {
            try
            {
                // One value sets the same thickness on all four sides.
                borderName.BorderThickness = new Thickness(borderThickness);
                borderName.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)
                    ColorConverter.ConvertFromString(BorderBrushColor));
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("ContentViewControl", "SetBorder错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }

        /// <summary>
        /// 选中状态图片，如√
        /// </summary>
        /// <param name="sourceUri"></param>
        public void SetCheckImage(Uri sourceUri, double width, double height)
        {
            try
            {
                // Loading the image does not show it; SetImageVisible must be called for the mark
                // to appear.
                imageName.Source = 
                    new System.Windows.Media.Imaging.BitmapImage(sourceUri);
                imageName.Width = width;
                imageName.Height = height;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("ContentViewControl", "UnCheck错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// 显示选中图片
        /// </summary>
        public void SetImageVisible()
        {
            try
            {
                imageName.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("ContentViewControl", "Check错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }
        /// <summary>
        /// 影藏选中图片
        /// </summary>
        public void SetImageCollapsed()
        {
            try
            {
                imageName.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                WebUtils.WriteLog("ContentViewControl", "UnCheck错误：" + ex.Message +
                      ex.StackTrace + ex.Source);
            }
        }
    }
}
