/*
 * A modal dialog offering one selectable remark tile for each dictionary entry passed to the
 * constructor. Clicking or tapping a tile highlights it, sends its name through OnSuccessed and
 * closes the dialog with DialogResult true. The close image closes with DialogResult false and
 * does not raise the event.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.Service;
using PelvaVia.Catering.UIs.PublicForms;
using PelvaVia.Catering.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaVia.Catering.FastFood
{
    /// <summary>
    /// FastFoodFreeOrBackOrOrderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class fastFoodFreeOrBackOrOrderWindow : Window
    {
        public delegate void OnSuccessHandler(string remark);
        public event OnSuccessHandler OnSuccessed;

        /// <summary>
        /// The name of the chosen remark, sent to OnSuccessed.
        /// </summary>
        string remarks = "";
        List<PelvaVia.Catering.Models.dictionary> BackRemarList = new List<Models.dictionary>();

        System.Windows.Media.Brush brush999999 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#999999"));
        /// <summary>
        /// Border colour that marks the chosen tile.
        /// </summary>
        System.Windows.Media.Brush brush1fae92 = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1fae92"));//背景

        public fastFoodFreeOrBackOrOrderWindow(List<PelvaVia.Catering.Models.dictionary> JsonModellist)
        {
            InitializeComponent();

            BackRemarList = JsonModellist;
            LoadGridGiveRemarkControl(BackRemarList);
        }

        /// <summary>
        /// Builds one RemarkControl per entry, taking the id from dnid and the text from dnname,
        /// with Tag 0 for an unselected tile. An empty list leaves the panel empty.
        /// </summary>
        private void LoadGridGiveRemarkControl(List<PelvaVia.Catering.Models.dictionary> JsonModellist)
        {
            this.WPgdZs.Children.Clear();
            RemarkControl ctrGiveRemarkcon = null;
            RemarkClass GiveRk = null;
            var len = JsonModellist.Count;
            if (len > 0)
            {
                for (var i = 1; i <= len; i++)
                {
                    GiveRk = new RemarkClass();
                    GiveRk.remarkid = JsonModellist[i - 1].dnid;
                    GiveRk.remarkname = JsonModellist[i - 1].dnname;
                    ctrGiveRemarkcon = new RemarkControl(GiveRk);
                    ctrGiveRemarkcon.remarkclass = GiveRk;
                    ctrGiveRemarkcon.MouseLeftButtonDown += new MouseButtonEventHandler(ctrGiveRemarkcon_MouseDown);
                    ctrGiveRemarkcon.TouchDown += new EventHandler<TouchEventArgs>(ctrGiveRemarkcon_MouseDown);//触屏
                    ctrGiveRemarkcon.Tag = 0;
                    WPgdZs.Children.Add(ctrGiveRemarkcon);
                }
            }
        }

        /// <summary>
        /// Mouse and touch both route here. Marking the event handled stops it from bubbling
        /// further.
        /// </summary>
        private void ctrGiveRemarkcon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }

            RemarkControl ctrGiveRemarkcon = sender as RemarkControl;
            if (ctrGiveRemarkcon != null)
            {
                Border bdRemark = ctrGiveRemarkcon.FindName("bdRemark") as Border;
                dishesEditorFromcls.remark = "";
                // Selecting only takes effect when the control's template contains a Border named
                // bdRemark.
                if (bdRemark != null)
                {
                    bdRemark.BorderBrush = brush1fae92;
                    bdRemark.BorderThickness = new Thickness(2, 2, 2, 2);
                    ctrGiveRemarkcon.Tag = 1;
                    remarks = ctrGiveRemarkcon.remarkclass.remarkname;
                    // OnSuccessed is invoked without a null check, so a subscriber must be
                    // attached before a tile is chosen.
                    OnSuccessed(remarks);
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        private void fastFoodFreeOrBackOrOrderWin_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void imgClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            this.DialogResult = false;
            this.Close();
        }
    }
}
