/*
 * Callback that is handed a byte array.
 */
namespace Ixsalin.Core
{
    public delegate void BytesHandler(IArray<byte> bytes);
}
