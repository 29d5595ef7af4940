using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Pelvavia.Catering.Infrastructure.PromptForms.PageWait
{
    /// <summary>
    /// Look of the wait overlay. LoadingFiveSeconds gives up after five seconds.
    /// </summary>
    public enum PageWaitingType
    {
        Normal,
        PolygonWaiting,
        LoadingFiveSeconds,
        ManagementPage,
        Report,
        Type_Report,
        WAIT,
        Blue
    }

    /// <summary>
    /// Modal wait overlay: _Show blocks the caller until a worker calls _Close (through the
    /// dispatcher). A report overlay closes itself on timeout and then raises CloseEvent.
    /// </summary>
    public interface IPageWaiting
    {
        event EventHandler CloseEvent;

        IPageWaiting CreatePageWaiting();

        IPageWaiting CreateReportPageWaiting();

        void _Show();

        void _Close();
    }

    public class PageWaitingService : IPageWaiting
    {
        private readonly PageWaitingType type;
        private readonly TimeSpan timeout;
        private Window window;
        private bool closed;

        /// <summary>Raised only when the overlay closes itself because the wait timed out.</summary>
        public event EventHandler CloseEvent;

        public PageWaitingService(PageWaitingType type = PageWaitingType.Normal)
        {
            this.type = type;
        }

        private PageWaitingService(PageWaitingType type, TimeSpan timeout) : this(type)
        {
            this.timeout = timeout;
        }

        /// <summary>Overlay that stays until _Close is called.</summary>
        public IPageWaiting CreatePageWaiting()
        {
            return new PageWaitingService(type, TimeSpan.Zero);
        }

        /// <summary>Overlay for report queries: it closes itself after a timeout.</summary>
        public IPageWaiting CreateReportPageWaiting()
        {
            return new PageWaitingService(type, TimeSpan.FromSeconds(type == PageWaitingType.LoadingFiveSeconds ? 5 : 60));
        }

        public void _Show()
        {
            if (closed)
                return;
            window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Width = 200,
                Height = 60,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new ProgressBar { IsIndeterminate = true, Margin = new Thickness(20) }
            };
            if (timeout > TimeSpan.Zero)
            {
                DispatcherTimer timer = new DispatcherTimer { Interval = timeout };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    if (!closed)
                    {
                        _Close();
                        CloseEvent?.Invoke(this, EventArgs.Empty);
                    }
                };
                window.Closed += (s, e) => timer.Stop();
                timer.Start();
            }
            window.ShowDialog();
        }

        public void _Close()
        {
            closed = true;
            if (window != null && window.IsVisible)
                window.Close();
        }
    }
}
