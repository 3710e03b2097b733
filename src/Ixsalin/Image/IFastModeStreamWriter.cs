using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFastModeStreamWriter
    {
        ISmartHandler<FastModeTempFileWriterState> State { get; }
        ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; }
        ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; }
        ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; }
        ISmartRangeDouble SizeLimit { get; }
        ISmartRangeDouble DrawEvery { get; }
        ISmartAction CancelDecode { get; }
        IProgress StreamProgress { get; }
        IProgress DecodeProgress { get; }
        ISmartHandler<bool> IsAvailable { get; }

        void Start(ICamera2 camera, string filename, string filepath);
        void Stop();
        void AddImage(IntPtr pointer);
    }
}
