/*
 * Callback that is handed an error.
 */
namespace Ixsalin.Core
{
    public delegate void ErrorHandler(IError error);
}
