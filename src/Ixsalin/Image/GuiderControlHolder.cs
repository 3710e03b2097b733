/*
 * Stands in for whichever guider control is currently chosen, so callers can keep one object while
 * the real control is swapped. Set rebinds the connection and the guider-present flag to the new
 * control. Each guide command is forwarded to that control, or dropped when none is set.
 */
#region using

using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class GuiderControlHolder : IGuiderControl
    {
        public GuiderControlHolder()
        {
            this.connection = new DeviceConnectionHolder();
            this.hasGuiding = new SmartHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Passing null clears both holders, so the connection and the flag fall back to their
        /// empty state; Clear does exactly this.
        /// </summary>
        public void Set(IGuiderControl control)
        {
            this.guidingControl = control;
            if (control == null)
            {
                this.connection.Clear();
                this.hasGuiding.Clear();
                return;
            }
            else
            {
                this.connection.Set(control.Connection);
                this.hasGuiding.SetHandler(control.HasGuiderControl);
            }
        }

        public void Guide(GuideDirection direction)
        {
            if (this.guidingControl != null)
            {
                this.guidingControl.Guide(direction);
            }
        }

        public void GuidePort(int nibble)
        {
            if (this.guidingControl != null)
            {
                this.guidingControl.GuidePort(nibble);
            }
        }

        public void PulseGuide(GuideDirection direction, int ms)
        {
            if (this.guidingControl != null)
            {
                this.guidingControl.PulseGuide(direction, ms);
            }
        }

        public void StopGuiding()
        {
            if (this.guidingControl != null)
            {
                this.guidingControl.StopGuiding();
            }
        }

        public IDeviceConnection Connection
        {
            get { return this.connection; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return this.hasGuiding; }
        }

        /// <summary>
        /// These holder objects are what Connection and HasGuiderControl return, and they stay the
        /// same across Set calls; only what they point to changes.
        /// </summary>
        private SmartHandlerHolder<bool> hasGuiding;
        private DeviceConnectionHolder connection;
        private IGuiderControl guidingControl;
    }
}
