/*
 * Lists the message box button choices: OK and Cancel, OK alone, or Cancel alone.
 */
namespace PelvaVia.Catering.WpfControls
{
    public enum MsgBoxButton
    {
        OkAndCancel = 0,
        OK = 1,
        Cancel = 2
    }
}
