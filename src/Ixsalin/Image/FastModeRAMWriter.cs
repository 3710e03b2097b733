/*
 * Captures a burst of camera frames into memory and then writes them out on a background thread,
 * either as one FIT file per frame or as a single SER file built by SERCreator. Each writer runs
 * the same cycle: StartStreaming sizes the buffers and enters Streaming, AddImage copies each
 * frame into the next buffer slot, and reaching the frame limit (or StopStreaming(true)) switches
 * to Decoding and signals the decode thread. That thread holds the shared lock while it writes
 * every captured frame, then returns the state to Idle. FastModeRAMWriterHolder forwards calls to
 * whichever writer was last given to Set, while its progress, state and cancel objects stay the
 * same across swaps.
 */
using System;
using System.Threading;
using System.Diagnostics;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Keeps each frame as raw bytes in RAM along with its capture time, and saves one FIT file per
    /// frame, with each file's DateObs set to that frame's capture time.
    /// </summary>
    class FastModeFITRAMWriter : BaseListener, IFastModeRAMWriter
    {
        #region Properties

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }
        public ISmartAction CancelDecode { get; private set; }
        public IProgress StreamProgress { get { return streamProgress; } }
        public IProgress DecodeProgress { get { return decodeProgress; } }

        #endregion

        #region Fields

        /// <summary>
        /// Staging array that takes the copy from the unmanaged frame pointer before it is copied
        /// into a buffer slot.
        /// </summary>
        private byte[] tempBytes;
        private ushort[] tempResult;
        /// <summary>
        /// Byte count of one frame in the current run (two bytes per pixel); it can be smaller than
        /// the scratch arrays.
        /// </summary>
        private int nTempByte;
        /// <summary>
        /// One byte array per frame slot, indexed by nTempImages; slots are kept between runs and
        /// reused.
        /// </summary>
        private SimpleArray<byte[]> tempBuffer;
        /// <summary>
        /// Milliseconds from the start of streaming to each frame's arrival, in capture order, so
        /// entry i belongs to tempBuffer[i].
        /// </summary>
        private SimpleArray<long> timeOffsets;

        /// <summary>
        /// Shared by AddImage, StartStreaming and the decode thread, so frames are never copied
        /// while a decode is writing them.
        /// </summary>
        private object padlock;
        private ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
        
        private int nTempImages;
        private int nTempImagesMax;
        private ThreadSafeProgress streamProgress;
        private ThreadSafeProgress decodeProgress;
        private Thread decodeThread;
        private AutoResetEvent decodeARE;
        private bool isDecodeThreadFinished;
        /// <summary>
        /// Set through CancelDecode and read by the decode loop before each frame; Decode clears it
        /// at the start of every decode.
        /// </summary>
        private bool cancelDecode;

        private ICamera2 camera;
        private string filepath;
        private string filename;
        private Stopwatch offsetSW;
        private FITSHeader fitsHeader;
        private DateTime start;
        private SmartHandler<ushort[]> decodedImage;

        #endregion

        #region Constructor

        /// <summary>
        /// The decode thread starts here and blocks on decodeARE until Decode or DoShutdown signals
        /// it.
        /// </summary>
        public FastModeFITRAMWriter(
            ITimingHelper timing)
        {
            padlock = new object();
            state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
            CancelDecode = new SmartAction(() => cancelDecode = true);

            nTempImages = 0;
            nTempImagesMax = 0;
            offsetSW = new Stopwatch();
            streamProgress = new ThreadSafeProgress(timing);
            decodeProgress = new ThreadSafeProgress(timing);
            decodedImage = new SmartHandler<ushort[]>();

            isDecodeThreadFinished = false;
            decodeARE = new AutoResetEvent(false);
            decodeThread = new Thread(Thread_DecodeMain);
            decodeThread.Start();
            tempBuffer = new SimpleArray<byte[]>();
            timeOffsets = new SimpleArray<long>();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The flag is set before signalling, so the woken thread sees it and leaves its loop
        /// instead of going back to wait.
        /// </summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            
            isDecodeThreadFinished = true;
            decodeARE.Set();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing unless the writer is Idle, so a call made during streaming or decoding is
        /// ignored.
        /// </summary>
        public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            if (state.Value != FastModeTempFileWriterState.Idle)
                return;

            this.camera = camera;
            this.filepath = filepath;
            this.filename = filename;

            // Forces Idle and resets the offset stopwatch; the restart on the next line has to
            // come after this so offsets count from now.
            StopStreaming(false);
            offsetSW.Restart();
            start = DateTime.Now;
            lock(padlock)
            {
                SetupArrays(nPixel);
                // If any kept slot is shorter than the new frame, every slot is dropped and
                // rebuilt below. For example, slots from a 1000-pixel run hold 2000 bytes, so a
                // 1500-pixel run (3000 bytes) clears them.
                for (int i = 0; i < tempBuffer.Count; ++i)
                    if (tempBuffer[i].Length < nPixel * 2)
                    {
                        tempBuffer.Clear();
                        break;
                    }

                // initialize values
                nTempImages = 0;
                // AddImage compares the captured count with this limit to decide when streaming
                // ends.
                nTempImagesMax = maxImages;
                timeOffsets.Clear();
                streamProgress.Start();

                state.Value = FastModeTempFileWriterState.Streaming;
            }

            // The buffer is cleared above if any array is too small, then grows as needed. Arrays
            // left from an earlier larger run are reused, and each array keeps the size it was
            // created with.
            if (maxImages > tempBuffer.Count)
            {
                // For example, with 20 slots kept and maxImages of 50, 30 new slots of nPixel * 2
                // bytes are added.
                var newImages = maxImages - tempBuffer.Count;
                for (int i = 0; i < newImages; ++i)
                    tempBuffer.Add(new byte[nPixel * 2]);
            }
        }


        /// <summary>
        /// With decode true, this acts only while Streaming; with false it sets Idle whatever the
        /// current state. Either way, the offset stopwatch is reset.
        /// </summary>
        public void StopStreaming(bool decode)
        {
            offsetSW.Reset();
            if (decode)
            {
                if (state.Value == FastModeTempFileWriterState.Streaming)
                    Decode();
            }
            else
                state.Value = FastModeTempFileWriterState.Idle;
        }

        /// <summary>
        /// Frames that arrive in any state other than Streaming are dropped without being copied.
        /// </summary>
        public void AddImage(IntPtr imagePointer)
        {
            if (state.Value != FastModeTempFileWriterState.Streaming)
                return;

            lock (padlock)
            {
                // use unmananged memory copy rather than Marshal because it is much quicker
                using (IBytePointer source = new SafeBytePointerIntPtr(imagePointer, 0))
                using (IBytePointer dest = new SafeBytePointer(tempBytes))
                    MemoryHelper.Copy(source, dest, nTempByte);

                // add to the temporary buffer
                Array.Copy(tempBytes, tempBuffer[nTempImages], nTempByte);
                // Offsets are taken from a stopwatch restarted in StartStreaming, so each frame's
                // time is relative to the start of streaming. During decode they are added to the
                // stream start time to give each FITS file its DateObs.
                timeOffsets.Add(offsetSW.ElapsedMilliseconds);

                // handle the next image or complete the streaming
                if (++nTempImages >= nTempImagesMax)
                {
                    streamProgress.Complete();
                    camera.StartStopImage.Off.Perform();
                    Decode();
                }
                else
                    streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
            }
        }

        /// <summary>
        /// The state is set before the event is signalled because the decode thread skips its work
        /// unless it finds Decoding.
        /// </summary>
        private void Decode()
        {
            decodeProgress.Start();
            cancelDecode = false;

            state.Value = FastModeTempFileWriterState.Decoding;
            decodeARE.Set();
        }

        /// <summary>
        /// Each wake-up handles at most one decode. A signal that arrives when the state is not
        /// Decoding is used up without any work being done.
        /// </summary>
        private void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    break;

                // The lock is held for the whole write, so AddImage blocks until the last file is
                // saved.
                lock (padlock)
                {
                    // don't proceed unless we are in the state when we have previously finished reading
                    if (state.Value != FastModeTempFileWriterState.Decoding)
                        continue;

                    // DateObs is measured from the stream start time. For example, with a stream
                    // start of 12:00:00.000 and an offset of 250 ms, the frame gets 12:00:00.250.
                    var img = new ImageDetails(
                        camera.Subframe.X.Value.Value, 
                        camera.Subframe.Y.Value.Value,
                        camera.Subframe.Width.Value.Value, 
                        camera.Subframe.Height.Value.Value,
                        camera.XBin.Value.Value, 
                        camera.YBin.Value.Value,
                        camera.PixelMicronsX.Value, 
                        camera.PixelMicronsY.Value,
                        camera.ExposureTime.Value.Value, 
                        DateTime.Now,
                        camera.BayerOffsetX.Value, 
                        camera.BayerOffsetY.Value);
                    // One header is built from the camera's current subframe, binning, pixel size
                    // and exposure, then reused for every frame; only DateObs changes per frame.
                    fitsHeader = new FITSHeader(img, camera.ColourType.Value == CameraColourType.Colour, false);
                    if (state.Value != FastModeTempFileWriterState.Decoding)
                        continue;

                    int nWritten = 0;
                    try
                    {
                        // nTempImages counts the frames actually captured, which is fewer than the
                        // limit when streaming was stopped early.
                        for(int i = 0; i < nTempImages; ++i)
                        {
                            // On cancel the remaining frames are not written, but the finally
                            // block still resets the progress and state.
                            if (cancelDecode)
                                break;

                            // create the result array
                            using (IBytePointer source = new SafeBytePointer(tempBuffer[i]))
                            using (IBytePointer dest = new SafeBytePointer(tempResult))
                                MemoryHelper.Copy(source, dest, nTempByte);
                            // The count starts at 0, so the last update reports (n-1)/n; Complete
                            // in the finally block marks the end.
                            decodeProgress.UpdatePercent(i, nTempImages);

                            // write it to disk
                            fitsHeader.DateObs = start.AddMilliseconds(timeOffsets[i]);
                            // Names come from the written count, so a filename of "run" gives
                            // run0.fit, run1.fit and so on inside filepath.
                            FITSParser.SaveFitsFile(
                                string.Format(@"{0}\{1}{2}.fit", filepath, filename, nWritten), 
                                fitsHeader,
                                tempResult, 
                                false);

                            ++nWritten;
                        }
                    }
                    catch(Exception x)
                    {
                        // The error is traced rather than rethrown, so the decode thread keeps
                        // running and the finally block returns the writer to Idle.
                        Trace.TraceError(x.Message);
                    }
                    finally
                    {
                        // This runs after a normal finish, a cancel or an error, so the writer
                        // always comes back to Idle and the time offsets never carry over to the
                        // next run.
                        decodeProgress.Complete();
                        state.Value = FastModeTempFileWriterState.Idle;
                        timeOffsets.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// The scratch arrays are only replaced when a larger frame is needed. nTempByte always
        /// holds the byte count of the current frame.
        /// </summary>
        private void SetupArrays(int nPixel)
        {
            // For example, 1000 pixels gives 2000 bytes. A later 800-pixel run sets nTempByte to
            // 1600 but keeps the 2000-byte and 1000-element arrays.
            int nByte = 2 * nPixel;
            nTempByte = nByte;
            if (tempBytes != null && tempBytes.Length >= nByte)
                return;

            tempBytes = new byte[nByte];
            tempResult = new ushort[nPixel];
        }

        #endregion
    }

    /// <summary>
    /// Uses the same RAM capture cycle as the FIT writer but saves every frame into one SER file.
    /// SERCreator stamps each frame's time while writing it, so no capture offsets are kept here.
    /// </summary>
    public class FastModeSERRAMWriter : BaseListener, IFastModeRAMWriter
    {
        #region Properties

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }
        public ISmartAction CancelDecode { get; private set; }
        public IProgress StreamProgress { get { return streamProgress; } }
        public IProgress DecodeProgress { get { return decodeProgress; } }

        #endregion

        #region Fields

        /// <summary>
        /// Reused for every run; each decode opens a new file through it and closes that file
        /// again.
        /// </summary>
        private SERCreator creator;

        private byte[] tempBytes;
        private ushort[] tempResult;
        private SimpleArray<byte[]> tempBuffer;
        private int nTempByte;


        private object padlock;
        private ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
        
        private int nTempImages;
        private int nTempImagesMax;
        private ThreadSafeProgress streamProgress;
        private ThreadSafeProgress decodeProgress;
        private Thread decodeThread;
        private AutoResetEvent decodeARE;
        private bool isDecodeThreadFinished;
        private bool cancelDecode;

        private ICamera2 camera;
        private string filename;

        #endregion

        #region Constructor

        public FastModeSERRAMWriter(
            ITimingHelper timing)
        {
            padlock = new object();
            creator = new SERCreator();
            state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
            CancelDecode = new SmartAction(() => cancelDecode = true);

            nTempImages = 0;
            nTempImagesMax = 0;
            streamProgress = new ThreadSafeProgress(timing);
            decodeProgress = new ThreadSafeProgress(timing);

            isDecodeThreadFinished = false;
            decodeARE = new AutoResetEvent(false);
            decodeThread = new Thread(Thread_DecodeMain);
            decodeThread.Start();
            tempBuffer = new SimpleArray<byte[]>();
        }

        #endregion

        #region Overrides

        protected override void DoShutdown()
        {
            base.DoShutdown();
            
            isDecodeThreadFinished = true;
            decodeARE.Set();
        }

        #endregion

        #region Methods

        public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            if (state.Value != FastModeTempFileWriterState.Idle)
                return;

            this.camera = camera;
            // The full output path is built once here and used when the decode opens the SER file.
            this.filename = string.Format(@"{0}\{1}.ser", filepath, filename);

            StopStreaming(false);
            lock(padlock)
            {
                SetupArrays(nPixel);
                for (int i = 0; i < tempBuffer.Count; ++i)
                    if (tempBuffer[i].Length < nPixel * 2)
                    {
                        tempBuffer.Clear();
                        break;
                    }

                // initialize values
                nTempImages = 0;
                nTempImagesMax = maxImages;
                streamProgress.Start();

                state.Value = FastModeTempFileWriterState.Streaming;
            }

            if (maxImages > tempBuffer.Count)
            {
                var newImages = maxImages - tempBuffer.Count;
                for (int i = 0; i < newImages; ++i)
                    tempBuffer.Add(new byte[nPixel * 2]);
            }
        }

        /// <summary>
        /// Ignored unless Streaming, so calling it while Decoding neither stops the decode nor
        /// changes the state.
        /// </summary>
        public void StopStreaming(bool decode)
        {
            if (state.Value != FastModeTempFileWriterState.Streaming)
                return;

            if (decode)
                Decode();
            else
                state.Value = FastModeTempFileWriterState.Idle;
        }

        public void AddImage(IntPtr imagePointer)
        {
            if (state.Value != FastModeTempFileWriterState.Streaming)
                return;

            lock (padlock)
            {
                // use unmananged memory copy rather than Marshal because it is much quicker
                using (IBytePointer source = new SafeBytePointerIntPtr(imagePointer, 0))
                using (IBytePointer dest = new SafeBytePointer(tempBytes))
                    MemoryHelper.Copy(source, dest, nTempByte);

                // add to the temporary buffer
                Array.Copy(tempBytes, tempBuffer[nTempImages], nTempByte);

                // handle the next image or complete the streaming
                if (++nTempImages >= nTempImagesMax)
                {
                    streamProgress.Complete();
                    camera.StartStopImage.Off.Perform();
                    Decode();
                }
                else
                    streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
            }
        }

        private void Decode()
        {
            decodeProgress.Start();
            cancelDecode = false;

            state.Value = FastModeTempFileWriterState.Decoding;
            decodeARE.Set();
        }

        private void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    break;

                lock (padlock)
                {
                    // don't proceed unless we are in the state when we have previously finished reading
                    if (state.Value != FastModeTempFileWriterState.Decoding)
                        continue;

                    int nWritten = 0;
                    try
                    {
                        // The header's frame count is set to the full limit here; Close overwrites
                        // it when fewer frames are written.
                        creator.Open(filename, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera, nTempImagesMax);

                        for(int i = 0; i < nTempImages; ++i)
                        {
                            if (cancelDecode)
                                break;

                            // create the result array
                            using (IBytePointer source = new SafeBytePointer(tempBuffer[i]))
                            using (IBytePointer dest = new SafeBytePointer(tempResult))
                                MemoryHelper.Copy(source, dest, nTempByte);

                            // write it to disk
                            if (creator.WriteFrame(tempResult))
                                ++nWritten;
                            decodeProgress.UpdatePercent(i, nTempImages);
                        }
                    }
                    catch(Exception x)
                    {
                        Trace.TraceError(x.Message);
                    }
                    finally
                    {
                        // The true count is passed so the header matches the file after a cancel
                        // or an error.
                        creator.Close(nWritten);
                        decodeProgress.Complete();
                        state.Value = FastModeTempFileWriterState.Idle;
                    }
                }
            }
        }

        private void SetupArrays(int nPixel)
        {
            int nByte = 2 * nPixel;
            nTempByte = nByte;
            if (tempBytes != null && tempBytes.Length >= nByte)
                return;

            tempBytes = new byte[nByte];
            tempResult = new ushort[nPixel];
        }

        #endregion
    }


    /// <summary>
    /// Lets a caller keep one set of progress, state and cancel objects while the writer behind
    /// them is swapped or removed through Set.
    /// </summary>
    public class FastModeRAMWriterHolder : BaseHolder, IFastModeTempFileWriter
    {
        private SmartActionHolder cancelDecode;
        private ProgressHolder streamProgress;
        private ProgressHolder decodeProgress;
        private SmartHandlerHolder<FastModeTempFileWriterState> state;

        private IFastModeRAMWriter writer;

        public FastModeRAMWriterHolder()
            : base(false)
        {
            cancelDecode = new SmartActionHolder(null);
            streamProgress = new ProgressHolder();
            decodeProgress = new ProgressHolder();
            state = new SmartHandlerHolder<FastModeTempFileWriterState>();
        }
        
        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// Passing null detaches all four forwarded objects; otherwise they are linked to the new
        /// writer's.
        /// </summary>
        public void Set(IFastModeRAMWriter writer)
        {
            this.writer = writer;
            if (writer != null)
            {
                cancelDecode.SetAction(writer.CancelDecode);
                streamProgress.Set(writer.StreamProgress);
                decodeProgress.Set(writer.DecodeProgress);
                state.SetHandler(writer.State);
            }
            else
            {
                cancelDecode.Clear();
                streamProgress.Clear();
                decodeProgress.Clear();
                state.Clear();
            }
        }

        #region IFastModeTempFileWriter Methods

        /// <summary>
        /// Set must have supplied a writer first; with none, this call hits a null reference.
        /// </summary>
        public void AddImage(IntPtr pointer)
        {
            writer.AddImage(pointer);
        }

        public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            writer.StartStreaming(nMaxImage, nPixel, camera, filepath, filename);
        }

        public void StopStreaming(bool decode)
        {
            writer.StopStreaming(decode);
        }
        #endregion

        #region IFastModeTempFileWriter Properties

        public ISmartAction CancelDecode { get { return cancelDecode; } }

        public IProgress StreamProgress { get { return streamProgress; } }

        public IProgress DecodeProgress { get { return decodeProgress; } }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }

        #endregion
    }
}
