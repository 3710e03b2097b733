using Ixsalin.Core;
using Ixsalin.IxsalinXamarin.Mac.INDI;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    /// <summary>
    /// Manages telescope devices (and guide port assist cameras)
    /// </summary>
    public class IxsalinINDITelescopeManager : ArrayBase<ITelescope>, IGuiderControlManager, IShutdown
    {
        private ITimingHelper timing;
        private IxsalinINDIClient client;
        private TelescopeHolder holder;

        private ThreadSafeArray<ITelescope,IxsalinINDITelescope> telescopes;

        public IxsalinINDITelescopeManager(ITimingHelper timing,IxsalinINDIClient client) {
            this.timing = timing;
            this.client = client;

            holder = new TelescopeHolder();
            telescopes = new ThreadSafeArray<ITelescope, IxsalinINDITelescope>(timing);
            telescopes.AddFixed(TelescopeEmpty.App);

            Type = new SmartHandler<GuiderControlSource>(GuiderControlSource.None);

            SelectedTelescope = new SmartHandler<ITelescope>();
            AddListen(SelectedTelescope, UpdateTelescope, false);
        }

        public bool Update(INDITextVector vector) {
            //check if any guiders match this one
            //or it is a telescope
            var telescope = Find(vector.Device);
            if(telescope == null) {
                int value;
                if(vector.TryGetInt("DRIVER_INTERFACE",out value)) {
                    if((value & 4) == 4 /*TELESCOPE*/) {
                        telescope = telescopes.Add(new IxsalinINDITelescope(timing, client, vector.Device));
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }

            telescope.Update(vector);
            return true;
        }

        public bool Update(INDISwitchVector vector) {
            //check if any guiders match this one
            //or it is a telescope
            var telescope = Find(vector.Device);
            if (telescope == null) {
                return false;
            }

            telescope.Update(vector);
            return true;
        }

        public bool Update(string device,string vec,string field,bool value) {
            //check if any guiders match this one
            //or it is a telescope
            var telescope = Find(device);
            if (telescope == null) {
                return false;
            }

            telescope.Update(device,vec, field, value);
            return true;
        }

        public bool Update(INDINumberVector vector) {
            //check if any guiders match this one
            //or it is a telescope
            var telescope = Find(vector.Device);
            if (telescope == null) {
                return false;
            }

            telescope.Update(vector);
            return true;
        }

        private IxsalinINDITelescope Find(string deviceName) {
            var nmr = telescopes.NmrThreaded();
            for(int i = 0; i < nmr; ++i) {
                var t = telescopes.GetThreaded(i);
                if(t.Device == deviceName || t.MountDeviceName == deviceName) {
                    return t;
                }
            }

            return null;
        }

        private void UpdateTelescope() {
            holder.Set(SelectedTelescope.Value);
        }

        protected override void DoShutdown()
        {
            ISmartToggleExtender.DoOff(GuideControl.Connection.ConnectToggle);
            base.DoShutdown();
        }
        #region IGuiderControlManager implementation
        public ISetableSmartHandler<GuiderControlSource> Type { get; private set; }

        public ISetableSmartHandler<ITelescope> SelectedTelescope { get; }

        public IGuiderControl GuideControl { get { return holder; } }

        public ISmartAction ChooseTelescope {get { return SmartAction.Empty; }}

        public IArray<ITelescope> Telescopes { get { return telescopes; } }
        #endregion
    }
}
