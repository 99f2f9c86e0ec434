using System;

namespace Norrano.SkinColor
{
    public delegate void GuiAppThemeChangedEventHandler(object sender, GuiAppThemeChangedEventArgs e);

    /// <summary>
    /// The base theme now in the skin settings file.
    /// </summary>
    public class GuiAppThemeChangedEventArgs : EventArgs
    {
        public GuiAppThemeChangedEventArgs(AppThemeTypes appTheme)
        {
            this.AppTheme = appTheme;
        }

        public AppThemeTypes AppTheme { get; private set; }
    }
}
