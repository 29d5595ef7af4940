/*
 * Shows an animated GIF inside a WPF Image by driving a System.Drawing.Bitmap with ImageAnimator.
 * AnimatedGIFControlLoaded picks one of several bitmap resources by number, sizes the control to
 * it and sets Source to a WPF snapshot of the current frame. StartAnimate subscribes
 * OnFrameChanged to ImageAnimator. Each frame change is queued to the dispatcher, where
 * FrameUpdatedCallback advances the frame and rebuilds the snapshot. StartAnimate and StopAnimate
 * work on whatever bitmap AnimatedGIFControlLoaded last chose, so that call comes first, and
 * Unloaded stops the animation.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
namespace AnimatedGIFControl
{
    public class AnimatedGIFControl : Image
    {
        /// <summary>
        /// GDI+ bitmap whose frames ImageAnimator advances; it is assigned only in
        /// AnimatedGIFControlLoaded and is shared by the start, stop and snapshot code.
        /// </summary>
        System.Drawing.Bitmap _bitmap;
        /// <summary>
        /// Latest WPF copy of the current frame; GetBitmapSource writes it as well as returning it.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource _bitmapSource;
        /// <summary>
        /// Delegate type used to queue FrameUpdatedCallback onto the dispatcher.
        /// </summary>
        public delegate void FrameUpdatedEventHandler();

        #region IntPtr

        /// <summary>
        /// DeleteObject
        /// </summary>
        /// <param name="hObject"></param>
        /// <returns></returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion
        #region 覆盖事件
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Hooking Unloaded here unsubscribes the frame handler when the control leaves the
            // visual tree.
            Unloaded += AnimatedGIFControl_Unloaded;
        }

        void AnimatedGIFControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StopAnimate();
        }
        /// <summary>
        /// 根据动画类型选择，
        /// 1为点击窗体创建点击的图片，
        /// 2为菜品出单中的图片，
        /// 3为加载动画
        /// </summary>
        public void AnimatedGIFControlLoaded(int i)
        {
            // Choice by number: 1 gives clerdata, 2 gives paywait, 3 gives loading, and any other
            // value such as 0 falls back to paywait; if the chosen resource is null, the control
            // keeps its previous bitmap and Source.
            if (i == 1)
            {
                if (MobilePayAndMember.Properties.Resources.clerdata != null)
                {
                    this._bitmap = MobilePayAndMember.Properties.Resources.clerdata;
                    // The control takes the bitmap's pixel size, so a 64x64 GIF yields a 64x64
                    // control.
                    this.Width = this._bitmap.Width;
                    this.Height = this._bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
            else if (i == 2)
            {
                if (MobilePayAndMember.Properties.Resources.paywait != null)
                {
                    this._bitmap = MobilePayAndMember.Properties.Resources.paywait;
                    this.Width = this._bitmap.Width;
                    this.Height = this._bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
            else if (i == 3)
            {
                if (MobilePayAndMember.Properties.Resources.loading != null)
                {
                    this._bitmap = MobilePayAndMember.Properties.Resources.loading;
                    this.Width = this._bitmap.Width;
                    this.Height = this._bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
            else
            {
                if (MobilePayAndMember.Properties.Resources.paywait != null)
                {
                    this._bitmap = MobilePayAndMember.Properties.Resources.paywait;
                    this.Width = this._bitmap.Width;
                    this.Height = this._bitmap.Height;
                    this._bitmapSource = GetBitmapSource();
                    this.Source = this._bitmapSource;
                }
            }
        }
        #endregion
        #region  开始动画
        public void StartAnimate()
        {
            // ImageAnimator calls OnFrameChanged for each frame change of this bitmap, not
            // necessarily on the UI thread.
            System.Drawing.ImageAnimator.Animate(this._bitmap,
            new EventHandler(this.OnFrameChanged));
        }
        #endregion
        #region 停止动画
        public void StopAnimate()
        {
            // Unsubscribes using the same bitmap and a delegate to the same handler on this
            // instance.
            System.Drawing.ImageAnimator.StopAnimate(this._bitmap,
            new EventHandler(this.OnFrameChanged));
        }
        #endregion
        #region 刷新图片
        private void OnFrameChanged(object sender, EventArgs e)
        {
            // Source may only be set on the control's own thread, so the work is posted
            // asynchronously to its dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new FrameUpdatedEventHandler(this.FrameUpdatedCallback));
        }
        #endregion
        #region 返回新图片
        private BitmapSource GetBitmapSource()
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                // GetHbitmap creates a GDI bitmap of the current frame; the finally block frees
                // that handle with DeleteObject whether the conversion succeeds or throws.
                handle = this._bitmap.GetHbitmap();
                // Int32Rect.Empty converts the whole bitmap rather than a sub-rectangle.
                this._bitmapSource =
                Imaging.CreateBitmapSourceFromHBitmap(
                handle,
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    DeleteObject(handle);
                }
            }
            return this._bitmapSource;
        }
        #endregion
        #region 刷新图片

        private void FrameUpdatedCallback()
        {
            // UpdateFrames moves animated bitmaps to their due frame before the new snapshot is
            // taken.
            System.Drawing.ImageAnimator.UpdateFrames();
            if (this._bitmapSource != null)
            {
                // The outgoing snapshot is frozen before it is replaced.
                this._bitmapSource.Freeze();
            }

            this._bitmapSource = GetBitmapSource();
            this.Source = this._bitmapSource;
            // Requests a re-render with the new frame.
            this.InvalidateVisual();
        }
        #endregion
    }
}
