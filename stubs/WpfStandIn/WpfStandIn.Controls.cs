// Stand-in (see stubs/WpfStandIn/WpfStandIn.cs) for the WPF controls that 015's rule check names
// in its toast branch (the host's "grdMember" grid): Mono compiles the whole method, so these must
// resolve even though the tests give the plug-in no host and the branch never runs.
namespace System.Windows
{
    public class FrameworkElement
    {
        public object FindName(string name)
        {
            return null;
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
    }

    public class Grid : FrameworkElement
    {
    }
}
