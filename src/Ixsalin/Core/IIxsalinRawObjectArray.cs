/*
 * Titled array of raw objects.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinRawObjectArray
    {
        string Title { get; }
        PublicArray<IIxsalinRawObject, IxsalinRawObject> Value { get; }
    }
}
