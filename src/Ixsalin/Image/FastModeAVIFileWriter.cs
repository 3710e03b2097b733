/*
 * Writes streamed camera frames into a single AVI file on a background thread. AddImage copies
 * each frame from a native pointer into a shared buffer under padlock. The thread, woken by
 * StartStreaming, takes a snapshot of the buffer only when a new frame has arrived, converts it
 * with BitmapCreator and hands the bytes to the creator. A frame that arrives before the previous
 * one is taken overwrites it, so only the newest is written. Reaching maxFrames turns the camera
 * off, and once writing stops the thread closes the file and waits for the next StartStreaming.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeAVIFileWriter : BaseListener, IFastModeFileWriter
    {
        private Thread thread;
        private AutoResetEvent are;
        private object padlock;

        private IAVICreator creator;

        private bool isShutdown;
        private bool isWriting;

        private BitmapCreator bmc;
        private ushort[] tempResult;
        private ushort[] intermediate;

        private int maxFrames;
        private int numWritten;
        private int numAdded;

        private int width;
        private int height;

        private SmartHandler<FastModeTempFileWriterState> state;
        private ThreadSafeProgress progress;

        private ICamera2 camera;

        public FastModeAVIFileWriter(ITimingHelper timing, IAVICreator creator)
        {
            this.creator = creator;

            isShutdown = false;
            are = new AutoResetEvent(false);
            padlock = new object();
            isWriting = false;
            bmc = new BitmapCreator();

            state = new SmartHandler<FastModeTempFileWriterState>(FastModeTempFileWriterState.Idle);
            progress = new ThreadSafeProgress(timing);

            thread = new Thread(Thread_Main);
            thread.Start();
        }

        /// <summary>
        /// The flag is set before the signal so that the thread, released from WaitOne, sees it and
        /// exits.
        /// </summary>
        protected override void DoShutdown()
        {
            isShutdown = true;
            are.Set();
        }

        private void Thread_Main()
        {
            while (!isShutdown)
            {
                // Blocks until StartStreaming or DoShutdown signals.
                are.WaitOne();
                if (isShutdown)
                    return;

                bool innerLoop = false;
                // Repeats without blocking until writing stops, either at the frame limit or
                // through StopStreaming.
                while (!innerLoop)
                {
                    lock (padlock)
                    {
                        if (numAdded > 0)
                        {
                            // A fresh copy lets AddImage keep overwriting tempResult while this
                            // frame is encoded outside the lock. Resetting numAdded means the same
                            // frame is not written twice.
                            intermediate = new ushort[tempResult.Length];
                            tempResult.CopyTo(intermediate, 0);
                            numAdded = 0;
                        }
                    }

                    if (isWriting)
                    {
                        // At the limit the flag is cleared and the camera is stopped. The continue
                        // goes round again so that the branch below closes the file.
                        if (numWritten >= maxFrames)
                        {
                            isWriting = false;
                            camera.StartStopImage.Off.Perform();
                            continue;
                        }

                        if (intermediate != null)
                        {
                            // Width, height and Bayer offsets are read from the camera again for
                            // each frame, and the data is always treated as mono.
                            bmc.SetFrom(intermediate, ImageType.Mono, camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value);
    
                            creator.WriteFrame(bmc.Bytes);

                            numWritten++;

                            intermediate = null;

                            // For example, 50 frames written of a 200-frame limit reports 25
                            // percent.
                            progress.UpdatePercent(numWritten, maxFrames);
                        }
                    }

                    // Reached both after the limit and after StopStreaming. It closes the file and
                    // resets the counters for the next run.
                    if (!isWriting)
                    {
                        numWritten = 0;
                        intermediate = null;
                        creator.Close();

                        innerLoop = true;
                    }
                }
            }
        }

        #region IFastModeFileWriter Members

        public void AddImage(IntPtr pointer)
        {
            // Frames arriving before StartStreaming, or after writing stops, are dropped without
            // taking the lock.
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
            // isWriting is set once the buffer exists, so an early frame is ignored.

            maxFrames = nMaxImage;

            this.camera = camera;

            this.width = camera.Subframe.Width.Value.Value;
            this.height = camera.Subframe.Height.Value.Value;

            string full = System.IO.Path.Combine(filepath, filename + ".avi");
            // The file is named filename plus ".avi" inside filepath and uses the current subframe
            // size.
            creator.Open(full, width, height, 1);

            lock (padlock)
            {
                // Allocated under the lock so that AddImage never copies into a buffer that is
                // being replaced.
                tempResult = new ushort[nPixel];
                numAdded = 0;
            }
            isWriting = true;

            state.Value = FastModeTempFileWriterState.Streaming;

            // Wakes the thread so it enters its write loop.
            are.Set();
        }

        public void StopStreaming()
        {
            // Only clears the flag. The thread notices it, closes the file and goes back to
            // waiting.
            isWriting = false;

            state.Value = FastModeTempFileWriterState.Idle;
        }

        public IProgress Progress { get { return progress; } }

        public ISmartHandler<FastModeTempFileWriterState> State
        {
            get { return state; }
        }

        #endregion
    }
}
