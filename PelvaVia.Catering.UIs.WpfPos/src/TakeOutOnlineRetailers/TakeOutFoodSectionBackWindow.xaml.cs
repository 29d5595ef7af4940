/*
 * Window as wide as the screen that lists the dishes of a partial refund request with its source,
 * day index, phone and refund amount, and lets staff agree, reject or close. The constructor
 * stores the request and fills the window through TakeOutOnlineRetailersLoad. That method clears
 * and rebuilds the item grid, so the popup class can call it again to show a different request in
 * an already open window. Agree and reject each confirm first, then send the answer through
 * TakeOutFoodPopuSectionChargebackClass.ChargebackNewMethod; only a successful reply clears the
 * window and closes it with a dialog result, and a failed one keeps it open.
 */
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.WpfControls.TakeOutFoodCtl;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.UIs.WpfPos.TakeOutOnlineRetailers
{
    /// <summary>
    /// 外卖下单员查看订单页面
    /// </summary>
    public partial class TakeOutFoodSectionBackWindow : Window
    {
        /// <summary>
        /// 用来计算每行放多少个菜品展示
        /// </summary>
        private Int32 dishesListYRow = 0;
        /// <summary>
        /// Control created for the most recently listed item.
        /// </summary>
        private ItemsSectionBackControl ItemsSectionBackCtl;
        /// <summary>
        /// Request whose ids the agree and reject buttons send; the constructor sets it and
        /// ClearCtr nulls it.
        /// </summary>
        getWaiMaiSectionBackClass getWaiMaiSectionBackCls;
        Backtakeoutfoodbilldetailed Backtakeoutfoodbilldetaileds;
        /// <summary>
        /// showFlag passes on the result of TakeOutOnlineRetailersLoad so the caller can skip
        /// showing the window.
        /// </summary>
        public TakeOutFoodSectionBackWindow(getWaiMaiSectionBackClass WaiMaiSectionBackCls, out bool showFlag)
        {
            this.InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            getWaiMaiSectionBackCls = new PelvaVia.Catering.Models.Returns.getWaiMaiSectionBackClass();// 外卖订单实列
            getWaiMaiSectionBackCls = WaiMaiSectionBackCls;
            showFlag = TakeOutOnlineRetailersLoad(WaiMaiSectionBackCls);

        }

        /// <summary>
        /// Fills the labels and item grid from a request and returns true on every path shown; it
        /// can be called again on an open window to replace its contents.
        /// </summary>
        public bool TakeOutOnlineRetailersLoad(getWaiMaiSectionBackClass WaiMaiSectionBackCls)
        {
            bool showFlag = true;
            // Unlike the popup, this chain also knows StrDalberex and clears the label for unknown
            // sources, so the text built next never keeps an old source name.
            if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Baidu)
                lblSourceName.Content = Application.Current.TryFindResource("str_Baidu").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.mtddwm)
                lblSourceName.Content = Application.Current.TryFindResource("str_Meituan").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.byhyxmyyzfb)
                lblSourceName.Content = Application.Current.TryFindResource("str_ELEME").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.WeChat)
                lblSourceName.Content = Application.Current.TryFindResource("str_WeChat").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Home_delivery)
                lblSourceName.Content = Application.Current.TryFindResource("str_Home").ToString();
            else if (WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.Traffic)
                lblSourceName.Content = Application.Current.TryFindResource("str_Traffic").ToString();
            else if(WaiMaiSectionBackCls.source == (int)EnumManager.TakeoutFoodPlatform.StrDalberex)
                lblSourceName.Content = Application.Current.TryFindResource("str_StrDalberex").ToString();
            else
                lblSourceName.Content ="";
            // Appends the takeaway order text and the day index; an empty day index adds nothing.
            lblSourceName.Content = lblSourceName.Content + Application.Current.TryFindResource("str_Takeawayorder").ToString() + (string.IsNullOrEmpty(WaiMaiSectionBackCls.dayIndex) ? "" : WaiMaiSectionBackCls.dayIndex);
            // A null mobile leaves just the phone label, because concatenating null in C# adds
            // nothing.
            lblTel.Content = Application.Current.TryFindResource("str_Phone").ToString() + WaiMaiSectionBackCls.mobile;
            // Clearing the children, the rows and the row counter first lets a reload replace the
            // previous list instead of adding to it.
            gditems.Children.Clear();
            gditems.RowDefinitions.Clear();
            dishesListYRow = 0;
            // partItem must not be null; an empty list leaves the grid empty.
            for (int i = 0; i < WaiMaiSectionBackCls.partItem.Count; i++)
            {
               
                Backtakeoutfoodbilldetaileds = new Backtakeoutfoodbilldetailed();
                Backtakeoutfoodbilldetaileds = WaiMaiSectionBackCls.partItem[i];
                gditems.RowDefinitions.Add(new RowDefinition());
                // Numbers the items from 1 on the request's own item objects.
                Backtakeoutfoodbilldetaileds.itemIntno = i + 1;
                ItemsSectionBackCtl = new ItemsSectionBackControl(Backtakeoutfoodbilldetaileds);

                Grid.SetColumn(ItemsSectionBackCtl, 0);
                Grid.SetRow(ItemsSectionBackCtl, dishesListYRow);
                gditems.Children.Add(ItemsSectionBackCtl);
                // Both branches give the same next row, so item i lands in row i: with three items
                // the rows are 0, 1 and 2, one RowDefinition each.
                if (dishesListYRow == 0)
                {
                    dishesListYRow = 1;
                }
                else
                {
                    dishesListYRow++;
                }
            }


            // Shows two decimal places, so 12.5 appears as 12.50.
            lblbackAmount.Content = WaiMaiSectionBackCls.refundprice.ToString("F2");

            return showFlag;
        }
        private void quxiao_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // (2, 2) is the confirmation used before rejecting; cancelling leaves the window open
            // with nothing sent.
            if (TakeOutFoodBackMsgWindowOpen(2, 2))
            {
                // A failed reply has been shown by ChargebackNewMethod; the window stays open so the
                // refund can be answered again.
                if (!TakeOutFoodPopuSectionChargebackClass.ChargebackNewMethod((Int32)EnumManager.backConfirmStates.拒绝, getWaiMaiSectionBackCls.orderid, getWaiMaiSectionBackCls.outorderid, getWaiMaiSectionBackCls.refundId)) return;//拒绝
                // ClearCtr nulls the request, so it must run after ChargebackNewMethod has read
                // its ids.
                ClearCtr();
                // Setting DialogResult needs the window to have been opened with ShowDialog, as
                // the popup class does, and the value is returned to that caller.
                DialogResult = false;
                this.Close();
                WindowCommon.FlushMemory();
            }
        }

        /// <summary>
        /// Drops the references to the request and the item controls and empties both grids.
        /// </summary>
        private void ClearCtr()
        {
            try
            {
                ItemsSectionBackCtl = null;
                getWaiMaiSectionBackCls = null;
                Backtakeoutfoodbilldetaileds = null;
            }
            catch (Exception)
            {
            }
            gditems.Children.Clear();
            grd_table.Children.Clear();
        }
        /// <summary>
        /// 接受订单
        /// </summary>
        private void queding_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            if (TakeOutFoodBackMsgWindowOpen(2, 1))
            {
                // Same flow as rejecting, with the agree state and the (2, 1) confirmation;
                // DialogResult becomes true.
                if (!TakeOutFoodPopuSectionChargebackClass.ChargebackNewMethod((Int32)EnumManager.backConfirmStates.同意, getWaiMaiSectionBackCls.orderid, getWaiMaiSectionBackCls.outorderid, getWaiMaiSectionBackCls.refundId)) return;

                ClearCtr();
                DialogResult = true;
                this.Close();
                WindowCommon.FlushMemory();
            }
        }
        /// <summary>
        /// 和上面窗体关闭「X」一样
        /// </summary>
        private void gdClse_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            // Closes without sending any answer to the refund.
            ClearCtr();
            DialogResult = false;
            this.Close();
            WindowCommon.FlushMemory();
        }

        /// <summary>
        /// Same confirmation helper as in the popup class: it returns true only when the confirm
        /// window's dialog result is true.
        /// </summary>
        private bool TakeOutFoodBackMsgWindowOpen(int backType, int backTypeValue)
        {
            TakeOutFoodBackMsgWindow clr = new TakeOutFoodBackMsgWindow(backType, backTypeValue);
            clr.Topmost = true;
            clr.ShowInTaskbar = false;
            clr.Background.Opacity = 0.7;

            bool? sf = clr.ShowDialog();
            return sf.Value;
        }
        
    }
}
