using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The display size, used when set to filter only as many pixels as are shown.
    /// </summary>
    public interface IImageFilterDisplayInfo
    {
        ISetableSmartHandler<bool> UseDisplayInfo { get; }

        ISetableSmartHandler<IxsalinSize> DisplaySize { get; }
    }
}
