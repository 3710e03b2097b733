/*
 * JSON container that adds single, multi or array items, returns the added item and reports
 * whether it is an array.
 */
namespace Ixsalin.Core
{
    public interface IJSONAddable : IJSONItem
    {
        IJSONItemSingle AddSingle(IJSONItemSingle item);
        IJSONItemMulti AddMulti(IJSONItemMulti item);
        IJSONItemArray AddArray(IJSONItemArray item);
        bool IsArray { get; }
    }
}
