/*
 * Base class for a camera that holds its state as observable handlers (connection, status,
 * exposure timing, sensor geometry, binning, subframe, colour, filter and temperatures) and
 * exposes them through read-only or settable interfaces. The constructor gives every handler a
 * default value. Subclasses fill those handlers in and pass finished images to FireImageGenerated,
 * which notifies ImageGenerated listeners. The static BinningRange is read only in the
 * constructor, so it must be set before a camera is created. Gain and Offset are read from
 * replaceable camera-specific options that start out empty.
 */
#region

using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

#endregion

namespace Ixsalin.Image
{
    public class Camera2Base : BaseTimeListener
    {
        
        /// <summary>
        /// Static and shared by every camera. The constructor reads it once, so changing it affects
        /// only cameras created afterwards, not existing XBin and YBin ranges.
        /// </summary>
        public static BinningRange BinningRange = BinningRange.Linear;

        #region properties

        /// <summary>
        /// Built in the constructor with OnConnect and OnDisconnect as its callbacks. Both
        /// callbacks have empty bodies in this class.
        /// </summary>
        protected DeviceConnection deviceConnection;

        protected SmartHandler<CameraStatus> status;
        protected SmartHandler<CameraExposureMode> exposureMode;
        protected SmartHandler<DateTime> exposureStartTime; //the time the exposure has started
        protected SmartHandler<DateTime> exposureEndTime;   //the time the exposure will end
        protected SmartHandler<int> downloadPercent;
        /// <summary>
        /// This is the only handler built from the timing helper, and it gets no explicit initial
        /// value, unlike the SmartHandler fields.
        /// </summary>
        protected ThreadSafeSmartHandler<double> fastModeFPS;

        protected SmartHandler<string> name;
        protected SmartHandler<string> serialNumber;
        protected SmartHandler<int> protocol;
        protected SmartHandler<int> nPixelsX;
        protected SmartHandler<int> nPixelsY;
        protected SmartHandler<double> pixelMicronsX;
        protected SmartHandler<double> pixelMicronsY;
        protected SmartHandler<int> ccdFlags;
        protected SmartHandler<int> cameraflags;
        protected SmartHandler<string> description;
        protected SmartHandler<string> manufacturer;
        protected SmartHandler<CameraColourType> colourType;
        protected SmartHandler<int> bayerOffsetX;
        protected SmartHandler<int> bayerOffsetY;

        protected SmartRangeTimeSpan exposureTime;
        protected SmartHandler<BinningMode> binningMode;
        protected SmartRangeInt xBin;
        protected SmartRangeInt yBin;
        protected Subframe subframe;
        protected SmartHandler<CameraColourMode> colourMode;

        /// <summary>
        /// Private, so subclasses can change it only through SetCameraSpecificOptions. Gain and
        /// Offset read it on every access.
        /// </summary>
        private ICameraSpecificOptions cameraSpecificOptions;
        protected SmartHandler<ushort?> filter;
        protected SmartHandler<double?> setTemp;
        protected SmartHandler<double?> ccdTemp;

        protected SmartFunction<IRawImage> imageGenerated;
        protected IPixelListEditor cameraPixelList;
        /// <summary>
        /// Null until SetImagePixelList is called. In contrast, cameraPixelList is always created
        /// in the constructor.
        /// </summary>
        protected IPixelListEditor imagePixelList;
        /// <summary>
        /// Null until SetImageTrigger is called.
        /// </summary>
        protected IImageTrigger externalTrigger;


        #endregion

        #region constructor

        protected Camera2Base(ITimingHelper timing)
            : base(timing)
        {
            deviceConnection = new DeviceConnection(OnConnect, OnDisconnect);

            status = new SmartHandler<CameraStatus>(CameraStatus.NotConnected);
            exposureMode = new SmartHandler<CameraExposureMode>(CameraExposureMode.SingleImage);
            exposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
            // The default exposure is one second, set inside the list range built from
            // CameraExposureDefaults.ExposureValues.
            exposureTime.Value.Value = TimeSpan.FromSeconds(1);
            exposureStartTime = new SmartHandler<DateTime>(DateTime.MinValue);
            // The end time starts one second after the start time (DateTime.MinValue plus 1 s),
            // which matches the one-second default exposure.
            exposureEndTime = new SmartHandler<DateTime>(exposureStartTime.Value.AddSeconds(1));
            downloadPercent = new SmartHandler<int>(0);
            fastModeFPS = new ThreadSafeSmartHandler<double>(timing);

            imageGenerated = new SmartFunction<IRawImage>();
            cameraPixelList = new PixelList();

            name = new SmartHandler<string>(string.Empty);
            serialNumber = new SmartHandler<string>(string.Empty);
            protocol = new SmartHandler<int>(0);
            nPixelsX = new SmartHandler<int>(0);
            nPixelsY = new SmartHandler<int>(0);
            pixelMicronsX = new SmartHandler<double>(0);
            pixelMicronsY = new SmartHandler<double>(0);
            ccdFlags = new SmartHandler<int>(0);
            cameraflags = new SmartHandler<int>(0);
            description = new SmartHandler<string>(string.Empty);
            manufacturer = new SmartHandler<string>(string.Empty);
            colourType = new SmartHandler<CameraColourType>(CameraColourType.Unknown);
            bayerOffsetX = new SmartHandler<int>(0);
            bayerOffsetY = new SmartHandler<int>(0);

            // The enum is fully qualified because inside this class the plain name BinningMode
            // refers to the BinningMode property, not the type.
            binningMode = new SmartHandler<BinningMode>(Ixsalin.Image.BinningMode.Normal);
            // Linear allows every whole bin factor from 1 to 16 on each axis. Any other range
            // allows only powers of two up to 8.
            if (BinningRange == BinningRange.Linear)
            {
                xBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);
                yBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);

            }
            else
            {
                xBin = SmartRangeInt.CreateList(new[] { 1, 2, 4, 8 });
                yBin = SmartRangeInt.CreateList(new[] { 1, 2, 4, 8 });
            }
            subframe = new Subframe();
            colourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);

            // An empty options object is used so Gain and Offset have something to read before a
            // subclass supplies real options.
            cameraSpecificOptions = CameraSpecificOptionsEmpty.Empty;

            // Null here means no filter or temperature value is known yet.
            filter = new SmartHandler<ushort?>(default(ushort?));
            setTemp = new SmartHandler<double?>(default(double?));
            ccdTemp = new SmartHandler<double?>(default(double?));
        }

        #endregion

        #region handlers

        private void OnConnect()
        {
        }


        protected virtual void DoConnect()
        {
        }

        private void OnDisconnect()
        {
        }


        protected virtual void DoDisconnect()
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// This replaces the options used by Gain and Offset. There is no null check, so passing
        /// null makes later reads of Gain or Offset throw.
        /// </summary>
        protected void SetCameraSpecificOptions(ICameraSpecificOptions cameraSpecificOptions)
        {
            this.cameraSpecificOptions = cameraSpecificOptions;
        }

        /// <summary>
        /// Builds a new list on each call, independent of the ExposureTime range. It starts with
        /// seven fixed values from 0.001 to 1. A running total then grows in fixed steps: 18 steps
        /// of 0.5 reach 10, 10 steps of 1 reach 20, 6 steps of 5 reach 50, and 7 steps of 10 reach
        /// 120. The bulb steps follow. The total is 67 entries.
        /// </summary>
        public IArray<double> GetExposureTimes()
        {
            var times = new SimpleArray<double>();
            times.Add(0.001, true);
            times.Add(0.005, true);
            times.Add(0.01, true);
            times.Add(0.05, true);
            times.Add(0.1, true);
            times.Add(0.5, true);
            times.Add(1, true);

            // Every increment is a multiple of 0.5, so it is exact in binary floating point.
            // Repeated addition therefore produces no rounding drift, for example 10 rather than
            // 9.999….
            var acc = 1.0;
            for (var i = 0; i < 18; i++)
            {
                acc += 0.5;
                times.Add(acc, true);
            }
            for (var i = 0; i < 10; i++)
            {
                acc += 1;
                times.Add(acc, true);
            }
            for (var i = 0; i < 6; i++)
            {
                acc += 5;
                times.Add(acc, true);
            }
            for (var i = 0; i < 7; i++)
            {
                acc += 10;
                times.Add(acc, true);
            }

            //add bulb definitions

            for (var i = 0; i < 9; i++)
            {
                acc += 20;
                times.Add(acc, true);
            }
            for (var i = 0; i < 10; i++)
            {
                acc += 30;
                times.Add(acc, true);
            }

            return times;
        }

        public void SetImagePixelList(IPixelListEditor pixels)
        {
            imagePixelList = pixels;
        }

        public void SetImageTrigger(IImageTrigger trigger)
        {
            externalTrigger = trigger;
        }

        /// <summary>
        /// Listener notification runs inside a FireImage performance section, so time spent in
        /// ImageGenerated handlers is measured under that section.
        /// </summary>
        protected void FireImageGenerated(IRawImage image)
        {
            App.TimeAction(IxsalinImagePerformanceSections.FireImage,
                () => imageGenerated.FireUpdated(image));
        }

        #endregion

        #region public properties

        public IDeviceConnection Connection => deviceConnection;
        public ISmartHandler<CameraStatus> Status => status;

        public ISmartHandler<DateTime> ExposureStartTime => exposureStartTime;

        public ISmartHandler<DateTime> ExposureEndTime => exposureEndTime;

        public ISmartHandler<int> DownloadPercent => downloadPercent;

        public ISmartHandler<double> FastModeFPS => fastModeFPS;


        public ISmartHandler<string> Name => name;

        public ISmartHandler<string> SerialNumber => serialNumber;

        public ISmartHandler<int> Protocol => protocol;

        public ISmartHandler<int> NmrPixelsX => nPixelsX;

        public ISmartHandler<int> NmrPixelsY => nPixelsY;

        public ISmartHandler<double> PixelMicronsX => pixelMicronsX;

        public ISmartHandler<double> PixelMicronsY => pixelMicronsY;

        public ISmartHandler<int> CCDFlags => ccdFlags;

        public ISmartHandler<int> Cameraflags => cameraflags;

        public ISmartHandler<string> Description => description;

        public ISmartHandler<string> Manufacturer => manufacturer;

        public ISmartHandler<CameraColourType> ColourType => colourType;

        public ISmartHandler<int> BayerOffsetX => bayerOffsetX;

        public ISmartHandler<int> BayerOffsetY => bayerOffsetY;


        /// <summary>
        /// Exposure mode, binning mode, colour mode, filter and both temperatures are exposed as
        /// settable. Descriptive values such as name and pixel size are exposed through read-only
        /// interfaces.
        /// </summary>
        public ISetableSmartHandler<CameraExposureMode> ExposureMode => exposureMode;

        public ISmartRangeTimeSpan ExposureTime => exposureTime;

        public ISetableSmartHandler<BinningMode> BinningMode => binningMode;

        public ISmartRangeInt XBin => xBin;

        public ISmartRangeInt YBin => yBin;

        public ISubframe Subframe => subframe;

        public ISetableSmartHandler<CameraColourMode> ColourMode => colourMode;


        /// <summary>
        /// This reads through whichever options object is current at the time. A caller that kept
        /// the handler from before SetCameraSpecificOptions still holds the handler from the
        /// previous options object.
        /// </summary>
        public ISmartHandler<ushort?> Gain => cameraSpecificOptions.Gain;

        public ISmartHandler<ushort?> Offset => cameraSpecificOptions.Offset;

        public ISetableSmartHandler<ushort?> Filter => filter;

        public ISetableSmartHandler<double?> SetTemp => setTemp;

        public ISetableSmartHandler<double?> CCDTemp => ccdTemp;


        public ISmartFunction<IRawImage> ImageGenerated => imageGenerated;

        #endregion

        /// <summary>
        /// Returns the Name value, which is an empty string until a subclass sets it.
        /// </summary>
        public override string ToString()
        {
            return Name.Value;
        }
    }
}
