/*
 * Shows one of three embedded bitmap resources in a WPF Image and animates it by rebuilding the
 * image source whenever the frame changes. A caller picks the picture with
 * AnimatedGIFControlLoaded, which sets _bitmap and the control's size, and then calls
 * StartAnimate. ImageAnimator then reports frame changes, which are passed to the UI thread, where
 * the current frame is copied into a new BitmapSource. Unloading the control stops the animation
 * for the same bitmap.
 */
namespace DayEndAnimatedGIF
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    public class AnimatedGIFControl : System.Windows.Controls.Image
    {
        /// <summary>
        /// StartAnimate and StopAnimate both act on the instance held here at the time of the call.
        /// </summary>
        private Bitmap _bitmap = null;
        private BitmapSource _bitmapSource = null;
        public delegate void FrameUpdatedEventHandler();

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates, because the managed Bitmap does not
        /// own that handle.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Auto, SetLastError=true)]
        private static extern bool DeleteObject(IntPtr hObject);
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
           Unloaded+=new RoutedEventHandler(AnimatedGIFControl_Unloaded);
        }

        private void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StopAnimate();
        }
        /// <summary>
        /// Picks the picture by code: 1 is clerdata, 2 is paywait, 3 is loading, and any other
        /// value is paywait. If the chosen resource is null, nothing changes. Animation is not
        /// started here, so StartAnimate must follow.
        /// </summary>
        public void AnimatedGIFControlLoaded(int i)
        {
            if (i == 1)
            {
                if (DayEnd.Properties.Resources.clerdata != null)
                {
                    this._bitmap = DayEnd.Properties.Resources.clerdata;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
            else if (i == 2)
            {
                if (DayEnd.Properties.Resources.paywait != null)
                {
                    this._bitmap = DayEnd.Properties.Resources.paywait;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            } 
            else if (i == 3)
            {
                if (DayEnd.Properties.Resources.loading != null)
                {
                    this._bitmap = DayEnd.Properties.Resources.loading;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
            else
            {
                //默认为付款等待
                if (DayEnd.Properties.Resources.paywait != null)
                {
                    this._bitmap = DayEnd.Properties.Resources.paywait;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
        }
        public void StartAnimate()
        {
            ImageAnimator.Animate(this._bitmap, OnFrameChanged);
        }

        public void StopAnimate()
        {
            ImageAnimator.StopAnimate(this._bitmap, OnFrameChanged);
        }

        /// <summary>
        /// ImageAnimator raises this on its own background thread, so the update is posted to the
        /// control's Dispatcher rather than touching Source here.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }

        private void FrameUpdatedCallback()
        {
            // Moves every bitmap registered with ImageAnimator to its current frame before this
            // one is copied.
            ImageAnimator.UpdateFrames();

            if (_bitmapSource != null)
                _bitmapSource.Freeze();
                
            _bitmapSource = GetBitmapSource();
            this.Source = _bitmapSource;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Stores the new BitmapSource in _bitmapSource as well as returning it.
        /// CreateBitmapSourceFromHBitmap copies the pixels, so the temporary handle can be deleted
        /// in finally, even if the copy throws.
        /// </summary>
        private BitmapSource GetBitmapSource()
        {
            
            var handle = IntPtr.Zero;
            try
            {
                handle = _bitmap.GetHbitmap();
                this._bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally { if (handle != IntPtr.Zero) DeleteObject(handle); }

            return _bitmapSource;
        }
    }
}
