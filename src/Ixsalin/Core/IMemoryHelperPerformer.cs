/*
 * Copies between pointers, with the amount given as nByte or nUShort.
 */
namespace Ixsalin.Core
{
    public interface IMemoryHelperPerformer
    {
        void Copy(IBytePointer source, IBytePointer destination, int nByte);
        void Copy(IUShortPointer source, IUShortPointer destination, int nUShort);
    }
}
