using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// An error to show the user: SetError fills the title and message and raises the Error
    /// state, and Ok returns it to Ok.
    /// </summary>
    public class IxsalinError : IIxsalinError
    {
        public IxsalinError()
        {
            State = new SmartHandler<IxsalinErrorState>(IxsalinErrorState.Ok);
            Title = new SmartHandler<string>(string.Empty);
            Message = new SmartHandler<string>(string.Empty);
            Ok = new SmartAction(() => State.Value = IxsalinErrorState.Ok);
        }

        public void SetError(string title, string msg)
        {
            Title.Value = title;
            Message.Value = msg;
            State.Value = IxsalinErrorState.Error;
        }

        public ISetableSmartHandler<IxsalinErrorState> State { get; private set; }

        public ISetableSmartHandler<string> Title { get; private set; }

        public ISetableSmartHandler<string> Message { get; private set; }

        public ISmartAction Ok { get; private set; }
    }
}
