/*
 * Creates a memory-mapped file for a given file name.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMemoryMappedFileFactory
    {
        IIxsalinMemoryMappedFile Create(string fileName);
    }
}
