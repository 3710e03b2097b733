/*
 * Turns a string into RSA-encoded bytes.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinRSAEncoder
    {
        byte[] Encode(string text);
    }
}
