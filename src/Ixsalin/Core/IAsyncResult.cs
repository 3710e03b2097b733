/*
 * A result value paired with an error flag and its error text.
 */
namespace Ixsalin.Core
{
    public interface IAsyncResult<T>
    {
        T Result{get;}
        bool HasError{get;}
        string Error{get;}
    }
}
