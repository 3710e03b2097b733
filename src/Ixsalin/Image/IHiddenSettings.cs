using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Settings kept out of the normal windows; several are views onto other objects' handlers.
    /// </summary>
    public interface IHiddenSettings
    {
        void ResetToFactorySettings();

        ISetableSmartHandler<bool> ShowHiddenSettings { get; }

        ISetableSmartHandler<bool> ShowStats { get; }

        IIxsalinDirectory DemoCamDir { get; }

        ISetableSmartHandler<bool> DemoSaveRaw { get; }

        ISetableSmartHandler<bool> DemoUseExpSets { get; }

        ISetableSmartHandler<bool> DemoUseStackSets { get; }

        ISetableSmartHandler<bool> DemoIgnoreExpTime { get; }

        ISetableSmartHandler<bool> ShowGoodBadStarInfo { get; }

        ISetableSmartHandler<bool> ShowPixelValue { get; }

        ISetableSmartHandler<CameraColourMode> CameraColourMode { get; }

        ISetableSmartHandler<bool> AutoSaveRawData { get; }

        IIxsalinDirectory RawDataDir { get; }
    }
}
