using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Geometry and capture settings of a frame; a copy can be edited, as when a frame is trimmed.
    /// </summary>
    public class ImageDetails : IImageDetails
    {
        public ImageDetails(int x, int y, int width, int height, int xBin, int yBin, double xPixelMicrons, double yPixelMicrons,
            TimeSpan exposureTime, DateTime dateObs, int xBayerOffset, int yBayerOffset,
            ushort? gain = null, ushort? offset = null, ushort? filter = null, double? setTemp = null, double? ccdTemp = null)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            XBin = xBin;
            YBin = yBin;
            XPixelMicrons = xPixelMicrons;
            YPixelMicrons = yPixelMicrons;
            ExposureTime = exposureTime;
            DateObs = dateObs;
            XBayerOffset = xBayerOffset;
            YBayerOffset = yBayerOffset;
            Gain = gain;
            Offset = offset;
            Filter = filter;
            SetTemp = setTemp;
            CCDTemp = ccdTemp;
        }

        public ImageDetails(IImageDetails details)
            : this(details.X, details.Y, details.Width, details.Height, details.XBin, details.YBin, details.XPixelMicrons, details.YPixelMicrons,
                  details.ExposureTime, details.DateObs, details.XBayerOffset, details.YBayerOffset,
                  details.Gain, details.Offset, details.Filter, details.SetTemp, details.CCDTemp)
        {
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int XBin { get; set; }

        public int YBin { get; set; }

        public double XPixelMicrons { get; set; }

        public double YPixelMicrons { get; set; }

        public TimeSpan ExposureTime { get; set; }

        public DateTime DateObs { get; set; }

        public int XBayerOffset { get; set; }

        public int YBayerOffset { get; set; }

        public ushort? Gain { get; set; }

        public ushort? Offset { get; set; }

        public ushort? Filter { get; set; }

        public double? SetTemp { get; set; }

        public double? CCDTemp { get; set; }
    }
}
