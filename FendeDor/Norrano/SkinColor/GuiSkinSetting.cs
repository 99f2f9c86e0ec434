namespace Norrano.SkinColor
{
    /// <summary>
    /// Content of the skin settings file SkinColor.xml.
    /// </summary>
    public class GuiSkinSetting
    {
        public GuiAccentColors AccentColor { get; set; }
        public AppThemeTypes AppTheme { get; set; }
        public MotherboardProductTypes MotherboardProductType { get; set; }
    }
}
