/*
 * Handler for one class id that reports by bool whether it processed a message.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageProcessorClass
    {
        int ClassID{get;}
        bool ProcessMessage(IIxsalinMessage message);
    }
}
