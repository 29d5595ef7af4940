namespace PelvaVia.Catering.UIs.WpfPos
{
    /// <summary>
    /// The prompt types ServiceWindow passes to PublicClass.SoundPlayer (018), named after what they announce:
    /// 0 the take-out new-order prompt, 4 the caller's own list of files (the WeChat self-checkout
    /// announcement), 6 the printer-error prompt.
    /// </summary>
    public static class AlertSound
    {
        public const int newEcoOrder = 0;
        public const int WxAutoCheckout = 4;
        public const int PrintError = 6;
    }
}
