/*
 * A named choice that wraps an item of reference type.
 */
namespace Ixsalin.Core
{
    public interface IChoice<T>
        where T : class
    {
        string Name { get; }
        T Item { get; }
    }
}
