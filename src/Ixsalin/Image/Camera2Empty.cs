/*
 * Placeholder camera for when none is connected: Camera2s.Empty gives every caller one shared
 * Camera2Empty, named "None", whose toggle is labelled "Not Connected", which returns null for
 * quick images, does nothing on Disconnect, and whose sub-controls are empty implementations.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class Camera2s
    {
        public static ICamera2 Empty
        {
            get { return empty; }
        }
        /// <summary>
        /// Created once with the static class and returned by every call to Empty.
        /// </summary>
        private static Camera2Empty empty = new Camera2Empty();
    }
    public class Camera2Empty : Camera2Base, ICamera2
    {
        /// <summary>
        /// The base class gets a null timing helper. Four sub-controls are created per instance
        /// through EmptyCreator, and the remaining properties return shared static empty objects.
        /// </summary>
        public Camera2Empty()
            :base(null)
        {
            this.StartStopImage = new SmartToggle("Not Connected");
            this.name.Value = "None";
            this.CoolingControl = EmptyCreator.Create<ICoolingControl>();
            this.ShutterControl = EmptyCreator.Create<ICameraShutterControl>();
            this.CameraGain = EmptyCreator.Create<ICameraGain>();
            this.PreviewModeControl = EmptyCreator.Create<IPreviewModeControl>();
        }
        /// <summary>
        /// Always returns null, because there is no camera to expose.
        /// </summary>
        public IRawImage TakeQuickImage(System.TimeSpan time)
        {
            return null;
        }
        public void Disconnect()
        {

        }
        /// <summary>
        /// Returns the name, which is "None" unless it is changed later.
        /// </summary>
        public override string ToString()
        {
            return this.Name.Value;
        }
        public ISmartToggle StartStopImage { get; private set; }
        public IAmpControl Amplifier
        {
            get { return AmpControlEmpty.Empty; }
        }

        public ICameraGain CameraGain
        {
            get;
            private set;
        }

        public ICameraSpecificOptions CameraSpecificOptions
        {
            get { return CameraSpecificOptionsEmpty.Empty; }
        }
        public ICameraColumnRepair ColumnRepair
        {
            get { return CameraColumnRepair.Empty; }
        }

        public ICoolingControl CoolingControl
        {
            get;
            private set;
        }

        public IDarkModeControl DarkModeControl
        {
            get { return DarkModeControlEmpty.Empty; }
        }
        public IEEPDevice EEPDevice
        {
            get { return EEPDevices.Empty; }
        }
        public IFilterWheel FilterWheel
        {
            get { return FilterWheelEmpty.Empty; }
        }
        public IFirmwareUploader FirmwareUploader
        {
            get { return FirmwareUploaders.Empty; }
        }
        public IGuiderControl GuiderControl
        {
            get { return GuiderControls.Empty; }
        }
        public IOverlappedExposureControl OverlappedExposureControl
        {
            get { return OverlappedExposureControlEmpty.App; }
        }

        public IPreviewModeControl PreviewModeControl
        {
            get;
            private set;
        }

        public IPrechargeMonitor PrechargeMonitor
        {
            get { return PrechargeMonitorEmpty.Empty; }
        }

        public ICameraShutterControl ShutterControl
        {
            get;
            private set;
        }
        public IVoltageMonitor VoltageMonitor
        {
            get { return VoltageMonitorEmpty.Empty; }
        }
        public IWindowHeater WindowHeater
        {
            get { return Ixsalin.Image.WindowHeater.Empty; }
        }
    }
}
