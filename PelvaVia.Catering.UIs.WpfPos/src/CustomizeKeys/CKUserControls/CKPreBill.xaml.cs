/*
 * Code-behind for the shortcut setup panel that covers function 4001. On construction, bind reads
 * the user's saved shortcuts, shows the current key on the ck4001DYKHD label, and stores a
 * ShortcutsModel both in the Tag of touch4001DYKHD and in the others list. Clicking that label
 * hands the model and the list to CKSetWindow.SetShortcutsKeyboard. The ICKUserControl methods let
 * the caller switch the label text between the customize prompt and the assigned key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PelvaVia.Catering.Models.Returns;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    /// <summary>
    /// CKPreBill.xaml 的交互逻辑
    /// </summary>
    public partial class CKPreBill : UserControl,ICKUserControl
    {
        List<ShortcutsModel> others;
        List<GetUserQuickKeysReturn> userkeys;
        public CKPreBill()
        {
            InitializeComponent();
            bind();
            // Wired to the release of the left button; the handler gets its model from the Tag
            // that bind set.
            touch4001DYKHD.MouseLeftButtonUp += new MouseButtonEventHandler(touchFuncButton_MouseLeftButtonDown);
        }

        /// <summary>
        /// 打开自定义快捷键窗口
        /// </summary>
        void touchFuncButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens when no SetShortcutsKeyboard delegate has been assigned.
            if (CKSetWindow.SetShortcutsKeyboard != null)
            {
                ShortcutsModel model = (sender as Label).Tag as ShortcutsModel;
                CKSetWindow.SetShortcutsKeyboard(model, others);
            }
        }
        #region ICKUserControl 成员

        public void PreRelieveShortcuts(ShortcutsModel model)
        {
            model.lbRemarkName.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
        }

        public void CancelPreRelieveShortcuts(ShortcutsModel model)
        {
            if (!string.IsNullOrEmpty(model.KeyName))
            {
                // The stored key name is turned into its display symbol first, so Add shows as +.
                model.lbRemarkName.Content = string.Format(Application.Current.TryFindResource("str_Shortcutkey0").ToString(), CKConverter.ToSymbol(model.KeyName));
            }
            else
            {
                model.lbRemarkName.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
        }

        #endregion
        void bind()
        {
            userkeys = APICommons.UserQuickkeys;
            // Without saved shortcuts the method returns before the label text, the Tag and others
            // are set.
            if (userkeys == null)
            {
                return;
            }
            //打印预结单
            string k4001 = string.Empty;
            var a1 = userkeys.Where(o => o.pvno == "4001").FirstOrDefault();
            if (a1 != null)
            {
                k4001 = a1.quickkeys;
            }
            ck4001DYKHD.Content = cks(k4001);
            others = new List<ShortcutsModel>();
            var a = new ShortcutsModel { FuncNo = "4001", KeyName = k4001, lbRemarkName = ck4001DYKHD };
            touch4001DYKHD.Tag = a;
            others.Add(a);
        }
        #region 快捷键

        /// <summary>
        /// Returns the prompt text for an empty or null key; otherwise it returns the key placed
        /// into the str_Shortcutkey0 format.
        /// </summary>
        string cks(string k)
        {
            if (string.IsNullOrEmpty(k))
            {
                return Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
            return string.Format(Application.Current.TryFindResource("str_Shortcutkey0").ToString(), k);
        }
        #endregion

        /// <summary>
        /// Drops both lists so this control no longer holds them after it is unloaded.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                others = null;
                userkeys = null;
            }
            catch (Exception)
            {
            }
        }
    }
}
