
/*
 * Resizable memory-mapped file that can copy from another one and hand out byte, ushort or float
 * pointers, with a Shutdown call.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFile
    {
        void SetSize(int nBytes);
        void Shutdown();
        int Size { get; }
        void CopyFrom(IIxsalinMemoryMappedFile file);
        IBytePointer CreateBytePointer();
        IUShortPointer CreateUShortPointer();
        IFloatPointer CreateFloatPointer();
    }
}
