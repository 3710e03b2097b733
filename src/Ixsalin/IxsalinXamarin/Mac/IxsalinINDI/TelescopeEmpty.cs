using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    public class TelescopeEmpty : ITelescope, IGuiderControl
    {
        public static ITelescope App { get { return app; } }

        public TelescopeEmpty()
        {
            ChooseTelescope = SmartAction.Empty;
            Connection = DeviceConnection.Empty;
            HasGuiderControl = SmartHandler.AlwaysFalse;
        }

        private static ITelescope app = new TelescopeEmpty();

        #region ITelescope implementation
        public ISmartAction ChooseTelescope { get; private set; }
        public IDeviceConnection Connection { get; private set; }
        public ISmartHandler<bool> HasGuiderControl { get; private set; }
        #endregion

        #region IGuiderControl implementation
        public void Guide(GuideDirection direction)
        {
        }
        public void GuidePort(int nibble) {
        }
        public void PulseGuide(GuideDirection direction, int ms)
        {
        }
        public void StopGuiding() {
        }
        #endregion
        public override string ToString()
        {
            return "None";
        }
    }
}
