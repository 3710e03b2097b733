/*
 * Error made of a title and description text.
 */
namespace Ixsalin.Core
{
    public interface IError
    {
        string Title{get;}
        string Description{get;}
    }
}
