/*
 * Actions a terminal icon click can request, plus the handler type receiving them.
 */
namespace PelvaVia.Catering.UIs.WpfPos
{
    public delegate void TerminalIcoClickHanlder(TerminalIcoClickType t);

    public enum TerminalIcoClickType
    {
        Open,
        Close,
        Exit,
        ShowMainWindow,
        LoginStart
    }
}
