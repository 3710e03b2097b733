/*
 * Writes streamed camera frames into one SER file on a background thread. AddImage copies each
 * frame from a native pointer into a shared buffer under padlock. The thread, woken by
 * StartStreaming, snapshots the buffer whenever a new frame has arrived and passes it to
 * SERCreator. A frame that arrives before the previous one is taken replaces it. At maxFrames the
 * camera is turned off, and when writing stops the creator is closed with the number of frames
 * actually written.
 */
using System;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FastModeSERFileWriter : BaseListener, IFastModeFileWriter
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

        private int width;
        private int height;

        private ICamera2 camera;

        /// <summary>
        /// Created once here and reused: opened on each StartStreaming and closed by the thread
        /// when the run ends.
        /// </summary>
        private SERCreator creator;

        private SmartHandler<FastModeTempFileWriterState> state;
        private ThreadSafeProgress progress;

        public FastModeSERFileWriter(ITimingHelper timing)
        {
            creator = new SERCreator();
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
                        if (numAdded > 0)
                        {
                            // Copying under the lock lets AddImage overwrite tempResult while this
                            // frame is written.
                            intermediate = new ushort[tempResult.Length];
                            tempResult.CopyTo(intermediate, 0);
                            numAdded = 0;
                        }
                    }

                    if (isWriting)
                    {
                        if (numWritten >= maxFrames)
                        {
                            // At the limit the camera is stopped, and the continue lets the branch
                            // below close the file.
                            isWriting = false;
                            camera.StartStopImage.Off.Perform();
                            continue;
                        }

                        if (intermediate != null)
                        {
                            // A frame the creator fails to write is discarded without being
                            // counted, so both the limit and the count passed to Close reflect
                            // only stored frames.
                            if (creator.WriteFrame(intermediate))
                                numWritten++;

                            intermediate = null;

                            progress.UpdatePercent(numWritten, maxFrames);
                        }
                    }

                    if (!isWriting)
                    {
                        // Close needs the final count, so it runs before numWritten is reset.
                        creator.Close(numWritten);
                        numWritten = 0;
                        intermediate = null;
                        innerLoop = true;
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
            string full = System.IO.Path.Combine(filepath, filename + ".ser");

            this.width = camera.Subframe.Width.Value.Value;
            this.height = camera.Subframe.Height.Value.Value;
            this.camera = camera;
            maxFrames = nMaxImage;
            // Opens filename plus ".ser" in filepath with the subframe size and the planned frame
            // count.
            creator.Open(full, width, height, camera, nMaxImage);

            lock (padlock)
            {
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
            // Only clears the flag. The thread sees it, closes the file with its count and waits
            // again.
            isWriting = false;

            state.Value = FastModeTempFileWriterState.Idle;
        }

        public IProgress Progress { get { return progress; } }

        public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }

        #endregion
    }
}
