/*
 * An attached bool property turns a FrameworkElement into a trigger for a floating handwriting
 * window: true subscribes the focus handlers, false unsubscribes them. On focus, the element
 * becomes the output TextBox. Unless a window is already open or the global full-keyboard flag is
 * set, a borderless topmost window hosting a RecognizePadControl is created, and syncchild
 * positions it under the box and shows it. Losing focus, or the control's close event, closes the
 * window and clears the static reference. All state is static, so one pad at a time is shared by
 * every element using the property.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos.RecognizeControl
{
    /// <summary>
    /// 根据带有 TouchRecognizePad 附加属性的 FrameworkElement 显示 RecognizePadControl。
    /// </summary>
    public class RecognizePad : Window
    {
        /// <summary>
        /// 附加属性。使 FrameworkElement 克支持触摸笔显示。
        /// </summary>
        public static readonly DependencyProperty TouchRecognizePadProperty =
            DependencyProperty.RegisterAttached("TouchRecognizePad", typeof(bool), typeof(RecognizePad),
           new UIPropertyMetadata(false, TouchRecognizePadPropertyChanged));


        /// <summary>
        /// Holds the most recently focused element; it is null when that element is not a TextBox,
        /// and syncchild then shows nothing.
        /// </summary>
        static TextBox OutputTextBox;

        /// <summary>
        /// Holds the open pad window; null means none is open, and it gates creation in OnGotFocus.
        /// </summary>
        static Window _InstanceObject = null;

        public static bool GetTouchRecognizePad(DependencyObject obj)
        {
            return (bool)obj.GetValue(TouchRecognizePadProperty);
        }

        public static void SetTouchRecognizePad(DependencyObject obj, bool value)
        {
            obj.SetValue(TouchRecognizePadProperty, value);
        }

        //附加事件
        static void TouchRecognizePadPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The new value is read through its string form; the metadata default is false.
            if (bool.Parse(e.NewValue.ToString()))
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    //当附加属性值为真的时候，绑定获得/失去焦点事件以显示/关闭识别板
                    element.GotFocus += OnGotFocus;
                    element.LostFocus += OnLostFocus;
                }
            }
            else
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element != null)
                {
                    //当附加属性值为假的时候，解除获得/失去焦点事件的绑定
                    element.GotFocus -= OnGotFocus;
                    element.LostFocus -= OnLostFocus;
                }
            }

        }

        /// <summary>
        /// Marks the click handled and then runs the same path as a focus gain, passing null event
        /// args.
        /// </summary>
        private static void host_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            OnGotFocus(sender, null);
        }

        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            OutputTextBox = sender as TextBox;
            // A second focus while a pad is open only updates OutputTextBox; the existing window
            // keeps its content.
            if (_InstanceObject == null && !Public.isFullKeyboard)
            {
                _InstanceObject = new RecognizePad();
                _InstanceObject.AllowsTransparency = true;
                _InstanceObject.WindowStyle = WindowStyle.None;
                _InstanceObject.ShowInTaskbar = false;//任务栏不显示
                _InstanceObject.ResizeMode = ResizeMode.NoResize;//大小调整模式 
                _InstanceObject.Topmost = true;//是否最前端显示
                _InstanceObject.Width = RecognizePadWidth;
                _InstanceObject.Height = RecognizePadHeight;

                RecognizePadControl ctl = new RecognizePadControl(OutputTextBox);
                ctl.OnClosePad += () =>
                {
                    // Looks up an element named "txt_focus" in the output box's name scope and
                    // focuses it before closing, so focus moves off the box.
                    TextBox tb = (TextBox)OutputTextBox.FindName("txt_focus");
                    if (tb != null)
                    {
                        tb.Focus();
                    }
                    if (_InstanceObject != null)
                    {
                        _InstanceObject.Close();
                        _InstanceObject = null;
                    }
                };
                ctl._Output = OutputTextBox;

                _InstanceObject.Content = ctl;

                syncchild();
            }
        }

        /// <summary>
        /// DragMove lets the borderless window be moved with the left mouse button.
        /// </summary>
        private static void _InstanceObject_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            _InstanceObject.DragMove();
        }

        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (_InstanceObject != null)
            {
                _InstanceObject.Close();
                _InstanceObject = null;
            }
        }
        /// <summary>
        /// The size is in device-independent units and is used both for the window size and in the
        /// positioning checks of syncchild.
        /// </summary>
        private static double RecognizePadWidth = 380;
        private static double RecognizePadHeight = 280;

        static void syncchild()
        {
            if (OutputTextBox != null && _InstanceObject != null)
            {
                var height = SystemParameters.PrimaryScreenHeight;
                //窗体显示在文本框下方
                var point = new Point(0, OutputTextBox.ActualHeight + 5);
                var s = OutputTextBox.PointToScreen(point);
                // PointToScreen gives device pixels; TransformFromDevice converts them to
                // device-independent units so they match Window.Left and Top.
                PresentationSource source = PresentationSource.FromVisual(OutputTextBox);
                if (source != null && source.CompositionTarget != null)
                    s = source.CompositionTarget.TransformFromDevice.Transform(s);
                #region 调节显示位置

                // Example: s.X = 1700 on a 1920-wide virtual screen gives 1700 + 380 - 1920 = 160
                // of overflow, so Left = 1540 and the right edge lands at 1920.
                if ((s.X + RecognizePadWidth) > SystemParameters.VirtualScreenWidth)
                {
                    //子窗口右端显示不完全，向左移动
                    double offset = s.X + RecognizePadWidth - SystemParameters.VirtualScreenWidth;
                    _InstanceObject.Left = s.X - offset;
                }
                else
                {
                    // An anchor at or left of 1 is clamped to 1.
                    if (s.X > 1)
                    {
                        _InstanceObject.Left = s.X;    //位置不调整,子窗口左端与文本框左端对齐
                    }
                    else
                    {
                        _InstanceObject.Left = 1;    //子窗口左端超出屏幕，贴屏幕左边显示
                    }
                }
                // Example: box height 30, s.Y = 900, screen height 1080. 900 + 280 + 5 exceeds
                // 1080, so Top = 900 - 280 - 5 - 30 = 585, putting the window's bottom at 865, the
                // box's top edge.
                if ((s.Y + RecognizePadHeight + 5) > height)
                {
                    _InstanceObject.Top = s.Y - RecognizePadHeight - 5 - OutputTextBox.ActualHeight;
                }
                else
                {
                    _InstanceObject.Top = s.Y;

                }
                #endregion

                // After the window is shown, focus is put back on the text box.
                _InstanceObject.Show();
                OutputTextBox.Focus();
            }
        }
    }
}
