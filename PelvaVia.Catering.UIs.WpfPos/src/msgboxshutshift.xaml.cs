/*
 * Full-screen-width message box whose OK button drops references to its named elements, closes the
 * window and then calls WindowCommon.FlushMemory. Exceptions from either of those two steps are
 * ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.Commons;

namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// MsgBoxShutShift.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxShutShift : Window
    {
        public MsgBoxShutShift()
        {
            InitializeComponent();
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (e != null) e.Handled = true;
            try
            {
                // References are cleared while the window is still open; the flush runs only after
                // Close.
                WindowCloseFlushMemory();
            }
            catch (Exception)
            {}
            Close();
            try
            {
                WindowCommon.FlushMemory();
            }
            catch (Exception)
            {}
        }

        private void WindowCloseFlushMemory()
        {
            // Drops the references to the title, text blocks and image before the window closes.
            messageTitle = null;
            txtb1 = null;
            txtb2 = null;
            txtb3 = null;
            imgTishi = null;
        }
    }
}
