/*
 * Shows one held order as a card. The constructor fills the time and table labels and up to ten
 * dish tiles right away, before the control is loaded. Deleting removes the order from the shared
 * KCFunctionClass.KC_GuaDanList and then closes the outermost native window containing this
 * control by sending it WM_CLOSE through user32.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelvaVia.Catering.Models;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using PelvaVia.Catering.FastFood;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /// <summary>
    /// OrderDishesList.xaml 的交互逻辑
    /// </summary>
    public partial class OrderDishesList : UserControl
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Win32 WM_CLOSE message code, sent to the outermost window by CloseContainingWindow.
        /// </summary>
        private static uint WM_CLOSE = 0x0010;

        public KCModelsClass.KC_GuaDan KC_GuaDan = new KCModelsClass.KC_GuaDan();
        public OrderDishesList(KCModelsClass.KC_GuaDan guaDan)
        {
            InitializeComponent();
            KC_GuaDan = guaDan;
            OrderDishesListLoad();
        }

        private void OrderDishesListLoad()
        {
            if (!string.IsNullOrEmpty(KC_GuaDan.OrderTime))
            {
                // Convert.ToDateTime parses using the current culture and throws on text it cannot
                // read; "T" formats as the culture's long time pattern.
                lblTime.Content = Convert.ToDateTime(KC_GuaDan.OrderTime).ToString("T");
            }

            if (!string.IsNullOrEmpty(KC_GuaDan.txtbTablecardnumber))
            {
                lblTableno.Content = KC_GuaDan.txtbTablecardnumber;
            }
            else
            {
                lblTableno.Content = "";
            }

            foreach (MenuClass menu in KC_GuaDan.OrderList)
            {
                // A child count from 0 through 9 still adds a tile, so at most ten dishes are
                // shown; the eleventh dish adds a "•••" label and the loop stops. Twelve dishes
                // give ten tiles plus the dots.
                if (wpOrderDishesList.Children.Count <= 9)
                {
                    PelvaVia.Catering.FastFood.FastFoodControl.OrderDishInfo orderIngo = new PelvaVia.Catering.FastFood.FastFoodControl.OrderDishInfo(menu);
                    wpOrderDishesList.Children.Add(orderIngo);
                }
                else
                {
                    Label label = new Label();
                    label.Content = "•••";
                    label.VerticalContentAlignment = VerticalAlignment.Center;
                    label.HorizontalContentAlignment = HorizontalAlignment.Center;
                    label.Foreground=new SolidColorBrush((Color)ColorConverter.ConvertFromString("black"));
                    wpOrderDishesList.Children.Add(label);
                    return;
                }
            }
        }

        private void CloseContainingWindow(Visual visual)
        {
            // Works from this control's own HwndSource, which is null until the control is shown
            // in a window; in that case this method throws.
            var s = PresentationSource.FromVisual(this) as HwndSource;
            if (s == null)
            {
                throw new Exception("Could not find Window handle");
            }
            IntPtr hWnd = s.Handle;

            // Climbs GetParent until it returns zero, so an owned or child window closes its
            // outermost ancestor rather than itself.
            while (true)
            {
                IntPtr parent = GetParent(hWnd);
                if (parent == IntPtr.Zero) break;
                hWnd = parent;
            }
            SendMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        private void ImgDelete_MouseDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            try
            {
                // The order leaves the shared list before the window closes; if closing throws,
                // the removal stays in place and the error is only logged.
                KCFunctionClass.KC_GuaDanList.Remove(KC_GuaDan);
                //删除完毕刷新，挂单的个数
                CloseContainingWindow(OrderDishes_List);
            }
            catch (Exception ex)
            {
                Api.WriteLog("出错", ex.Message + ex.StackTrace);
                return;
            }
        }

        private void OrderDishes_List_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //释放内存
                KC_GuaDan = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
