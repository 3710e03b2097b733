using Ixsalin.Core;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Which of the Dusk windows are visible
    /// </summary>
    public interface IDuskWindowVisibilitySettings
    {
        ISetableSmartHandler<bool> About { get; }
        ISetableSmartHandler<bool> Advanced { get; }
        ISetableSmartHandler<bool> Camera { get; }
        ISetableSmartHandler<bool> Display { get; }
        ISetableSmartHandler<bool> GuideDisplay { get; }
        ISetableSmartHandler<bool> Guide { get; }
        ISetableSmartHandler<bool> Save { get; }
    }
}
