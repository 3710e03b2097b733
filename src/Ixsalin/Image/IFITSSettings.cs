using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Settings for saved FITS files.
    /// </summary>
    public interface IFITSSettings
    {
        ISetableSmartHandler<bool> UseFilePrefix { get; }

        ISetableSmartHandler<string> FilePrefix { get; }
    }
}
