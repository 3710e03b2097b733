/*
 * Keeps the list of INDI focusers discovered from client messages and routes each incoming vector
 * to the focuser whose device name matches. A focuser is created only when a text vector for an
 * unknown device carries DRIVER_INTERFACE equal to 8. Every other vector for an unknown device
 * returns false and is not stored. Choosing a value in SelectedFocuser copies it into the holder
 * exposed as Focuser, and shutdown turns that holder's connect toggle off.
 */
using Ixsalin.IxsalinXamarin.Mac.INDI;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    public class IxsalinINDIFocuserManager : BaseListener, IFocuserManager, IShutdown
    {
        public ISetableSmartHandler<FocuserType> Type { get; private set; }
        public ISetableSmartHandler<IFocuser> SelectedFocuser { get; private set; }
        public IFocuser Focuser { get { return holder; } }
        private FocuserHolder holder;
      
        public ISmartAction ChooseFocuser { get { return SmartAction.Empty; } }

        private ITimingHelper timing;
        private IxsalinINDIClient client;
        /// <summary>
        /// Starts with the fixed FocuserEmpty.App entry ahead of any discovered device.
        /// </summary>
        private ThreadSafeArray<IFocuser, IxsalinINDIFocuser> focusers;

        public IArray<IFocuser> Focusers { get { return this.focusers; } }

        public IxsalinINDIFocuserManager(ITimingHelper timing, IxsalinINDIClient client)
        {
            this.timing = timing;
            this.client = client;
            this.holder = new FocuserHolder();
            this.focusers = new ThreadSafeArray<IFocuser, IxsalinINDIFocuser>(timing);
            this.focusers.AddFixed(FocuserEmpty.App);

            this.Type = new SmartHandler<FocuserType>(FocuserType.None);
            this.SelectedFocuser = new SmartHandler<IFocuser>();
            // Each change of SelectedFocuser is pushed into the holder, so Focuser follows the
            // selection.
            this.AddListen(this.SelectedFocuser, UpdateFocuser);
        }


        /// <summary>
        /// Text vectors are the only path that registers a device. For example, DRIVER_INTERFACE 8
        /// adds a focuser that then receives this same vector. A value of 4, or no such field,
        /// returns false.
        /// </summary>
        public bool Update(INDITextVector vector)
        {
            var txt = Find(vector.Device);
            if (txt == null)
            {
                int driverInterface;
                if (vector.TryGetInt("DRIVER_INTERFACE", out driverInterface))
                {
                    if (driverInterface == 8)
                    {
                        // Add returns the new entry, so the vector is passed straight to it below.
                        txt = focusers.Add(new IxsalinINDIFocuser(timing, client, vector.Device));
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            txt.Update(vector);
            return true;
        }

        public bool Update(INDISwitchVector vector)
        {
            var txt = Find(vector.Device);
            if (txt == null)
            {
                return false;
            }
            txt.Update(vector);
            return true;
        }

        public bool Update(INDINumberVector vector)
        {
            var txt = Find(vector.Device);
            if (txt == null)
            {
                return false;
            }
            txt.Update(vector);
            return true;
        }

        /// <summary>
        /// Reports only whether the device is known; the value is not passed on.
        /// </summary>
        public bool Update(string device, string vec, string field, bool value)
        {
            var txt = Find(device);
            if (txt == null)
            {
                return false;
            }
            return true;
        }

        public bool Update(string device, string vec, string field, string value)
        {
            var txt = Find(device);
            if (txt == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Numeric single values are forwarded to the focuser by vector and field name.
        /// </summary>
        public bool Update(string device, string vec, string field, double value)
        {
            var txt = Find(device);
            if (txt == null)
            {
                return false;
            }
            txt.Update(vec, field, value);
            return true;
        }

        /// <summary>
        /// Linear scan with exact, case-sensitive name comparison; the first match wins and null
        /// means no focuser has that device name.
        /// </summary>
        private IxsalinINDIFocuser Find(string deviceName)
        {
            var nmr = this.focusers.NmrThreaded();
            for (int i = 0; i < nmr; i++)
            {
                var txt = focusers.GetThreaded(i);
                if (txt.Device == deviceName)
                {
                    return txt;
                }
            }
            return null;
        }

        private void UpdateFocuser()
        {
            this.holder.Set(this.SelectedFocuser.Value);
        }

        /// <summary>
        /// Base shutdown runs first, then the selected focuser's connect toggle is switched off.
        /// </summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            Focuser.Connection.ConnectToggle.DoOff();
        }
    }
}
