// Stand-in for MahApps.Metro's WindowCommands: the items of a window's title bar.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class WindowCommands : ItemsControl
    {
    }
}
