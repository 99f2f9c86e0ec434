namespace Norrano.Processor
{
    /// <summary>
    /// Maker of the processor; Unknown when it cannot be told.
    /// </summary>
    public enum ProcessorVendors
    {
        Unknown = 0,
        Intel
    }
}
