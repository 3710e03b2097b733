/*
 * Writes itself into a byte array and reads itself back from a ref index.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinSerialiser
    {
        void AddTo(SimpleArray<byte> bytes);
        void ReadFrom(IArray<byte> data, ref int index);
    }
}
