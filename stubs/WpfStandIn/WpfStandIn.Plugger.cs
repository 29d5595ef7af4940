// Stand-in (see WpfStandIn.cs) for the WPF type that the plug-in contract IPlugger (041) names in
// GetContentControl. A plug-in class that is no WPF control itself (011 CheckTheAmountOfGiveMain)
// loads under Mono only when this type resolves.
namespace System.Windows.Controls
{
    public class ContentControl
    {
    }
}
