/*
 * Provides placeholder cameras for when no real camera is chosen, plus extension helpers over
 * ICameraDetails2 and ICamera2. EmptyCamera reports "None" for its name and serial, device number
 * -1, returns false from Connect and ignores exposure calls; EmptyRealCamera adds inert hot-pixel
 * actions and handlers and an empty column repair so that it satisfies IManagableRealCamera. The
 * extension methods compare camera identity and wrap the StartStopImage action, subframe setting
 * and exposure-progress reporting.
 */
using System;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    public class EmptyCamera : CameraBase, IManagableCamera, IAvailableCamera
    {        
        public const String EmptyCamName = "None";
        public const String EmptyCamSerial = "None";
        private CameraDetails details;
        
        public EmptyCamera()
            :base(null)
        {
            this.details = new CameraDetails();
            this.CoolingControl = EmptyCreator.Create<ICoolingControl>();
        }

        public bool Connect()
        {            
            return false;
        }

        public void Disconnect()
        {
        }

        public void Reconnect()
        {
            // no op
        }

        public void TakeImage(IExposureParams exposureSettings)
        {            
        }

        public void CancelImage()
        {            
        }
        
        public void SetAutoSaveRawData(bool value)
        {
        }

        public void SetRawDataDirectory(String directory)
        {
        }

        public override String ToString()
        {
            return this.Name;
        }

        public String Name
        {
            get { return EmptyCamName; }
        }
        
        public String SerialNumber
        {
            get { return EmptyCamSerial; }
        }
        
        public CameraType Type
        {
            get { return CameraType.None; }
        }
        public int DeviceNumber
        {
            get { return -1; }
        }
        public ICameraDetails Details
        {
            get { return details; }
        }

        public IExposureParams ExposureParams
        {
            // Returns null, while Details and CoolingControl return objects.
            get { return null; }
        }
        
        public ICoolingControl CoolingControl { get; private set; }

        public IGuiderControl GuiderControl
        {
            get 
            {
                return GuiderControls.Empty;
            }
        }
    }

    public class EmptyRealCamera : EmptyCamera, IManagableRealCamera
    {
        public EmptyRealCamera()
        {
            this.ClearHotPixels = new SmartAction();
            this.ReCalcHotPixels = new SmartAction();
            this.CancelHotPixelCalc = new SmartAction();
            this.HotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults>();
            this.HotPixelCalcEndTime = new SmartHandler<DateTime>(DateTime.Now);
            this.HasHotPixels = new SmartHandler<Boolean>(false);
            // The recalc state starts at Idle here, whereas the real camera starts at
            // NotConnected.
            this.HotPixelCalcState = new SmartHandler<PermanentHotPixelCalcState>(PermanentHotPixelCalcState.Idle);
        }

        public ISmartAction ClearHotPixels { get; private set; }
        public ISmartAction ReCalcHotPixels { get; private set; }
        public ISmartAction CancelHotPixelCalc { get; private set; }
        public ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; private set; }
        public ISmartHandler<DateTime> HotPixelCalcEndTime { get; private set; }
        public ISmartHandler<Boolean> HasHotPixels { get; private set; }
        public ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; private set; }

        public ICameraColumnRepair ColumnRepair
        {
            get 
            {
                return CameraColumnRepair.Empty;
            }
        }
    }

    public static class ICameraDetails2Extender
    {
        /// <summary>
        /// Two cameras match when both their Name and SerialNumber values are equal; a null
        /// toCompare gives false.
        /// </summary>
        public static bool IsTheSameAs(this ICameraDetails2 details, ICameraDetails2 toCompare)
        {
            if (toCompare == null)
            {
                return false;
            }

            if (details.Name.Value != toCompare.Name.Value)
            {
                return false;
            }

            if (details.SerialNumber.Value != toCompare.SerialNumber.Value)
            {
                return false;
            }

            return true;
        }
    }


    public static class ICamera2Extender
    {
        public static void StartExposure(this ICamera2 camera)
        {
            camera.StartStopImage.On.Perform();
        }

        public static void StopExposure(this ICamera2 camera)
        {
            camera.StartStopImage.Off.Perform();
        }

        public static void SetFullFrame(this ICamera2 camera)
        {
            // Sets a subframe from the origin that spans the full NmrPixelsX by NmrPixelsY.
            camera.SetSubFrame(0, 0, camera.NmrPixelsX.Value, camera.NmrPixelsY.Value);
        }

        /// <summary>
        /// Empty unless the status is TakingImage; time past the end is clamped to 00:00. Only the
        /// Minutes and Seconds components are printed, e.g. 1 h 5 min 3 s shows as 05:03.
        /// </summary>
        public static String ExposureTimeRemainingString(this ICamera2 camera)
        {
            if (camera.Status.Value != CameraStatus.TakingImage)
            {
                return String.Empty;
            }

            var timeRemaining = camera.ExposureEndTime.Value - DateTime.Now;
            if (timeRemaining < TimeSpan.Zero)
            {
                timeRemaining = TimeSpan.Zero;
            }
            return String.Format("{0:00}:{1:00}", timeRemaining.Minutes, timeRemaining.Seconds);
        }

        /// <summary>
        /// Elapsed time over total exposure time, bounded to 0..100; e.g. a 100 s exposure that is
        /// 25 s in gives 25. DownloadingImage counts as 100, and every other status as 0.
        /// </summary>
        public static double ExposurePercent(this ICamera2 camera)
        {
            switch (camera.Status.Value)
            {
                case CameraStatus.TakingImage:
                    {
                        return Equation.Bound(100.0 * (DateTime.Now - camera.ExposureStartTime.Value).TotalSeconds /
                            (camera.ExposureEndTime.Value - camera.ExposureStartTime.Value).TotalSeconds, 0, 100);
                    }

                case CameraStatus.DownloadingImage:
                    {
                        return 100.0;
                    }
            }

            return 0.0;
        }

        /// <summary>
        /// Restarts only while the status is not NotConnected, DownloadingImage or Standby and the
        /// configured exposure time is at least 3 s; e.g. a 2 s exposure is left to finish.
        /// </summary>
        public static void RestartExposure(this ICamera2 camera)
        {
            switch(camera.Status.Value)
            {
                case CameraStatus.NotConnected:
                case CameraStatus.DownloadingImage:
                case CameraStatus.Standby:
                    return;
            }

            if (camera.ExposureTime.Value.Value < TimeSpan.FromSeconds(3))
            {
                return;
            }

            camera.StopExposure();

            camera.StartExposure();
        }
    }
}
