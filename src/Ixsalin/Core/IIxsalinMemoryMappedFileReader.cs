/*
 * Read side of a memory-mapped file, with a validity flag and typed pointer creation.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFileReader
    {
        bool IsValid { get; }
        IBytePointer CreateBytePointer();
        IUShortPointer CreateUShortPointer();
        IFloatPointer CreateFloatPointer();
    }
}
