/*
 * Reads a value of the requested type T from a message.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageReader
    {
        T Read<T>();
    }
}
