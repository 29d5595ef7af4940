/*
 * Modal notice that lists table names and returns the user's answer through DialogResult: the OK
 * button sets true and the close image sets false. winType 1 shows the preview title and message;
 * any other value shows the checkout wording.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Timers;
using PelvaVia.Catering.Plugger;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Commons;


namespace PelvaVia.Catering.UIs.WpfPos.OpenTable
{
    /// <summary>
    /// 桌台并台/预览
    /// </summary>
    public partial class UnionTabelMsg : Window
    {
        /// <summary>
        /// Reused for each name label built in the constructor.
        /// </summary>
        Label lbl;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="winType">1:预览</param> 
        /// <param name="tables">桌台列表</param>
        public UnionTabelMsg(int winType, List<string> tables)
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            // Makes the window background 70% opaque.
            this.Background.Opacity = 0.7;
            btnOK.Click += BtnOK_Click;
            btnOK.TouchDown += BtnOK_Click;

            imgClose.MouseLeftButtonDown += ImgClose_MouseDown;
            imgClose.TouchDown += ImgClose_MouseDown;
            this.Unloaded += UnionTabelMsg_Unloaded;
            // Only 1 selects the preview text; every other winType falls to the checkout text.
            if (winType == 1)
            {
                lblTitle.Content = Application.Current.TryFindResource("str_Previewprompt").ToString();
                lblMsg.Text = Application.Current.TryFindResource("str_Thetablewillbeautomaticallyjoinedwhenthepresettlementisissued").ToString();
            }
            else
            {
                lblTitle.Content = Application.Current.TryFindResource("str_Checkouttips").ToString();
                lblMsg.Text = Application.Current.TryFindResource("str_Atthetimeofcheckoutthetablewillbeautomaticallyjoined").ToString();
            }
            for (int i = 0; i < tables.Count; i++)
            {
                lbl = new Label();
                lbl.Content = tables[i];
                lbl.FontSize = 22;
                lbl.FontWeight = FontWeights.Bold;
                lbl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
                // The first table in the list is drawn darker than the grey used for the others.
                if (i == 0)
                {
                    lbl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                }
                wpTableName.Children.Add(lbl);
            }
        }
        /// <summary>
        /// 卸载窗体，释放内存
        /// </summary>
        void UnionTabelMsg_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the name labels and drops the element references when the window unloads; any
            // exception there is ignored.
            try
            {
                wpTableName.Children.Clear();
                imgClose = null;
                imgGTH = null;
                lblMsg = null;
                lblTitle = null;
                wpTableName = null;
                btnOK = null;
                lbl = null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void ImgClose_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // DialogResult can only be set on a window opened with ShowDialog, and the value
            // becomes that call's return value.
            this.DialogResult = false;
            Close();
        }
        /// <summary>
        /// 确认窗体
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            this.DialogResult = true;
            Close();
        }
    }
}
