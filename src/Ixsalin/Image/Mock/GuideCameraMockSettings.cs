using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    /// <summary>
    /// How fast the mock guide camera's sky drifts, and the image it shows; an empty file name
    /// gives a generated star field.
    /// </summary>
    public class GuideCameraMockSettings
    {
        public GuideCameraMockSettings()
        {
            PixelsPerSecond = SmartRangeDouble.CreateLinear(0, 20, 0, 0.1);
            ImageFile = new SmartHandler<string>(string.Empty);
        }

        public ISmartRangeDouble PixelsPerSecond { get; private set; }

        public ISetableSmartHandler<string> ImageFile { get; private set; }
    }
}
