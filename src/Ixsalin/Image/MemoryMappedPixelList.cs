using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A pixel list held in a memory-mapped file from the given factory.
    /// </summary>
    public class MemoryMappedPixelList : PixelListBase
    {
        public MemoryMappedPixelList(IIxsalinMemoryMappedFileFactory factory, string name)
        {
            file = factory.Create(name);
        }

        public override ushort[] RawArray => ClonePixels();

        public override void SetPixels(int width, int height)
        {
            file.SetSize(2 * width * height);
            Width = width;
            Height = height;
        }

        public override IUShortPointer CreatePixelPointer()
        {
            return file.CreateUShortPointer();
        }

        public override IBytePointer CreateBytesPointer()
        {
            return file.CreateBytePointer();
        }

        private IIxsalinMemoryMappedFile file;
    }
}
