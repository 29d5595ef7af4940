/*
 * Keeps at most one loading popup at a time in a static field. makeLoading builds a centred,
 * fade-animated Popup holding a dark rounded border with a white label showing the given text, and
 * adds it to the Children of the target's parent Panel. A call with the same text reuses the
 * current instance, while different text hides it first. hide closes the popup through its
 * Dispatcher and clears the static field; after that, show on the old instance does nothing and
 * the next makeLoading builds a new one. Two overloads take their message from application
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    /**
     * 加载层
     */
    public class Loading
    {
        /// <summary>
        /// Guards construction so two threads that pass the null check together still create only
        /// one instance.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// The single current instance; null until it is built and again after hide.
        /// </summary>
        private static Loading loading;

        private string text;
        private Popup popup;
        private Panel wrap;
        private FrameworkElement placementTarget;

        /// <summary>
        /// Requires placementTarget.Parent to be a Panel, because the popup is added to that
        /// panel's Children.
        /// </summary>
        private Loading(FrameworkElement placementTarget, string text)
        {
            this.text = text;
            this.placementTarget = placementTarget;
            this.wrap = placementTarget.Parent as Panel;

            popup = new Popup();
            // 目标对象
            popup.PlacementTarget = placementTarget as UIElement;
            // 允许透明
            popup.AllowsTransparency = true;
            // 定位方式
            popup.Placement = PlacementMode.Center;
            // 弹出动画
            popup.PopupAnimation = PopupAnimation.Fade;
            // 不关闭
            popup.StaysOpen = true;

            // 主要文本框
            Label label = new Label();
            label.Content = this.text;
            label.Padding = new Thickness(20, 15, 20, 15);
            label.HorizontalContentAlignment = HorizontalAlignment.Center;
            label.VerticalContentAlignment = VerticalAlignment.Center;
            label.FontSize = 18;
            label.Foreground = new SolidColorBrush(Colors.White);

            // 边框
            Border border = new Border();
            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444"));
            border.Opacity = 0.9;
            border.BorderBrush = new SolidColorBrush(Colors.Black);
            border.BorderThickness = new Thickness(1);
            border.Padding = new Thickness(1);
            border.CornerRadius = new CornerRadius(6);
            border.Child = label;

            popup.Child = border;
            wrap.Children.Add(popup);

        }

        public static Loading makeLoading(FrameworkElement placementTarget, string text)
        {
            // A request with different text closes the current instance before a new one is built;
            // its popup stays in the panel's children.
            if (loading != null && loading.text != text)
            {
                loading.hide();
            }
            // A same-text request skips construction and returns the existing instance, even when
            // placementTarget differs.
            if (loading == null)
            {
                lock (_lock)
                {
                    // Checked again inside the lock, since another thread may have built the
                    // instance after the outer check.
                    if (loading == null)
                    {
                        loading = new Loading(placementTarget, text);
                    }
                }
            }
            return loading;
        }

        public static Loading makeLoading(FrameworkElement placementTarget)
        {
            // The message comes from an application resource looked up by key, and ToString is
            // called on whatever TryFindResource returns.
            return makeLoading(placementTarget, Application.Current.TryFindResource("Loadinginprogresspleasewaitamoment").ToString());
        }

        public static Loading makeErrLoading(FrameworkElement placementTarget)
        {
           return makeLoading(placementTarget, Application.Current.TryFindResource("ThenetworkisnotstrongenoughIthaslaunchedaretry").ToString());
        }
        public void show()
        {
            // Tests the static field rather than this instance, so an instance left over after
            // hide cannot be reopened.
            if (loading!=null)
            {
                popup.IsOpen = true;
            }
        }
        public void hide()
        {

            if (loading != null)
            {
                // Dispatcher.Invoke runs the close synchronously on the popup's UI thread, so hide
                // can be called from a worker thread.
                popup.Dispatcher.Invoke(new Action(() =>
                {
                    popup.IsOpen = false;
                }), new object[] { });
                // Clearing the field makes the next makeLoading create a fresh popup.
                loading = null;

            }

        }
    }
}
