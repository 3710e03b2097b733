using System;

namespace Ixsalin.Image
{
    public interface IExposureParams
    {
        TimeSpan ExposureTime { get; }
        int XBin { get; }
        int YBin { get; }
    }
}
