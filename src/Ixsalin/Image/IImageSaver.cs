using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Saves the displayed image in the chosen format.
    /// </summary>
    public interface IImageSaver
    {
        ISmartAction Save { get; }

        ISetableSmartHandler<ImageSaveType> FileType { get; }

        ISetableSmartHandler<ImageSaveTypeFlags> FileTypeFilter { get; }

        ISetableSmartHandler<ImageSaverMode> Mode { get; }

        ISmartHandler<bool> ModeIsAllowed { get; }

        ISetableSmartHandler<bool> Is8Bit { get; }

        ISmartHandler<bool> Is8BitAllowed { get; }

        ISetableSmartHandler<string> FileName { get; }
    }
}
