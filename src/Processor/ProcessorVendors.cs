namespace Gigabyte.Processor
{
    /// <summary>
    /// Processor makers the program tells apart.
    /// </summary>
    public enum ProcessorVendors
    {
        Unknow,
        AMD
    }
}
