/*
 * Adds a read-only HasOption flag to a settable value handler.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptions<T> : ISetableSmartHandler<T>
    {
        ISmartHandler<bool> HasOption { get; }
    }
}
