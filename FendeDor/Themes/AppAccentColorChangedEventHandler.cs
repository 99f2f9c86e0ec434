using Norrano.SkinColor;

namespace FendeDor.Themes
{
    /// <summary>
    /// A window method that applies an accent colour, invoked on the window's dispatcher.
    /// </summary>
    public delegate void AppAccentColorChangedEventHandler(GuiAccentColors newAccentColor);
}
