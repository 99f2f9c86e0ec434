// Stand-in for MahApps.Metro's MetroWindow: a plain Window with the members FendeDor sets. The
// glow brushes are kept but not drawn; the window commands are kept but not shown in a title bar.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroWindow()
        {
            // The base theme's brushes, so that a theme change shows.
            this.SetResourceReference(BackgroundProperty, "WhiteColorBrush");
            this.SetResourceReference(ForegroundProperty, "BlackColorBrush");
        }

        public Brush GlowBrush { get; set; }

        public Brush NonActiveGlowBrush { get; set; }

        public WindowCommands LeftWindowCommands { get; set; }

        public WindowCommands RightWindowCommands { get; set; }
    }
}
