/*
 * One chat entry with id, sender name, text and a flag for the user's own messages.
 */
namespace Ixsalin.Core
{
    public interface IChatMessage
    {
        string ID { get; }
        string Name { get; }
        string Message { get; }
        bool IsUser { get; }
    }
}
