namespace Ixsalin.Image
{
    /// <summary>
    /// Attached hardware known by serial and name.
    /// </summary>
    public interface IDevice
    {
        string Name { get; }

        string Serial { get; }

        bool IsPresent { get; }
    }
}
