/*
 * Base for camera implementations. It holds the connection flag, status, colour mode and an image
 * output channel, and exposes each of them only through interface-typed properties. Derived
 * classes report state through SetStatus, which keeps the connection flag in line with the status.
 * They publish frames through FireImageGenerated, which times the delivery to subscribers under a
 * performance section. Outside callers can change only the colour mode directly.
 */
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public class CameraBase : BaseTimeListener
    {
        private SmartHandler<bool> isConnected;
        private SmartHandler<CameraStatus> status;
        private SmartHandler<CameraColourMode> colourMode;
        private SmartFunction<IRawImage> imageGenerated;

        /// <summary>
        /// The constructor is protected, so only subclasses can build one. The start state is
        /// NotConnected with isConnected false, which matches the rule SetStatus applies.
        /// </summary>
        protected CameraBase(ITimingHelper timing)
            : base(timing)
        {
            this.isConnected = new SmartHandler<bool>(false);
            this.status = new SmartHandler<CameraStatus>(CameraStatus.NotConnected);
            this.colourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
            this.imageGenerated = new SmartFunction<IRawImage>();
        }

        public void SetColourMode(CameraColourMode mode)
        {
            this.colourMode.Value = mode;
        }

        protected void SetStatus(CameraStatus status)
        {
            // Any status other than NotConnected counts as connected. The flag is written before
            // the status, so the connected state is already current when the new status lands.
            this.isConnected.Value = (status != CameraStatus.NotConnected);
            this.status.Value = status;
        }

        protected void FireImageGenerated(IRawImage image)
        {
            // Wrapping the fire in TimeAction charges the time spent in every ImageGenerated
            // subscriber to the FireImage section.
            App.TimeAction(IxsalinImagePerformanceSections.FireImage, delegate 
            {
                this.imageGenerated.FireUpdated(image);
            });
        }

        public ISmartHandler<CameraColourMode> ColourMode
        {
            get
            {
                return this.colourMode;
            }
        }

        public ISmartHandler<bool> IsConnected
        {
            get
            {
                return this.isConnected;
            }
        }

        public ISmartHandler<CameraStatus> Status
        {
            get
            {
                return this.status;
            }
        }

        public ISmartFunction<IRawImage> ImageGenerated
        {
            get
            {
                return this.imageGenerated;
            }
        }
    }
}
