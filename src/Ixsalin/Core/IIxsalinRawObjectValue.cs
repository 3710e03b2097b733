/*
 * Titled string value of a raw object.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinRawObjectValue
    {
        string Title { get; }
        string Value { get; }
    }
}
