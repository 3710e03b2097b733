/*
 * Holds a camera's properties in a layout meant to match a native structure, with fixed-width text
 * fields marshalled inline.
 */
namespace ArtemisDLL.NET {
    public struct ArtemisPropertiesWrapper {

        public int Protocol;
        public int NPixelsX;
        public int NPixelsY;

        public float PixelMicronsX;
        public float PixelMicronsY;

        public int CCDFlags;
        public int Cameraflags;

        /// <summary>
        /// Marshalled as an inline 40-character buffer, so longer text is cut to fit with its
        /// terminator.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Description;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Manufacturer;
    }
}
