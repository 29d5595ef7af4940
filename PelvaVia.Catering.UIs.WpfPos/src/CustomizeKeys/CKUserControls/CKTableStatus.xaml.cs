/*
 * Code-behind for the shortcut setup panel that covers two functions: 1001 on touchTop1 and 1009
 * on touchTopKuaiYin. The constructor runs bind once. For each function, bind looks up the user's
 * saved key by pvno, writes either the prompt or the key into the matching label, and stores a
 * ShortcutsModel in the touch label's Tag. Both models go into others. A click on either touch
 * label passes its own model plus that shared list to CKSetWindow.SetShortcutsKeyboard. The
 * ICKUserControl methods switch a model's label between the prompt and its assigned key.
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
    /// CKTableStatus.xaml 的交互逻辑
    /// </summary>
    public partial class CKTableStatus : UserControl,ICKUserControl
    {
        List<ShortcutsModel> others;
        List<GetUserQuickKeysReturn> userkeys;
        public CKTableStatus()
        {
            InitializeComponent();
            bind();
            this.Loaded += new RoutedEventHandler(CKTableStatus_Loaded);

            // Both touch labels react to the left button's release, and each handler reads its
            // model from the sender's Tag.
            touchTop1.MouseLeftButtonUp += new MouseButtonEventHandler(touchTop1_MouseLeftButtonDown);
            touchTopKuaiYin.MouseLeftButtonUp += new MouseButtonEventHandler(touchTopKuaiYin_MouseLeftButtonDown);
        }
        /// <summary>
        /// 打开自定义快捷键窗口
        /// </summary>
        void touchTopKuaiYin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CKSetWindow.SetShortcutsKeyboard != null)
            {
                ShortcutsModel model = (sender as Label).Tag as ShortcutsModel;
                CKSetWindow.SetShortcutsKeyboard(model, others);
            }
        }
        

        void bind()
        {
            userkeys = APICommons.UserQuickkeys;
            // Without saved shortcuts the method returns before any label text, Tag or others is
            // set.
            if (userkeys == null)
            {
                return;
            }
            // k1009 receives the key saved under pvno 1001, which is shown on lbtouchTop1; an
            // empty string means no key is assigned.
            string k1009 = "";
            var a1 = userkeys.Where(o => o.pvno == "1001").FirstOrDefault();
            if (a1 != null)
            {
                k1009 = a1.quickkeys;
            }
            // Example: a saved key of F5 shows as the str_Shortcutkey0 text with F5 filled in,
            // while no key shows the customize prompt.
            if (string.IsNullOrEmpty(k1009))
            {
                lbtouchTop1.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
            else
            {
                lbtouchTop1.Content = string.Format(Application.Current.TryFindResource("str_Shortcutkey0").ToString(), k1009);
            }

            others = new List<ShortcutsModel>();
            var a = new ShortcutsModel { FuncNo = "1001", KeyName = k1009, lbRemarkName = lbtouchTop1 };
            touchTop1.Tag = a;

            string kkqsyd = "";
            var ar = userkeys.Where(o => o.pvno == "1009").FirstOrDefault();
            if (ar != null)
            {
                kkqsyd = ar.quickkeys;
            }
            if (string.IsNullOrEmpty(kkqsyd))
            {
                lbtouchTopKuaiYin.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
            else
            {
                lbtouchTopKuaiYin.Content = string.Format(Application.Current.TryFindResource("str_Shortcutkey0").ToString(), kkqsyd);
            }
            // others is built here, after both models exist, so it ends up holding the 1001 and
            // 1009 models, in that order.
            others = new List<ShortcutsModel>();
            var ab = new ShortcutsModel { FuncNo = "1009", KeyName = kkqsyd, lbRemarkName = lbtouchTopKuaiYin };
            touchTopKuaiYin.Tag = ab;
            others.Add(a);
            others.Add(ab);
        }
        /// <summary>
        /// 打开自定义快捷键窗口
        /// </summary>
        void touchTop1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CKSetWindow.SetShortcutsKeyboard != null)
            {
                ShortcutsModel model = (sender as Label).Tag as ShortcutsModel;
                CKSetWindow.SetShortcutsKeyboard(model, others);
            }
        }
        #region ICKUserControl 成员

        /// <summary>
        /// Puts the customize prompt on the model's label but leaves KeyName untouched, so
        /// CancelPreRelieveShortcuts can bring the key back.
        /// </summary>
        public void PreRelieveShortcuts(ShortcutsModel model) {
            model.lbRemarkName.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
        }

        public void CancelPreRelieveShortcuts(ShortcutsModel model)
        {
            if (!string.IsNullOrEmpty(model.KeyName))
            {
                // ToSymbol turns stored names such as Star into * before the key is shown.
                model.lbRemarkName.Content = string.Format(Application.Current.TryFindResource("str_Shortcutkey0").ToString(), CKConverter.ToSymbol(model.KeyName));
            }
            else
            {
                model.lbRemarkName.Content = Application.Current.TryFindResource("str_Clickheretocustomizeshortcuts").ToString();
            }
        }

        #endregion

        private void CKTableStatus_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Releases both lists when the control is unloaded.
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
