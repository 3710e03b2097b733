using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Stacking settings as the settings panel edits them, with stepping controls for the ranges.
    /// </summary>
    public interface IImageStackingSettings : IImageStackingSettingsDetails, ISimpleUpdatable
    {
        new IRangeValueControl StackLimit { get; }

        new IRangeValueControl FWHMRejectLevel { get; }
    }
}
