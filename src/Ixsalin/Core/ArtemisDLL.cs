/*
 * Exposes one shared ArtemisDLLWrapper, created when the type is first initialised, through the
 * IArtemisDLL-typed Direct property.
 */
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public static class ArtemisDLL
    {
        public static IArtemisDLL Direct { get { return direct; } }

        static ArtemisDLLWrapper direct = new ArtemisDLLWrapper();
    }
}
