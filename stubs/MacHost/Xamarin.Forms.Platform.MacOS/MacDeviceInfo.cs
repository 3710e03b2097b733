// Part of the stand-in for Xamarin.Forms.Platform.MacOS (needs Xamarin.Mac): the device information
// of the headless host, one screen of 1920 by 1080 points at scale 1.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    class MacDeviceInfo : DeviceInfo
    {
        static readonly Size screenSize = new Size(1920, 1080);

        public override Size PixelScreenSize
        {
            get { return screenSize; }
        }

        public override Size ScaledScreenSize
        {
            get { return screenSize; }
        }

        public override double ScalingFactor
        {
            get { return 1; }
        }
    }
}
