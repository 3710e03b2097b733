using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    public class TelescopeHolder : ITelescope, IGuiderControl
    {
        private SmartActionHolder chooseTelescope;
        private DeviceConnectionHolder connection;
        private SmartHandlerHolder<bool> hasGuiderControl;

        private IGuiderControl telescope;

        public TelescopeHolder() {
            chooseTelescope = new SmartActionHolder(null);
            connection = new DeviceConnectionHolder();
            hasGuiderControl = new SmartHandlerHolder<bool>();
        }

        public TelescopeHolder(ITelescope telescope) : this() {
            Set(telescope);
        }

        public void Clear() {
            Set(null);
        }

        public void Set(ITelescope telescope) {
            if(telescope == null) {
                chooseTelescope.Clear();
                connection.Clear();
                hasGuiderControl.Clear();
                return;
            }

            this.telescope = telescope;

            //set the handler
            chooseTelescope.SetAction(telescope.ChooseTelescope);
            connection.Set(telescope.Connection);
            hasGuiderControl.SetHandler(telescope.HasGuiderControl);
        }
        #region IGuiderControl implementation
        public void Guide(GuideDirection direction)
        {
            telescope.Guide(direction);
        }
        public void GuidePort(int nibble) {
            telescope.GuidePort(nibble);
        }
        public void PulseGuide(GuideDirection direction, int ms)
        {
            telescope.PulseGuide(direction,ms);
        }
        public void StopGuiding() {
            telescope.StopGuiding();
        }
        #endregion
        #region ITelescope implementation
        public ISmartAction ChooseTelescope { get { return chooseTelescope; } }

        public IDeviceConnection Connection { get { return connection; } }

        public ISmartHandler<bool> HasGuiderControl { get { return hasGuiderControl; } }
        #endregion
    }
}
