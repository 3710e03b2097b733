using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// One filter pass: the image before and after, or the display bytes with their details.
    /// </summary>
    public interface IImageFilterResult
    {
        IImage PreFilter { get; }

        IImage PostFilter { get; }

        IIxsalinMemoryMappedFile MMF { get; }

        IImageDetails MMFDetails { get; }

        bool IsNewPreImage { get; }
    }
}
