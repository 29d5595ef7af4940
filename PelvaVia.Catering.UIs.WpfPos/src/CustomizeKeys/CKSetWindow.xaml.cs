/*
 * Hosts the shortcut-key customization screen as a borderless, maximized window. A navigation bar
 * picks one of four panels, and a shared static delegate lets code elsewhere ask the open window
 * to show a key-setting popup. Choosing a navigation item builds a fresh panel that implements
 * ICKUserControl and puts it in setWrap in place of the previous one. When showKeyboard is
 * invoked, a single CKSetShortcuts popup is created or shown again. The popup's relieve and close
 * events go to the current panel as PreRelieveShortcuts and CancelPreRelieveShortcuts, so a panel
 * must have been chosen before the popup raises them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys
{
    /// <summary>
    /// CKSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CKSetWindow : Window
    {
        /// <summary>
        /// Static, so one invocation reaches every open instance; each window adds its showKeyboard
        /// here in the constructor and removes it on Closed.
        /// </summary>
        public static SetShortcutsKeyboardHandler SetShortcutsKeyboard;
        /// <summary>
        /// Panel now shown in setWrap; it is replaced on each navigation change and receives the
        /// popup's relieve and close events.
        /// </summary>
        ICKUserControl ick;
        /// <summary>
        /// Model from the latest showKeyboard call, handed back to the panel when the popup closes.
        /// </summary>
        ShortcutsModel SM;
        /// <summary>
        /// The single key-setting popup; null until the first showKeyboard call and again after it
        /// closes.
        /// </summary>
        CKSetShortcuts ss;
        public CKSetWindow()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            this.Width = SystemParameters.PrimaryScreenWidth;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            WindowStyle = System.Windows.WindowStyle.None;
            AllowsTransparency = true;
            WindowState = System.Windows.WindowState.Maximized;


            cknavigation1.DefaultCheckedIndex = 1;
            cknavigation1.NavChecked += new RoutedEventHandler(cknavigation1_NavChecked);
            SetShortcutsKeyboard += new SetShortcutsKeyboardHandler(showKeyboard);
            // The removal matches the earlier addition because delegates compare by target and
            // method; without it the static delegate would keep this closed window reachable and
            // keep calling it.
            Closed += (s, e) => SetShortcutsKeyboard -= new SetShortcutsKeyboardHandler(showKeyboard);

            // Releasing the button on the back image runs the handler named for button-down, which
            // closes the window.
            imgBack.MouseLeftButtonUp += new MouseButtonEventHandler(imgBack_MouseLeftButtonDown);
            imgBack.MouseEnter += new MouseEventHandler(imgBack_MouseEnter);
            imgBack.MouseLeave += new MouseEventHandler(imgBack_MouseLeave);
        }

        private void imgBack_MouseLeave(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back.png", UriKind.Relative));
        }

        private void imgBack_MouseEnter(object sender, MouseEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back-on.png", UriKind.Relative));

        }

        private void imgBack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgBack.Source = new BitmapImage(new Uri("/PelvaVia.Catering.Images;component/CKUserControls/back.png", UriKind.Relative));

        }
        void imgBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Only one popup exists at a time. The first call builds it in row 2 of rootGrid, and a
        /// later call shows a hidden one again. If the popup is still visible, the call shows a
        /// toast and returns. A popup shown again keeps the model and list it was built with.
        /// </summary>
        void showKeyboard(ShortcutsModel sm, List<ShortcutsModel> others)
        {
            // Stored before the checks below, so SM always holds the latest requested model,
            // including one turned away by the toast.
            SM = sm;
            if (ss == null)
            {
                ss = new CKSetShortcuts(sm, others);
                ss.Close += new EventHandler(ss_Close);
                ss.SetShortcuts += new EventHandler<ShortcutsModel>(ss_SetShortcuts);
                ss.RelieveShortcuts += new EventHandler<ShortcutsModel>(ss_RelieveShortcuts);
                ss.Width = 865;
                ss.Height = 335;
                rootGrid.Children.Add(ss);
                Grid.SetRow(ss, 2);
            }
            else
            {
                if (ss.Visibility != System.Windows.Visibility.Visible)
                {
                    ss.Visibility = Visibility.Visible;
                }
                else
                {
                    Toast.makeText(setWrap, System.Windows.Application.Current.TryFindResource("str_Theshortcutkeyisbeingsetpleasesettheotherafterward").ToString()).show(); return;
                }
            }
            // The negative top margin lifts the 335-high popup 330 units above the top of row 2.
            ss.Margin = new Thickness(0, -330, 0, 0);
        }

        /// <summary>
        /// Forwards the relieve request to the current panel; ick must already have been set by
        /// navigation.
        /// </summary>
        void ss_RelieveShortcuts(object sender, ShortcutsModel e)
        {
            ick.PreRelieveShortcuts(e);
        }

        void ss_SetShortcuts(object sender, ShortcutsModel e)
        {

        }

        /// <summary>
        /// Collapsing and removing the popup and setting ss to null makes the next showKeyboard
        /// call build a new popup from its own model and list.
        /// </summary>
        void ss_Close(object sender, EventArgs e)
        {
            ss.Visibility = System.Windows.Visibility.Collapsed;
            rootGrid.Children.Remove(ss);
            ss = null;
            ick.CancelPreRelieveShortcuts(SM);
        }

        /// <summary>
        /// Tag "0" closes the window, and tags "1" to "4" each build a new panel and drop the old
        /// one. Any other tag leaves ick unchanged, so the previous panel is added back after the
        /// clear.
        /// </summary>
        void cknavigation1_NavChecked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            if (rad != null)
            {
                if (rad.Tag.ToString() == "0")
                {
                    Close();
                    return;
                }
                setWrap.Children.Clear();
                switch (rad.Tag.ToString())
                {
                    case "1":
                        ick = new CKTableStatus();
                        break;
                    case "2":
                        ick = new CKUnOrder();
                        break;
                    case "3":
                        ick = new CKOrder();
                        break;
                    case "4":
                        ick = new CKPreBill();
                        break;
                }
                if (ick != null)
                {
                    setWrap.Children.Add(ick as UserControl);
                }
            }
        }

        /// <summary>
        /// Drops the references to the panel, model and popup once the window unloads.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ick = null; SM = null; 
                ss = null;

                
            }
            catch(Exception er)
            {
            }
        }

        public delegate void SetShortcutsKeyboardHandler(ShortcutsModel sm, List<ShortcutsModel> others);

    }
}
