using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICamera2Manager : IArray<ICamera2>
    {
    }
}
