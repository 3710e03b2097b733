using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Names are kept from renaming because the settings editor and the settings file use them.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageControlSettings : IImageControlSettings
    {
        public ImageControlSettings()
        {
            this.XFlip = new SmartHandler<bool>(false);
            this.YFlip = new SmartHandler<bool>(false);
            this.Quality = new SmartHandler<ImageQualityType>(ImageQualityType.RawPixels);
            this.CrosshairMode = new SmartHandler<CrosshairMode>(Image.CrosshairMode.None);
            this.SubFrameMode = new SmartHandler<bool>(false);
        }

        public ISetableSmartHandler<bool> XFlip { get; private set; }

        public ISetableSmartHandler<bool> YFlip { get; private set; }

        public ISetableSmartHandler<ImageQualityType> Quality { get; private set; }

        public ISetableSmartHandler<CrosshairMode> CrosshairMode { get; private set; }

        public ISetableSmartHandler<bool> SubFrameMode { get; private set; }
    }
}
