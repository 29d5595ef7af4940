// The control that the XAML of 018 and 026 names as clr-namespace:CSWPFAnimatedGIF;assembly=PelvaVia.Catering.WpfControls.
// Taken from 007 DalberexPay's DalberexPayAnimatedGIF.AnimatedGIFControl (the fullest of the copies in 007, 019 and 037),
// its GIFs read from this assembly's resources.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace CSWPFAnimatedGIF
{
    /// <summary>
    /// An Image that shows one of this assembly's GIF resources and animates it by turning each
    /// GDI+ frame into a WPF BitmapSource. Callers call AnimatedGIFControlLoaded first to pick the
    /// GIF and show its first frame, then StartAnimate to run it.
    /// </summary>
    public class AnimatedGIFControl : Image
    {
        /// <summary>
        /// Source image
        /// </summary>
        private System.Drawing.Bitmap _bitmap;     // Local bitmap member to cache image resource

        /// <summary>
        /// WPF friendlt image
        /// </summary>
        private BitmapSource _bitmapSource;   // WPF BitmapSource used by WPF Image control

        public delegate void FrameUpdatedEventHandler();

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates; GetBitmapSource calls it once the
        /// pixels are copied.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool DeleteObject(IntPtr hObject);

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Stopping on Unloaded ends the ImageAnimator callbacks for a control that has left
            // the visual tree.
            this.Unloaded += new RoutedEventHandler(AnimatedGIFControl_Unloaded);
        }

        private void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StopAnimate();
        }
        /// <summary>
        /// i picks the resource: 1 clerdata, 2 paywait, 3 loading, and any other value also paywait
        /// (AnimationWay.Godown passes 2). The control is sized to the bitmap's pixel width and
        /// height. Only the first frame is shown until StartAnimate is called.
        /// </summary>
        public void AnimatedGIFControlLoaded(int i)
        {
            if (i == 1)
            {
                if (PelvaVia.Catering.FastFood.Properties.Resources.clerdata != null)
                {
                    _bitmap = PelvaVia.Catering.FastFood.Properties.Resources.clerdata;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;

                    _bitmapSource = GetBitmapSource();
                    this.Source = _bitmapSource;
                }
            }
            else if (i == 2)
            {
                if (PelvaVia.Catering.FastFood.Properties.Resources.paywait != null)
                {
                    _bitmap = PelvaVia.Catering.FastFood.Properties.Resources.paywait;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;

                    _bitmapSource = GetBitmapSource();
                    this.Source = _bitmapSource;
                }
            }
            else if (i == 3)
            {
                if (PelvaVia.Catering.FastFood.Properties.Resources.loading != null)
                {
                    _bitmap = PelvaVia.Catering.FastFood.Properties.Resources.loading;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;

                    _bitmapSource = GetBitmapSource();
                    this.Source = _bitmapSource;
                }
            }
            else
            {
                if (PelvaVia.Catering.FastFood.Properties.Resources.paywait != null)
                {
                    _bitmap = PelvaVia.Catering.FastFood.Properties.Resources.paywait;
                    this.Width = _bitmap.Width;
                    this.Height = _bitmap.Height;

                    _bitmapSource = GetBitmapSource();
                    this.Source = _bitmapSource;
                }
            }

        }
        /// <summary>
        /// ImageAnimator calls OnFrameChanged at the GIF's own frame delays; _bitmap must already
        /// be set by AnimatedGIFControlLoaded.
        /// </summary>
        public void StartAnimate()
        {
            System.Drawing.ImageAnimator.Animate(this._bitmap, OnFrameChanged);
        }

        /// <summary>
        /// The same bitmap and handler given to Animate are needed to unregister them.
        /// </summary>
        public void StopAnimate()
        {
            System.Drawing.ImageAnimator.StopAnimate(this._bitmap, OnFrameChanged);
        }

        /// <summary>
        /// ImageAnimator raises this on its own timer thread, while Source may only be set on the
        /// control's dispatcher thread, so the update is queued there.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new FrameUpdatedEventHandler(FrameUpdatedCallback));
        }

        private void FrameUpdatedCallback()
        {
            // Moves the bitmap on to its current frame before that frame is copied below.
            System.Drawing.ImageAnimator.UpdateFrames();
            if (this._bitmapSource != null)
            {
                this._bitmapSource.Freeze();
            }
            // Each tick builds a new BitmapSource from the frame just selected.
            this._bitmapSource = GetBitmapSource();
            this.Source = _bitmapSource;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Converting bitmap source
        /// </summary>
        /// <returns></returns>
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                // GetHbitmap makes a GDI copy of the current frame, and
                // CreateBitmapSourceFromHBitmap copies its pixels (Int32Rect.Empty means the whole
                // bitmap). The handle can therefore be deleted in finally, which also runs when
                // the conversion throws.
                handle = this._bitmap.GetHbitmap();
                this._bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    handle, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                    DeleteObject(handle);
            }
            // The result is stored in _bitmapSource as well as returned.
            return this._bitmapSource;
        }
    }
}
