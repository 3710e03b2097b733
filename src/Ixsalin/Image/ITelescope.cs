using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A mount that can be chosen and guided.
    /// </summary>
    public interface ITelescope : IGuiderControl
    {
        ISmartAction ChooseTelescope { get; }
    }
}
