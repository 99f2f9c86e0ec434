using System.Windows;

namespace FendeDor
{
    /// <summary>
    /// The start: StartupUri opens MainWindow; the resources begin with the Blue accent and the
    /// Light theme.
    /// </summary>
    public partial class App : Application
    {
    }
}
