namespace Norrano.SkinColor
{
    /// <summary>
    /// Board product line, which chooses the window's brushes and logos.
    /// </summary>
    public enum MotherboardProductTypes
    {
        NorranoMotherboard,
        Standard,
        SELTEVIA,
        GAMING,
        MINING
    }
}
