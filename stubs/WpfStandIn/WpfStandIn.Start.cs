// Stand-in (see WpfStandIn.cs) for the WPF types that the built plug-ins' exported classes derive
// from or implement beyond the other stand-ins: the animated GIF controls of 007, 019 and 037
// derive from Image, 002's generated views implement IStyleConnector. 026 Global.GetPlugins lists
// each plug-in's exported types, which Mono can do only when these resolve; Popup types a static
// list of 026 BasicsStaticInformationClass (its type initializer runs before CheckLicense).
namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>026 BasicsStaticInformationClass keeps a static list of popups (popupWindowList).</summary>
    public class Popup : FrameworkElement
    {
    }
}
