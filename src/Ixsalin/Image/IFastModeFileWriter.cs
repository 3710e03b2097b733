using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFastModeFileWriter
    {
        IProgress Progress { get; }
        ISmartHandler<FastModeTempFileWriterState> State { get; }

        void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename);
        void StopStreaming();
        void AddImage(IntPtr pointer);
    }
}
