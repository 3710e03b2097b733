using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    /// <summary>
    /// The sensor properties read from a connected camera; Reset puts them back to zero.
    /// </summary>
    public class CameraDetails : ICameraDetails
    {
        public void Set(ArtemisPropertiesWrapper properties)
        {
            Protocol = properties.Protocol;
            NmrPixelsX = properties.NPixelsX;
            NmrPixelsY = properties.NPixelsY;
            PixelMicronsX = properties.PixelMicronsX;
            PixelMicronsY = properties.PixelMicronsY;
            Description = properties.Description;
            Manufacturer = properties.Manufacturer;
        }

        public void Reset()
        {
            Set(new ArtemisPropertiesWrapper());
        }

        public int Protocol { get; set; }

        public int NmrPixelsX { get; set; }

        public int NmrPixelsY { get; set; }

        public double PixelMicronsX { get; set; }

        public double PixelMicronsY { get; set; }

        public string Description { get; set; }

        public string Manufacturer { get; set; }
    }
}
