/*
 * Handler for one method id that reports by bool whether it processed a message.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageProcessorMethod
    {
        int MethodID{get;}
        bool ProcessMessage(IIxsalinMessage message);
    }
}
