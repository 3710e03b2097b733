namespace Ixsalin.Core
{
    /// <summary>
    /// Both ends of a message link: sends messages and reports the ones received.
    /// </summary>
    public interface IIxsalinMessageIO : IIxsalinMessageSender, IIxsalinMessageReceiver
    {
    }
}
