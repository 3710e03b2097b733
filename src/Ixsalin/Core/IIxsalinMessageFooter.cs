/*
 * Message footer held as raw bytes.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageFooter
    {
        IArray<byte> Bytes{get;}
    }
}
