/*
 * Settable error state, title and message, with an Ok action, and SetError fills the title and
 * message in one call.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinError
    {
		ISetableSmartHandler<IxsalinErrorState> State { get; }
        ISetableSmartHandler<string> Title { get; }
        ISetableSmartHandler<string> Message { get; }
        ISmartAction Ok { get; }
		void SetError(string title, string msg);
    }
}
