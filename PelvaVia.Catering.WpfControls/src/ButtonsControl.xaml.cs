/*
 * Wraps a bordered button (Buttoncon) and its text (btnName) around a ButtonControlClass model.
 * The constructor that takes a model keeps it in buttoncr and copies its id and name into the XAML
 * elements. Callers switch between the activated look in ButtonCtlDownColor (dark background,
 * white text) and the normal look in ButtonCtlColor (light background, black text). The Unloaded
 * handler sets these fields to null, so the load and color methods are meant to be called only
 * while the control is loaded.
 */
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// ButtonsControl.xaml 的交互逻辑
    /// </summary>
    public partial class ButtonsControl : UserControl
    {
        public ButtonControlClass buttoncr;

        /// <summary>
        /// 页面展示 内容赋值
        /// </summary>
        public ButtonsControl(ButtonControlClass buttoncr)
        {
            InitializeComponent();
            // The model is stored here, unlike in ButtonControl, so it stays reachable from the
            // control after construction.
            this.buttoncr = buttoncr;
            ButtonControl_Load(buttoncr);
        }

        /// <summary>
        /// 按钮统一构造
        /// </summary>
        public ButtonsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ui按钮控件 加载
        /// </summary>
        public void ButtonControl_Load(ButtonControlClass buttoncr)
        {
            // The id goes into Tag rather than TabIndex, so code holding the element can read it
            // back; for example, Buttonid 5 gives Tag 5.
            this.Buttoncon.Tag = buttoncr.Buttonid;
            this.btnName.Text = buttoncr.Buttonname;

        }
        /// <summary>
        /// 当前按钮 激活色
        /// </summary>
        public void ButtonCtlDownColor(object sender)
        {
            // Background and foreground are set together so that the name stays readable on the
            // darker active color.
            Color c = (Color)ColorConverter.ConvertFromString("#377790");
            this.Buttoncon.Background = new System.Windows.Media.SolidColorBrush(c);
            Color c1 = (Color)ColorConverter.ConvertFromString("White");
            this.btnName.Foreground = new System.Windows.Media.SolidColorBrush(c1);
        }

        public void ButtonCtlColor(object sender)
        {
            Color c = (Color)ColorConverter.ConvertFromString("#FFDAE8F1");
            // ButtonCtlColor undoes ButtonCtlDownColor by setting both brushes back to the normal
            // pair.
            this.Buttoncon.Background = new System.Windows.Media.SolidColorBrush(c);
            Color c1 = (Color)ColorConverter.ConvertFromString("Black");
            this.btnName.Foreground = new System.Windows.Media.SolidColorBrush(c1);
        }
        /// <summary>
        /// 释放
        /// </summary>

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // After this, any call to ButtonControl_Load or to the color methods would find
                // these fields null.
                this.btnName = null;
                this.Buttoncon = null;
                this.buttoncr = null;
            }
            catch (Exception)
            {
            }
        }      
    }
}
