/*
 * JSON array whose items are multi-value objects.
 */
namespace Ixsalin.Core
{
    public interface IJSONItemArray : IJSONAddable, IJSONItem
    {
        IArray<IJSONItemMulti> Items { get; }
    }
}
