using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFastModeTempFileWriter
    {
        ISmartHandler<FastModeTempFileWriterState> State { get; }
        ISmartAction CancelDecode { get; }
        IProgress StreamProgress { get; }
        IProgress DecodeProgress { get; }

        void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename);
        void StopStreaming(bool decode);
        void AddImage(IntPtr imagePointer);
    }
}
