/*
 * Base JSON item with an item type and a title.
 */
namespace Ixsalin.Core
{
    public interface IJSONItem
    {
        JSONItemType Type { get; }
        string Title { get; }
    }
}
