using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Saturation and brightness applied to colour images.
    /// </summary>
    public interface ISaturationFilter : ISimpleUpdatable
    {
        ISmartRangeInt Saturation { get; }

        ISmartRangeInt Brightness { get; }
    }
}
