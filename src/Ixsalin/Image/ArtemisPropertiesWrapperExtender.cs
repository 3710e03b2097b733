using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    /// <summary>
    /// Reads the Cameraflags bits of the camera properties: 0x01 preview mode, 0x02 shutter,
    /// 0x04 guide port, 0x08 internal filter wheel.
    /// </summary>
    public static class ArtemisPropertiesWrapperExtender
    {
        public static bool HasPreview(this ArtemisPropertiesWrapper properties)
        {
            return (properties.Cameraflags & 0x01) != 0;
        }

        public static bool HasShutter(this ArtemisPropertiesWrapper properties)
        {
            return (properties.Cameraflags & 0x02) != 0;
        }

        public static bool HasGuidePort(this ArtemisPropertiesWrapper properties)
        {
            return (properties.Cameraflags & 0x04) != 0;
        }

        public static bool HasFilterWheel(this ArtemisPropertiesWrapper properties)
        {
            return (properties.Cameraflags & 0x08) != 0;
        }
    }
}
