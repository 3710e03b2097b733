using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Makes pixel lists: memory-mapped when a factory is given, else in managed memory.
    /// </summary>
    public static class PixelListEditor
    {
        public static IPixelListEditor GetPixelListEditor(IIxsalinMemoryMappedFileFactory factory, string name)
        {
            if (factory == null)
            {
                return new PixelList();
            }
            return new MemoryMappedPixelList(factory, name);
        }
    }
}
