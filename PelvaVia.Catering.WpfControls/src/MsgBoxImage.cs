namespace PelvaVia.Catering.WpfControls
{
    /// <summary>
    /// The image a message box shows beside its text; passed to MsgBox with the MsgBoxButton.
    /// None (0) is the default for an unset value (callers pass default(MsgBoxImage)).
    /// </summary>
    public enum MsgBoxImage
    {
        None = 0,
        Info,
        Information,
        Question,
        Success,
        Warning,
        Exclamation,
        Error
    }
}
