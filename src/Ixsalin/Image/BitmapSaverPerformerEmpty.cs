using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The bitmap saver used until a platform sets its own: it saves nothing and reports failure.
    /// </summary>
    public class BitmapSaverPerformerEmpty : IBitmapSaverPerformer
    {
        public static IBitmapSaverPerformer App { get; } = new BitmapSaverPerformerEmpty();

        public bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }

        public bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }

        public bool SaveMono(Stream outStream, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }

        public bool SaveColour(Stream outStream, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }
    }
}
