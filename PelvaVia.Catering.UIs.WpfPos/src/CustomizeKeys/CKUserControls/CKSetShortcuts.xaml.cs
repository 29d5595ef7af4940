/*
 * Lets the user pick, change or clear the keyboard shortcut of one function by clicking key labels
 * laid out in grid1. Each label's foreground color is its state: grey for a key held elsewhere,
 * teal for the current pick, white for a free key. At construction bind colors the grid from the
 * other entries' shortcuts and the server's saved quick keys; key clicks move the teal selection,
 * Relieve marks a pending clear, and OK saves through the API before raising SetShortcuts and
 * Close for the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelvaVia.Catering.Models.Returns;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    using Api = PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Api;
    /// <summary>
    /// CKSetShortcuts.xaml 的交互逻辑
    /// </summary>
    public partial class CKSetShortcuts : UserControl
    {
        /// <summary>
        /// 退出设置
        /// </summary>
        public event EventHandler Close;
        /// <summary>
        /// 设置快捷键
        /// </summary>
        public event EventHandler<ShortcutsModel> SetShortcuts;
        /// <summary>
        /// 进行解绑
        /// </summary>
        public event EventHandler<ShortcutsModel> RelieveShortcuts;

        /// <summary>
        /// 已占用快捷键的颜色
        /// </summary>
        const string TACK_UP_COLOR = "#FF999999";
        /// <summary>
        /// 选中的快捷键颜色
        /// </summary>
        const string CURRENT_COLOR = "#FF23A58B";
        private string FuncNo;
        /// <summary>
        /// Chosen key in the name form returned by CKConverter.ToKeyName; it starts as the
        /// function's current key, so pressing OK without clicking a key saves that key again.
        /// </summary>
        private string KeyName;
        /// <summary>
        /// Set to SM.FuncNo by Relieve and emptied by any key click, so a clear only goes through
        /// when OK follows Relieve with no key clicked in between.
        /// </summary>
        private string RS_FuncNo = string.Empty;
        private ShortcutsModel SM;
        /// <summary>
        /// Label clicked last, turned white on the next click; null until the first click, when the
        /// function's original key label is used instead.
        /// </summary>
        private Label lbOld;
        public CKSetShortcuts(ShortcutsModel sm, List<ShortcutsModel> others)
        {
            InitializeComponent();
            SM = sm;
            FuncNo = sm.FuncNo;
            KeyName = sm.KeyName;
            // Runs after InitializeComponent because it reads grid1 and colors its labels.
            this.bind(sm, others);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
            btnRelieve.Click += new RoutedEventHandler(btnRelieve_Click);
            F2.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown); 
            F3.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F4.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown); 
            F6.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F7.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F8.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F9.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F10.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F11.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            F12.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            Division.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            Minus.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            Star.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            Add.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
            Dot.MouseLeftButtonUp += new MouseButtonEventHandler(Key_MouseLeftButtonDown);
        }

        void Key_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any key click cancels a pending Relieve.
            RS_FuncNo = string.Empty;
            Label key = sender as Label;
            // Brushes are compared by their #AARRGGBB text, so the color constants must stay in
            // that eight-digit form.
            if (key.Foreground.ToString().Equals(TACK_UP_COLOR))
            {
                Toast.makeText(this.dockPanel, Application.Current.TryFindResource("str_TheshortcutisalreadyoccupiedPleaseremovetheshortcutandtryagain").ToString()).show();          
                return;
            }
            if (key.Foreground.ToString().Equals(CURRENT_COLOR))
            {
                return;
            }
            KeyName = key.Content.ToString();
            // The label shows the symbol; ToKeyName turns it into the name that FindName uses
            // below to find the label again.
            KeyName = CKConverter.ToKeyName(KeyName);
            key.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(CURRENT_COLOR));
            if (lbOld!=null)
            {
                if (lbOld.Content == key.Content)
                {
                    return;
                }
                lbOld.Foreground = new SolidColorBrush(Colors.White);
            }
            else 
            {
                // Before any click the teal key is the function's original one, found by
                // converting SM.KeyName to its element name.
                Label label = this.FindName(CKConverter.ToKeyName(SM.KeyName)) as Label;
                if (label!=null)
                {
                    if (label.Content == key.Content)
                    {
                        return;
                    }
                    label.Foreground = new SolidColorBrush(Colors.White);
                }
            }
            lbOld = this.FindName(KeyName) as Label;
        }
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //清空快捷键
            if (RS_FuncNo == SM.FuncNo)
            {
                // After Relieve with no later key click, an empty key is saved, which clears the
                // binding.
                KeyName = string.Empty;
            }
            else if (KeyName.Length==0)
            {
                // An empty key without a pending Relieve means nothing was chosen, so nothing is
                // saved.
                Toast.makeText(this.dockPanel, Application.Current.TryFindResource("str_Pleaseselectashortcut").ToString()).show();      
                 return;
            }
            string result;
            // The API takes the symbol form; on failure its message is shown and the control stays
            // open for another try.
            if (!Api.SetUserQuickkeys(SM.FuncNo, CKConverter.ToSymbol(KeyName), out result))
            {
                Toast.makeText(this.dockPanel, result).show();          
                return;
            }
            if (SetShortcuts!=null)
            {
                // SM.KeyName is updated only when SetShortcuts has a handler.
                SM.KeyName = KeyName;
                SetShortcuts(null, SM);
            }
            if (Close != null)
            {
                Close(sender, e);
            }
            // Clears the shared cached quick-key list once the new key has been saved.
            getfromWindowFlagClass._UserQuickkeys = null;
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Close!=null)
            {
                Close(sender, e);
            }
        }
        void btnRelieve_Click(object sender, RoutedEventArgs e)
        {
            // Relieve only marks the clear and updates the display; nothing is saved until OK.
            RS_FuncNo = SM.FuncNo;
            Label label = this.FindName(CKConverter.ToKeyName(SM.KeyName)) as Label;
            if (label!=null)
            {
                label.Foreground = new SolidColorBrush(Colors.White);
            }
            if (RelieveShortcuts!=null)
            {
                RelieveShortcuts(null, SM);
            }
        }

        private void bind(ShortcutsModel sm, List<ShortcutsModel> sms)
        {
            // Saved quick keys are fetched from the API each time the control is constructed.
            List<GetUserQuickKeysReturn> getUserQuickKeysReturns = Api.GetUserQuickkeys();
            foreach (object o in this.grid1.Children)
            {
                if (o is Label)
                {
                    Label lb = o as Label;
                    // The function's own key is checked first, so it shows teal even if another
                    // entry also lists it.
                    if (lb.Content.ToString()==CKConverter.ToSymbol(sm.KeyName))
                    {
                        lb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(CURRENT_COLOR));
                    }
                    //特殊 Where
                    else if (sms.Where(o2 => CKConverter.ToSymbol(o2.KeyName) == lb.Content.ToString()).Count() > 0)
                    {
                        // Keys used by other entries, or found in the saved server list below,
                        // turn grey, and Key_MouseLeftButtonDown refuses them with a toast.
                        lb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(TACK_UP_COLOR));
                    }
                    else if (getUserQuickKeysReturns.Where(o3 => CKConverter.ToSymbol(o3.quickkeys) == lb.Content.ToString()).Count() > 0)
                    {
                        lb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(TACK_UP_COLOR));
                    }
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }

}
