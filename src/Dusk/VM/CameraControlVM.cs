/*
 * View model for the camera's start/stop and loop buttons and an exposure progress value.
 * ImagePercent is refreshed from the camera when its exposure end time or status changes, and on a
 * repeating cycle. It reads 0 while the camera is not connected or in standby.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using SkiaSharp;
using System.Linq.Expressions;

namespace Dusk.VM
{
    public class CameraControlVM : VMBaseCore
    {
        private readonly ICamera2 camera;

        private double imageDownloadPercent;

        public CameraControlVM(ITimingHelper timing, ICamera2 camera) : base(timing)
        {

            this.camera = camera;

            // Both toggle directions call ToggleLoop, which flips the camera's current exposure
            // mode, so the result follows the camera rather than the toggle's own state.
            LoopImage = new SmartToggle(ToggleLoop, null, ToggleLoop, null);
            StartStopImage = camera.StartStopImage.Toggle;

            // Raises a change for StartStopButtonText whenever the camera's button text changes.
            AddFireChange(camera.StartStopImage.Text, () => StartStopButtonText);

            AddListen(camera.ExposureEndTime, UpdateInfo);

            ImagePercent = 0;


            AddListen(camera.Status, UpdateInfo);
            AddRepeat(Cycle, "CameraControlVM-Cycle");
        }

        public ISmartToggle LoopImage { get; }
        public ISmartAction StartStopImage { get; }

        private void ToggleLoop()
        {

            // Any mode other than SingleImage switches to SingleImage.
            if (camera.ExposureMode.Value == CameraExposureMode.SingleImage)
            {
                camera.ExposureMode.Value = CameraExposureMode.LiveStream;
            }

            else
            {
                camera.ExposureMode.Value = CameraExposureMode.SingleImage;
            }
        }



        private void UpdateInfo()
        {
            var status = camera.Status.Value;

            if (status == CameraStatus.NotConnected || status == CameraStatus.Standby)
            {
                this.UpdateStruct(ref imageDownloadPercent, 0, nameof(ImagePercent));
                return;
            }

            this.UpdateStruct(ref imageDownloadPercent,
                camera.ExposurePercent(),
                nameof(ImagePercent));
        }

        /// <summary>
        /// Repeated polling picks up progress between status or end-time changes.
        /// </summary>
        private void Cycle()
        {
            UpdateInfo();
        }

        public string StartStopButtonText => camera.StartStopImage.Text.Value;

        public double ImagePercent
        {
            get { return imageDownloadPercent; }
            private set { imageDownloadPercent = value; }
        }
    }
}
