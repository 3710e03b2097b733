/*
 * Message made of a header, body bytes and a footer.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessage
    {
        IIxsalinMessageHeader Header{get;}
        IArray<byte> Bytes{get;}
        IIxsalinMessageFooter Footer{get;}
    }
}
