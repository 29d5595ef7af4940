/*
 * Payment method handling kinds: appended inline or opened in a window.
 */
namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.UserControls
{
    public enum PayMethodTyppe
    {
        Append,
        OpenWindow
    }
}
