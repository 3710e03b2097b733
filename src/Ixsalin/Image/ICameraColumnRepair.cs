using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraColumnRepair
    {
        ISmartHandler<bool> HasColumnRepair { get; }
        ISetableSmartHandler<bool> FixColumns { get; }
        ISetableSmartHandler<IArray<int>> Columns { get; }
        ISmartAction ClearColumns { get; }
    }
}
