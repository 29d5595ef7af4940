/*
 * Shows a short message in a popup centred over a target element and closes it after a set time.
 * The popup is added to the target's parent panel. makeText builds or reuses one shared static
 * instance. show opens the popup and starts its timer. When the timer ticks, the popup closes, the
 * optional callback runs, and the shared instance is cleared so the next call builds a new one.
 */
using PelvaVia.Catering.UIs.WpfPos;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public class Toast
    {
        /// <summary>
        /// The single live toast shared by makeText, show and timer_Tick; it is set to null again
        /// when the timer fires.
        /// </summary>
        private static Toast toast;

        private DispatcherTimer timer;

        public ToastClosedHandler OnToastClosed;

        /// <summary>
        /// Display lengths are in milliseconds and are turned into whole seconds for the timer.
        /// </summary>
        public const int LENGTH_SHORT = 2000;
        public const int LENGTH_LONG = 4000;
        private string text;
        private Popup popup;
        private Panel wrap;

        public static void WriteLog(string content)
        {
            SettleAccounts.Api.WriteLog("toast", content);
        }

        private Toast(FrameworkElement placementTarget, string text, int length, ToastClosedHandler toastClosedCallback)
        {
            this.text = text;
            // The popup is hosted in the target's parent, so that parent must be a Panel;
            // otherwise construction stops here and neither popup nor timer is created.
            this.wrap = placementTarget.Parent as Panel;
            if (this.wrap == null)
            {
                return;
            }
            this.OnToastClosed = toastClosedCallback;
            this.popup = new Popup();
            this.popup.PlacementTarget = placementTarget;
            this.popup.AllowsTransparency = true;
            this.popup.Placement = PlacementMode.Center;
            this.popup.PopupAnimation = PopupAnimation.Fade;
            this.popup.StaysOpen = true;

            Label label = new Label();
            label.Content = this.text;
            label.Padding = new Thickness(20, 15, 20, 15);
            label.FontSize = 18;
            label.Foreground = new SolidColorBrush(Colors.White);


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

            // Integer division drops the remainder: 2000 gives 2 seconds, and 2500 also gives 2
            // seconds.
            timer = new DispatcherTimer();
            //根据传入的参数决定显示长短
            timer.Interval = new TimeSpan(0, 0, length / 1000);
            timer.Tick += new EventHandler(timer_Tick);
            //控制是否计时，如果为true，则计时
            timer.IsEnabled = true;
        }

        public static Toast makeText(FrameworkElement placementTarget, string text, int length, ToastClosedHandler toastClosedCallback)
        {
            // A different text discards the cached toast; the same text returns the existing one,
            // with its original target, length and callback.
            if (Toast.toast != null && Toast.toast.text != text)
            {
                Toast.toast = null;
            }
            if (Toast.toast == null)
            {
                // Double-checked lock so that concurrent callers build at most one instance.
                lock (_lock)
                {
                    if (Toast.toast == null)
                    {
                        Toast.toast = new Toast(placementTarget, text, length, toastClosedCallback);
                    }
                }
            }
            return Toast.toast;
        }

        public static Toast makeText(FrameworkElement placementTarget, string text, int length)
        {
            return makeText(placementTarget, text, length, null);
        }

        public static Toast makeText(FrameworkElement placementTarget, string text)
        {
            return makeText(placementTarget, text, LENGTH_SHORT);
        }

        public void show()
        {
            try
            {
                // Tests the shared static field, not this instance.
                if (Toast.toast != null)
                {
                    this.popup.IsOpen = true;
                    this.timer.Start();
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Runs once: the timer is disabled before the popup closes and the callback runs, and the
        /// shared field is cleared last.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.timer.IsEnabled = false;
            this.timer.Stop();
            this.popup.IsOpen = false;
            if (OnToastClosed != null)
            {
                OnToastClosed();
            }
            Toast.toast = null;
        }

        /// <summary>
        /// Guards toast creation in makeText.
        /// </summary>
        private static object _lock = new object();

        public delegate void ToastClosedHandler();
    }
}
