/*
 * Shows a short text message in a popup that closes itself after a delay. makeText keeps a single
 * static instance; it builds a new one only when none exists or the text differs, so repeated
 * calls with the same text return the live toast. The constructor adds the popup to the target's
 * parent Panel and starts a DispatcherTimer. show opens the popup, and the timer tick closes it,
 * runs the callback and clears the static instance, which lets the next makeText build a fresh
 * toast.
 */
using System;  
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace PelvaVia.Catering.WpfControls
{
    public class ToastControlsClass {
        /// <summary>
        /// 短
        /// </summary>
        public const int LENGTH_SHORT = 2000;
        /// <summary>
        /// 长
        /// </summary>
        public const int LENGTH_LONG = 4000;

        public delegate void ToastClosedHandler();

        /// <summary>
        /// The single shared instance used by makeText, show and timer_Tick; the tick resets it to
        /// null.
        /// </summary>
        private static ToastControlsClass toast;
        private DispatcherTimer timer;
        //文本
        private String text;
        //弹出层对象
        private Popup popup;
        //包裹控件的容器
        private Panel wrap;
        //提示层关闭后的回调函数
        public ToastClosedHandler OnToastClosed;
        //提示条
        private ToastControlsClass(FrameworkElement placementTarget,String text, int length, ToastClosedHandler toastClosedCallback) {
            // If the target's parent is not a Panel, construction stops early with popup and timer
            // left null, and show() on that instance does nothing.
            this.text = text;
            // The popup must be added to a Panel's children to join the visual tree, so the
            // target's direct parent has to be a Panel.
            wrap = placementTarget.Parent as Panel;
            if (wrap == null) {
                return;
            }

            OnToastClosed = toastClosedCallback;
            popup = new Popup();
            popup.PlacementTarget = placementTarget;
            popup.AllowsTransparency = true;
            popup.Placement = PlacementMode.Center;
            popup.PopupAnimation = PopupAnimation.Fade;
            // StaysOpen keeps the popup open when the user clicks elsewhere, so only the timer
            // closes it.
            popup.StaysOpen = true;

            Label toastText = new Label();
            toastText.Content = this.text;
            toastText.Padding = new Thickness(20, 15, 20, 15);
            toastText.FontSize = 18;
            toastText.Foreground = new SolidColorBrush(Colors.White);

            Border border = new Border();
            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444"));
            border.Opacity = 0.9;
            border.BorderBrush = new SolidColorBrush(Colors.Black);
            border.BorderThickness = new Thickness(1);
            border.Padding = new Thickness(1);
            border.CornerRadius = new CornerRadius(6);
            border.Child = toastText;
            popup.Child = border;
            wrap.Children.Add(popup);

            timer = new DispatcherTimer();
            // The delay is whole seconds, from integer division: 2000 gives 2 s, 4000 gives 4 s,
            // 1500 gives 1 s.
            timer.Interval = new TimeSpan(0,0,length/1000);
            timer.Tick += new EventHandler(timer_Tick);
            // Enabling the timer here starts it counting at construction, before show is called.
            timer.IsEnabled = true;
        }
        /// <summary>
        /// 构造提示条
        /// </summary>
        /// <param name="placementTarget">弹出层对象</param>
        /// <param name="text">显示的文本</param>
        /// <param name="length">时间类型，值为：Toast.LENGTH_SHORT 或 Toast.LENGTH_LONG，或自定义毫秒数</param>
        /// <param name="toastClosedCallback">提示层关闭后的回调函数</param>
        /// <returns></returns>
        public static ToastControlsClass makeText(FrameworkElement placementTarget, String text, int length, ToastClosedHandler toastClosedCallback) {
            // A different text discards the cached instance so the new message is built. With the
            // same text, the cached toast is returned and the new length and callback are ignored.
            if (toast != null && toast.text != text){
                toast = null;
            }
            if (toast == null) {
                // The second null check inside the lock means only one thread builds the instance
                // if several pass the first check together.
                lock (_lock) {
                    if (toast == null) {
                        toast = new ToastControlsClass(placementTarget, text, length, toastClosedCallback);
                    }
                }
            }
            return toast;
        }

        public static ToastControlsClass makeText(FrameworkElement placementTarget, String text, int length) {
            return makeText(placementTarget, text, length, null);
        }

        /// <summary>
        /// Uses the short length (2000 ms) and no close callback.
        /// </summary>
        public static ToastControlsClass makeText(FrameworkElement placementTarget, String text) {
            return makeText(placementTarget, text, LENGTH_SHORT);
        }

        private readonly static object _lock = new object();

        public void show() {
            if (toast != null && popup != null) {
                // Opens this instance's popup when some toast exists and this one was built.
                popup.IsOpen = true;
                timer.Start();
            }
        }

        /// <summary>
        /// Stops the timer so the tick runs once, then hides the popup before calling the callback.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e) {
            timer.IsEnabled = false;
            timer.Stop();
            popup.IsOpen = false;
            if (this.OnToastClosed != null) {
                OnToastClosed();
            }
            // Clearing the static instance lets the next makeText call build a new toast, even
            // when the text is the same.
            toast = null;
        }


    }
}
