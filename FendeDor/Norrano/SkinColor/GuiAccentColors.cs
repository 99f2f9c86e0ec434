namespace Norrano.SkinColor
{
    /// <summary>
    /// Accent colours of the window; each has its own image folder under Images.
    /// </summary>
    public enum GuiAccentColors
    {
        Blue,
        Green,
        Orange,
        Red
    }
}
