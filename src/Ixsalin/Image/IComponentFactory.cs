using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Makes the focuser and guider managers that the platform provides.
    /// </summary>
    public interface IComponentFactory
    {
        IFocuserManager CreateFocuserManager(ITimingHelper timing, string settingsDir);

        IGuiderControlManager CreateGuiderControlManager(ITimingHelper timing, ICamera2 camera, string settingsDir);
    }
}
