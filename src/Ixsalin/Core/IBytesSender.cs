/*
 * Sends a byte array and reports the outcome as a bool.
 */
namespace Ixsalin.Core
{
    public interface IBytesSender
    {
        bool SendBytes(IArray<byte> bytes);
    }
}
