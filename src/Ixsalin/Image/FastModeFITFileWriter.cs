/*
 * Saves streamed camera frames as a numbered series of FITS files on a background thread. AddImage
 * copies each frame from a native pointer into a shared buffer under padlock. The thread, woken by
 * StartStreaming, snapshots the buffer whenever a new frame has arrived and saves it with a header
 * built from image details captured at start. A frame that arrives before the previous one is
 * taken replaces it. When maxFrames is reached the camera is turned off, and when writing stops
 * the counters reset and the thread waits again.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeFITFileWriter : BaseListener, IFastModeFileWriter
    {
        private Thread thread;
        private AutoResetEvent are;
        private object padlock;

        private bool isShutdown;
        private bool isWriting;

        private ushort[] tempResult;
        private ushort[] intermediate;

        private int maxFrames;
        private int numWritten;
        private int numAdded;

        /// <summary>
        /// Captured once in StartStreaming and reused for every frame, with only DateObs changed
        /// per frame.
        /// </summary>
        private ImageDetails imageDetails;

        private int width;
        private int height;
       
        /// <summary>
        /// Suffix of the next file name; it restarts at 0 for each run.
        /// </summary>
        private int fitNum;
        private FITSHeader fitsHeader;

        private string filename;
        private string filepath;

        private ICamera2 camera;

        private SmartHandler<FastModeTempFileWriterState> state;
        private ThreadSafeProgress progress;

        public FastModeFITFileWriter(ITimingHelper timing)
        {
            isShutdown = false;
            are = new AutoResetEvent(false);
            padlock = new object();
            isWriting = false;

            state = new SmartHandler<FastModeTempFileWriterState>(FastModeTempFileWriterState.Idle);
            progress = new ThreadSafeProgress(timing);

            thread = new Thread(Thread_Main);
            thread.Start();
        }

        protected override void DoShutdown()
        {
            isShutdown = true;
            are.Set();
        }

        private void Thread_Main()
        {
            while (!isShutdown)
            {
                are.WaitOne();
                if (isShutdown)
                    return;

                bool innerLoop = false;
                while (!innerLoop)
                {
                    lock (padlock)
                    {
                        // Copies only when AddImage has stored a frame since the last copy. The
                        // copy is what gets saved, so tempResult can be overwritten during the
                        // save.
                        if (numAdded > 0)
                        {
                            intermediate = new ushort[tempResult.Length];
                            tempResult.CopyTo(intermediate, 0);
                            numAdded = 0;
                        }
                    }

                    if (isWriting)
                    {
                        // At the limit the camera is stopped, and the continue lets the branch
                        // below end the run.
                        if (numWritten >= maxFrames)
                        {
                            isWriting = false;
                            camera.StartStopImage.Off.Perform();
                            continue;
                        }

                        if (intermediate != null)
                        {
                            // The observation time is when the frame is written, not when it was
                            // captured.
                            imageDetails.DateObs = DateTime.Now;
                            //file writer needs a copy as we may be still trying to read from it from any thread that may be waiting

                            fitsHeader = new FITSHeader(imageDetails, camera.ColourType.Value == CameraColourType.Colour);

                            // For a filename of "run", the frames are saved as run0.fit, run1.fit
                            // and so on in filepath.
                            FITSParser.SaveFitsFile(System.IO.Path.Combine(filepath, string.Format("{0}{1}.fit", filename, fitNum)), fitsHeader, intermediate, false);
                        
                            fitNum++;

                            numWritten++;

                            intermediate = null;

                            progress.UpdatePercent(numWritten, maxFrames);
                        }
                    }

                    // Reached after the limit or after StopStreaming. Resetting fitNum makes the
                    // next run number its files from 0 again.
                    if (!isWriting)
                    {
                        numWritten = 0;
                        intermediate = null;
                        innerLoop = true;
                        fitNum = 0;
                    }
                }
            }
        }

        #region IFastModeFileWriter Members

        public void AddImage(IntPtr pointer)
        {
            if (!isWriting)
                return;

            lock (padlock)
            {
            using (var p1 = new SafeUShortPointerIntPtr(pointer, 0))
            {
                using (IUShortPointer p2 = new SafeUShortPointer(tempResult, 0))
                {
                    // Copies width*height values into tempResult, which is sized to nPixel, so
                    // nPixel must be at least width*height.
                    MemoryHelper.Copy(p1, p2, width * height); //could memcpy but this should be safe
                }    
            }

            numAdded++;
            }
        }

        public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            // The flag goes up only after the buffer and details exist, so an early frame is
            // ignored.

            maxFrames = nMaxImage;

            this.camera = camera;

            this.width = camera.Subframe.Width.Value.Value;
            this.height = camera.Subframe.Height.Value.Value;
            this.filename = filename;
            this.filepath = filepath;
            // Subframe position and size, binning, pixel size, exposure and Bayer offsets are
            // taken now, so camera changes made during the run do not reach the headers.
            this.imageDetails = new ImageDetails(camera.Subframe.X.Value.Value, camera.Subframe.Y.Value.Value,
               width, height, camera.XBin.Value.Value, camera.YBin.Value.Value, camera.PixelMicronsX.Value, camera.PixelMicronsY.Value,
               camera.ExposureTime.Value.Value, DateTime.Now,
               camera.BayerOffsetX.Value,
               camera.BayerOffsetY.Value,
               null, null, null, null, null);

            lock (padlock)
            {
                tempResult = new ushort[nPixel];
                numAdded = 0;
            }

            // Raised only after the buffer and details exist, so AddImage never runs against the
            // previous run's buffer size.
            isWriting = true;

            state.Value = FastModeTempFileWriterState.Streaming;

            // Wakes the thread so it enters its write loop.
            are.Set();
        }

        public void StopStreaming()
        {
            // Only clears the flag. The thread sees it, resets the counters and goes back to
            // waiting.
            isWriting = false;
            state.Value = FastModeTempFileWriterState.Idle;
        }

        public IProgress Progress { get { return progress; } }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }

        #endregion
    }
}
