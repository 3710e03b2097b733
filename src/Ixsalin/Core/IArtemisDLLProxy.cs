/*
 * Exposes the library API version as an observable smart handler.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLProxy
    {
        ISmartHandler<int> APIVersion { get; }
    }
}
