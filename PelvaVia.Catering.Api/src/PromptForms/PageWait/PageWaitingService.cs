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
    /// dispatcher). Closed by the user (its close button) or, for a report overlay, by its timeout,
    /// it raises CloseEvent.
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

        /// <summary>Raised when the overlay closes other than by _Close: by the user or on timeout.</summary>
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
            Button close = new Button { Content = "×", Width = 30, Margin = new Thickness(0, 15, 10, 15) };
            DockPanel.SetDock(close, Dock.Right);
            window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Width = 240,
                Height = 60,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new DockPanel { Children = { close, new ProgressBar { IsIndeterminate = true, Margin = new Thickness(20) } } }
            };
            close.Click += (s, e) => window.Close();
            window.Closed += (s, e) =>
            {
                if (!closed)
                {
                    closed = true;
                    CloseEvent?.Invoke(this, EventArgs.Empty);
                }
            };
            if (timeout > TimeSpan.Zero)
            {
                DispatcherTimer timer = new DispatcherTimer { Interval = timeout };
                timer.Tick += (s, e) => window.Close();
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
