namespace Norrano.SkinColor
{
    /// <summary>
    /// Base theme of the window.
    /// </summary>
    public enum AppThemeTypes
    {
        Light,
        Dark
    }
}
