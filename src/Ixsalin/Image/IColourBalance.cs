using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Offset and stretch of each colour channel.
    /// </summary>
    public interface IColourBalance : ISimpleUpdatable
    {
        ISmartRangeDouble RedOffset { get; }

        ISmartRangeDouble RedStretch { get; }

        ISmartRangeDouble GreenOffset { get; }

        ISmartRangeDouble GreenStretch { get; }

        ISmartRangeDouble BlueOffset { get; }

        ISmartRangeDouble BlueStretch { get; }

        void SetImage(IImage image);
    }
}
