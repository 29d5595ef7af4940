/*
 * Contract the shortcut screen uses to tell its shown panel to begin or cancel relieving a
 * shortcut.
 */
using System.Windows;
using System.Windows.Controls;
using PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls;

namespace PelvaVia.Catering.UIs.WpfPos.CustomizeKeys.CKUserControls
{
    interface ICKUserControl
    {
        void PreRelieveShortcuts(ShortcutsModel model);
        void CancelPreRelieveShortcuts(ShortcutsModel model);
    }
}
