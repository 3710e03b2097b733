using System;
using System.Runtime.InteropServices;

namespace ArtemisDLL.NET {
    /// <summary>
    /// Prototype of callback method to handle images arriving when using asynchronous mode
    /// </summary>
    /// <param name="handle">The camera this image is associated with</param>
    /// <param name="imageBuffer">Pointer to the raw image buffer, RAW16 format. Length is (xsize * ysize * 2) bytes.</param>
    /// <param name="x">The origin x;that is the left pixel value of the subframe.</param>
    /// <param name="y">The origin y; that is the bottow pixel value of the subframe</param>
    /// <param name="w">The x size of the subframe</param>
    /// <param name="h">The y size of the subframe</param>
    /// <param name="binx">The x  binning amount</param>
    /// <param name="biny">The y binning amount</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ArtemisSetFastCallback(IntPtr handle, int x, int y, int w, int h, int binx, int biny,
        IntPtr imageBuffer);
}
