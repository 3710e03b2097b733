using Ixsalin.Core;

namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// The pixel mask regions of a camera.
    /// </summary>
    public class DORVILIAPixelMasks : SimpleArray<IQSIPixelMask>
    {
    }
}
