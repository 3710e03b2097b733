/*
 * Turns RSA-encoded bytes back into a string.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinRSADecoder
    {
        string Decode(byte[] bytes);
    }
}
