using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Saves the camera's frames to numbered files, or streams them in fast mode.
    /// </summary>
    public interface IImageAutoSaver
    {
        ISmartToggle AutoSave { get; }

        IIxsalinDirectory Folder { get; }

        ISetableSmartHandler<string> FileName { get; }

        ISmartRangeInt FileNumber { get; }

        ISetableSmartHandler<FileNumberAppendType> AppendType { get; }

        ISmartHandler<bool> FileNameIsValid { get; }

        ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; }

        ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; }

        ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; }

        ISmartRangeDouble RefreshScreenRate { get; }

        ISmartRangeDouble SizeLimitGB { get; }

        ISmartHandler<string> MemoryUsage { get; }

        ISmartHandler<double> FPS { get; }

        ISmartHandler<string> State { get; }

        ISmartHandler<string> TimeRemaining { get; }

        ISmartHandler<bool> ShowFastMode { get; }

        ISmartHandler<bool> ShowMode { get; }

        ISmartHandler<bool> ShowRefreshScreenRate { get; }

        ISmartHandler<bool> ShowAutoSaveOptions { get; }

        ISmartHandler<bool> ShowStreamProgress { get; }

        ISmartHandler<bool> ShowDecodeProgress { get; }

        IProgress StreamProgress { get; }

        IProgress DecodeProgress { get; }

        ISmartAction CancelDecode { get; }

        ISmartHandler<bool> FastModeIsAvailable { get; }
    }
}
