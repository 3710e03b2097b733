/*
 * Provides a guider control that does nothing: it reports no guider, returns an empty connection
 * and ignores every command. Shared instances are exposed as static properties for places where no
 * real guider exists.
 */
#region using

using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public static class GuiderControls
    {
        public static IGuiderControl Empty
        {
            get { return GuiderControls.empty; }
        }

        private static GuiderControlEmpty empty = new GuiderControlEmpty();
    }

    public class GuiderControlEmpty : IGuiderControl
    {
        public static IGuiderControl App
        {
            get { return GuiderControlEmpty.app; }
        }

        public IDeviceConnection Connection
        {
            get { return DeviceConnection.Empty; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            // Always false, so callers can tell that no guiding is available.
            get { return SmartHandler.AlwaysFalse; }
        }

        public void Guide(GuideDirection direction)
        {
            // Do Nothing
        }

        public void GuidePort(int nibble)
        {
            // Do Nothing
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
            // Do Nothing
        }

        public void StopGuiding()
        {
            // Do Nothing
        }

        private static IGuiderControl app = new GuiderControlEmpty();
    }
}
