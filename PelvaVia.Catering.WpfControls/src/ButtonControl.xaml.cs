/*
 * Wraps one WPF button (Buttonconloc) around a ButtonControlClass model. The constructor that
 * takes a model builds the XAML tree and then copies the model into the button. The parameterless
 * constructor leaves the button empty until ButtonControl_Load is called. ButtonCtlDownColor
 * paints the activated background, and the Unloaded handler drops the references to the button and
 * the model.
 */
using PelvaVia.Catering.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// ButtonControl.xaml 的交互逻辑
    /// </summary>
    public partial class ButtonControl : UserControl
    {
        /// <summary>
        /// Public so callers can read or set the model; the Unloaded handler clears it.
        /// </summary>
        public ButtonControlClass buttoncr;

        /// <summary>
        /// 页面展示 内容赋值
        /// </summary>
        public ButtonControl(ButtonControlClass buttoncr)
        {
            InitializeComponent();
            // InitializeComponent must run first so that Buttonconloc exists before it is filled.
            ButtonControl_Load(buttoncr);
        }

        /// <summary>
        /// 按钮统一构造
        /// </summary>
        public ButtonControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ui按钮控件 加载
        /// </summary>
        public void ButtonControl_Load(ButtonControlClass buttoncr)
        {
            // The model's Buttonid becomes the button's TabIndex, so keyboard focus order follows
            // the ids; for example, id 3 tabs after id 2.
            this.Buttonconloc.TabIndex = buttoncr.Buttonid;
            this.Buttonconloc.Content = buttoncr.Buttonname;
        }

        private void SetButtonCurrent()
        {
           
        }
        /// <summary>
        /// 当前按钮 激活色
        /// </summary>
        public void ButtonCtlDownColor(object sender)
        {
            Color c = (Color)ColorConverter.ConvertFromString("#377790");
            // A new brush replaces the background on each call, and nothing in this class restores
            // the earlier color.
            this.Buttonconloc.Background = new System.Windows.Media.SolidColorBrush(c);
        }

        /// <summary>
        /// 释放
        /// </summary>
        private void BusinessLoc_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Buttonconloc = null;
                this.buttoncr = null;
            }
            catch (Exception)
            {
            }
        }
    }   
}
