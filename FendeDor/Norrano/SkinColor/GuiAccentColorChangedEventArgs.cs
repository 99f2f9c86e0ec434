using System;

namespace Norrano.SkinColor
{
    public delegate void GuiAccentColorChangedEventHandler(object sender, GuiAccentColorChangedEventArgs e);

    /// <summary>
    /// The accent colour now in the skin settings file.
    /// </summary>
    public class GuiAccentColorChangedEventArgs : EventArgs
    {
        public GuiAccentColorChangedEventArgs(GuiAccentColors accentColor)
        {
            this.AccentColor = accentColor;
        }

        public GuiAccentColors AccentColor { get; private set; }
    }
}
