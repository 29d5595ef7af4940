/*
 * Lets the user pick a cancel reason for a take-out order from
 * BasicsStaticInformationClass.TakeOutFoodCancelReasonList. The constructor builds one tile per
 * reason. Clicking or touching a tile marks it green and unchecks all the others. OK writes the
 * checked tile's text into the static TakeOutFoodCancelReasonFromcls.TakeOutFoodCancelReason,
 * which the caller reads after ShowDialog returns true. With no tile checked, OK shows a toast and
 * the window stays open.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;
using PelvaVia.Catering.UIs.WpfPos._AppCode.Control;
using PelvaVia.Catering.WpfControls;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// TakeOutFoodCancelWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutFoodCancelWindow : Window
    {
        public TakeOutFoodCancelWindow()
        {
            InitializeComponent();
            ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;

            // The reason list must not be null; an empty list leaves the panel empty, and OK then
            // can never succeed.
            LoadGridTakeOutCancelControl(BasicsStaticInformationClass.TakeOutFoodCancelReasonList);
        }

        /// <summary>
        /// 添加退单原因原因
        /// </summary>
        private void LoadGridTakeOutCancelControl(List<PelvaVia.Catering.Models.dictionary> JsonModellist)
        {
            WPgdTakeOutCancel.Children.Clear();

            int count = JsonModellist.Count;
            if (count > 0)
            {
                // The loop is 1-based, so each item is read at i - 1.
                for (int i = 1; i <= count; i++)
                {
                    RemarkClass remarkListCls = new RemarkClass();
                    remarkListCls.remarkid = JsonModellist[i - 1].dnid;
                    remarkListCls.remarkname = JsonModellist[i - 1].dnname;

                    ContentViewControl contentViewControl = new ContentViewControl(120, 50, remarkListCls.remarkname, 18, "#333333");
                    contentViewControl.Margin = new Thickness(5, 0, 0, 20);
                    // The tile keeps its RemarkClass in Tag, but OK reads only the tile's
                    // ContentValue.
                    contentViewControl.Tag = remarkListCls;
                    contentViewControl.MouseLeftButtonDown += ctrTakeOutFoodCancelReasoncon_MouseDown;
                    // Mouse and touch share one handler, which takes RoutedEventArgs so both event
                    // types can use it.
                    contentViewControl.TouchDown += ctrTakeOutFoodCancelReasoncon_MouseDown;//表格中控件绑定事件
                    WPgdTakeOutCancel.Children.Add(contentViewControl);
                }
            }
        }

        private void ctrTakeOutFoodCancelReasoncon_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            ContentViewControl cv = sender as ContentViewControl;
            if (cv != null)
            {
                // Each selection also clears the shared static dishesEditorFromcls.remark.
                Models.Returns.dishesEditorFromcls.remark = "";
                // Unchecking every tile before checking the clicked one keeps at most one reason
                // selected.
                for (int i = 0; i < WPgdTakeOutCancel.Children.Count; i++)
                {
                    ContentViewControlService.UnCheck(WPgdTakeOutCancel.Children[i] as ContentViewControl);
                }
                ContentViewControlService.CheckGreen(cv);
            }


        }

        /// <summary>
        /// 取消保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void quxiao_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            DialogResult = false;
            // The tiles are removed from the panel before the window closes.
            WPgdTakeOutCancel.Children.Clear();
            this.Close();
        }

        /// <summary>
        /// 确定保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void queding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e != null)
                e.Handled = true;

            // The static reason is reset before collecting, so a value from an earlier dialog
            // cannot survive a new confirm.
            TakeOutFoodCancelReasonFromcls.TakeOutFoodCancelReason = "";
            for (int j = 1; j <= WPgdTakeOutCancel.Children.Count; j++)
            {
                ContentViewControl cv = WPgdTakeOutCancel.Children[j - 1] as ContentViewControl;
                if (ContentViewControlService.IsChecked(cv))
                {
                    // Checked tiles are joined with no separator; with single selection this is at
                    // most one reason.
                    TakeOutFoodCancelReasonFromcls.TakeOutFoodCancelReason += cv.ContentValue;
                }
            }
            // With nothing checked, the toast shows on gdTakeOutFoodC, DialogResult is not set,
            // and the window stays open for another choice.
            if (TakeOutFoodCancelReasonFromcls.TakeOutFoodCancelReason == "")
            {
                Toast.makeText(gdTakeOutFoodC, Application.Current.TryFindResource("str_Noreasontocancel").ToString()).show();
                return;
            }

            WPgdTakeOutCancel.Children.Clear();
            this.DialogResult = true;
            this.Close();
        }
    }
}
