/*
 * Message header with class and method ids and its raw bytes.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageHeader
    {
        int ClassID{get;}
        int MethodID{get;}
        IArray<byte> Bytes{get;}
    }
}
