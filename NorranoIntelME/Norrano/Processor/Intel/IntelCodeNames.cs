namespace Norrano.Processor.Intel
{
    /// <summary>
    /// Processor code names as AppInfo.xml and MeHotFix.xml spell them.
    /// </summary>
    public enum IntelCodeNames
    {
        Unknown = 0,
        KabyLm,
        KabyLakeX,
        SkyLakeX,
        CoffeeLake,
        CofffeeLakeU,
        CofffeeLakeH
    }
}
