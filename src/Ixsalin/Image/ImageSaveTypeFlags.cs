using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Set of file formats, one bit per <see cref="ImageSaveType"/>.
    /// </summary>
    [Flags]
    public enum ImageSaveTypeFlags
    {
        FIT = 1,
        JPEG = 2,
        PNG = 4,
        TIFF = 8
    }
}
