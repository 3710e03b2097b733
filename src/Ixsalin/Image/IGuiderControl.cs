using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Sends guide pulses to a mount, through a camera guide port or a telescope.
    /// </summary>
    public interface IGuiderControl
    {
        IDeviceConnection Connection { get; }

        ISmartHandler<bool> HasGuiderControl { get; }

        void Guide(GuideDirection direction);

        void GuidePort(int nibble);

        void PulseGuide(GuideDirection direction, int ms);

        void StopGuiding();
    }
}
