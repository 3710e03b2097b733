using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Geometry and capture settings of a frame.
    /// </summary>
    public interface IImageDetails
    {
        int X { get; }

        int Y { get; }

        int Width { get; }

        int Height { get; }

        int XBin { get; }

        int YBin { get; }

        double XPixelMicrons { get; }

        double YPixelMicrons { get; }

        TimeSpan ExposureTime { get; }

        DateTime DateObs { get; }

        int XBayerOffset { get; }

        int YBayerOffset { get; }

        ushort? Gain { get; }

        ushort? Offset { get; }

        ushort? Filter { get; }

        double? SetTemp { get; }

        double? CCDTemp { get; }
    }
}
