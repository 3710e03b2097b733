using System.Reflection;

namespace Ixsalin.Image
{
    /// <summary>
    /// Display settings that act directly on an image filter's stretcher, colour balance and
    /// saturation.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IImageSettings : IImageSettingsDetails
    {
        void SetFrom(IImageSettingsDetails details);
    }
}
