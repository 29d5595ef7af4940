namespace AnimatedGIF
{
    /// <summary>
    /// 004's XAML names the control as clr-namespace:AnimatedGIF;assembly=PelvaVia.Catering.WpfControls;
    /// it is the CSWPFAnimatedGIF control under that name.
    /// </summary>
    public class AnimatedGIFControl : CSWPFAnimatedGIF.AnimatedGIFControl
    {
    }
}
