/*
 * Exposes the text of a watched file as an observable string.
 */
namespace Ixsalin.Core
{
    public interface IFileWatcher
    {
        ISmartHandler<string> Content { get; }
    }
}
