/*
 * Titled nested raw object.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinRawObjectSub
    {
        string Title { get; }
        IxsalinRawObject Value { get; }
    }
}
