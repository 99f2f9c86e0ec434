using Norrano.SkinColor;

namespace FendeDor.Themes
{
    /// <summary>
    /// A window method that applies a base theme, invoked on the window's dispatcher.
    /// </summary>
    public delegate void AppThemeChangedEventHandler(AppThemeTypes newAppTheme);
}
