using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionGainOffsetPreset
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<bool> HasPreset { get; }
        ISetableSmartHandler<ushort> Gain { get; }
        ISetableSmartHandler<ushort> Offset { get; }
    }
}
