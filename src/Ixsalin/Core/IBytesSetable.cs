/*
 * Fills an object from bytes; the ref index lets successive readers carry on where the last
 * stopped.
 */
namespace Ixsalin.Core
{
    public interface IBytesSetable
    {
        void SetFromBytes(IArray<byte> bytes, ref int index);
    }
}
