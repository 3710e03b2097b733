using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFilters
    {
        IArray<IFilter> Values { get; }
    }
}
