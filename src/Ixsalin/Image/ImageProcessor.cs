/*
 * Moves raw camera frames onto a worker thread that turns them into displayable images, and brings
 * the results back on a repeating timer. Update runs on the caller's side: it removes permanent
 * hot pixels from unbinned frames, auto-saves the frame, queues it for the worker and then saves
 * the details. The worker waits on an AutoResetEvent and takes pending commands under inPadlock.
 * It then builds a mono image or a debayered colour image and publishes it under outPadlock. Cycle
 * calls GetResults, which copies a changed image and the FWHM figures into the public handlers.
 */
using Ixsalin.Core;
using Performance = Ixsalin.Core.Performance;

using System;
using System.Diagnostics;
using System.Threading;

namespace Ixsalin.Image
{
    public class ImageProcessor : BaseTimeListener, IImageProcessor
    {
        private IAutoSaver autoSaver;
        private ImageProcessorThread imageProcessor;
        private FWHMMonitor fwhmMonitor;

        /// <summary>
        /// Latest published image; it is set only from Cycle, never directly by the worker.
        /// </summary>
        private SmartHandler<IImage?> image;

        public ImageProcessor(ITimingHelper timing, IAutoSaver autoSaver, ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> exposureSpeed, IIxsalinMemoryMappedFileFactory? memoryMappedFileFactory = null)
            :base(timing)
        {
            this.autoSaver = autoSaver;

            image = new SmartHandler<IImage?>();
            fwhmMonitor = new FWHMMonitor();
            Settings = new ImageProcessorSettings();

            imageProcessor = AddChild(new ImageProcessorThread(timing, exposureSpeed, memoryMappedFileFactory));
            
            // Results reach Image only through this repeating Cycle.
            AddRepeat(Cycle, "DuskImageProcessor-Cycle");
        }

        private void Cycle()
        {
            imageProcessor.GetResults(image, fwhmMonitor);
        }

        /// <summary>
        /// Hot pixels are removed first, so the auto-saved frame and the frame queued for
        /// processing both come after removal. SaveDetails runs after the frame is queued.
        /// </summary>
        public void Update(IRawImage rawImage)
        {
            RemovePermanentHotPixels(rawImage);
            autoSaver.SaveImage(rawImage.Details, rawImage.Pixels, rawImage.Type == ImageType.Colour);
            imageProcessor.Update(rawImage, Settings);
            autoSaver.SaveDetails();
        }

        public void ResetFWHM()
        {
            imageProcessor.ResetFWHM();
        }

        /// <summary>
        /// Only 1x1 frames are corrected; with XBin 2 and YBin 1, for example, the method returns
        /// before touching the pixels.
        /// </summary>
        private static void RemovePermanentHotPixels(IRawImage rawImage)
        {
            if (rawImage.Details.XBin > 1 || rawImage.Details.YBin > 1)
                return;

            PermanentHotPixelRemover.App.RemoveHotPixels(rawImage, rawImage.HotPixels.Pixels);
        }

        public ISmartHandler<IImage?> Image => image;
        public IFWHMMonitor FWHMMonitor => fwhmMonitor;
        public IImageProcessorSettings Settings { get; private set; }

        /// <summary>
        /// One worker thread is started in the constructor and runs until Shutdown. Input fields
        /// are guarded by inPadlock and output fields by outPadlock. The t_ fields hold the
        /// worker's own working state.
        /// </summary>
        private class ImageProcessorThread : IShutdown
        {
            // in
            private enum DuskImageProcessorCommands
            {
                Update,
                ResetFWHM
            }

            private Object inPadlock;
            /// <summary>
            /// Wakes the worker. Several Sets before a wait collapse into one wake; this works
            /// because each wake handles every command taken from the batch.
            /// </summary>
            private AutoResetEvent are;
            private bool isRunning;
            /// <summary>
            /// Holds the frame most recently passed to Update; a later Update replaces it before
            /// the worker takes it.
            /// </summary>
            private RawImageTransfer inImage;
            private ImageProcessorSettings inSettings;
            /// <summary>
            /// Commands added under inPadlock; the worker takes the whole batch with Switch.
            /// </summary>
            private SwitchList<DuskImageProcessorCommands> commands;

            private IRawImage t_RawImage;
            private IImage? t_Image;
            private ImageProcessorSettings t_Settings;
            private Debayer3 t_Debayer;
            private PixelList t_P1;
            private PixelList t_P2;
            private PixelList t_P3;
            
            // out
            private Object outPadlock;
            private ImageTransfer outImage;
            private FWHMMonitor outFWHMMonitor;

            // thread monitors
            private ImageQualityEvaluator t_QualityEvaluator;
            private FWHMCalculator t_FWHMCalculator;
            private FWHMMonitor t_FWHMMonitor;
            /// <summary>
            /// True while the worker is building an image.
            /// </summary>
            private ThreadSafeSmartHandler<bool> isProcessing;
            /// <summary>
            /// False from the moment Update stores a frame until the worker copies it out under
            /// inPadlock.
            /// </summary>
            private ThreadSafeSmartHandler<bool> canAddImage;

            private StarExtractorBasic starExtractor;

            private ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> exposureSpeed;

            private Stopwatch sw;

            public ImageProcessorThread(ITimingHelper timing, ICameraSpecificOption<CameraSpecificOptionsExposureSpeed> exposureSpeed, IIxsalinMemoryMappedFileFactory? memoryMappedFileFactory = null)
            {
                inPadlock = new Object();
                are = new AutoResetEvent(false);
                inImage = new RawImageTransfer(memoryMappedFileFactory);
                inSettings = new ImageProcessorSettings();
                t_Image = null;
                t_P1 = new PixelList();
                t_P2 = new PixelList();
                t_P3 = new PixelList();
                t_Debayer = new Debayer3(new HotPixelRemoverColourPreDebayer2Empty());
                t_Settings = new ImageProcessorSettings();
                t_QualityEvaluator = new ImageQualityEvaluator();
                t_QualityEvaluator.RejectionLevel = 100;
                t_FWHMCalculator = new FWHMCalculator();
                t_FWHMMonitor = new FWHMMonitor();

                outPadlock = new Object();
                outImage = new ImageTransfer(null);
                outFWHMMonitor = new FWHMMonitor();

                commands = new SwitchList<DuskImageProcessorCommands>();
                isProcessing = new ThreadSafeSmartHandler<bool>(timing, false);
                canAddImage = new ThreadSafeSmartHandler<bool>(timing, true);

                starExtractor = new StarExtractorBasic();

                this.exposureSpeed = exposureSpeed;

                // Set before the thread starts, so a Shutdown made at once is not undone by the
                // worker.
                isRunning = true;
                (new Thread(Thread_Main)).Start();

                sw = new Stopwatch();
                sw.Start();
            }

            public void Shutdown()
            {
                isRunning = false;
                are.Set();
            }

            /// <summary>
            /// Runs on the caller's thread. It stores the frame, a copy of the settings and the
            /// Update command under inPadlock. The event is set after the lock is released, so the
            /// woken worker can take the lock at once.
            /// </summary>
            public void Update(IRawImage image, IImageProcessorSettings settings)
            {
                lock (inPadlock)
                {
                    canAddImage.Value = false;

                    inImage.Set(image);
                    inSettings.SetFrom(settings);
                    commands.RemoveAndAdd(DuskImageProcessorCommands.Update);
                }
                sw.Restart();
                are.Set();
            }

            /// <summary>
            /// Queues a reset of the worker's FWHM monitor; the reset itself happens on the worker
            /// thread.
            /// </summary>
            public void ResetFWHM()
            {
                lock (inPadlock)
                {
                    commands.RemoveAndAdd(DuskImageProcessorCommands.ResetFWHM);
                }
                are.Set();
            }

            /// <summary>
            /// Shutdown clears isRunning and sets the event. The check after WaitOne stops that
            /// wake from processing more commands. Inside the lock, only the first Update in the
            /// batch copies the frame and settings and sets canAddImage back to true. The slow
            /// build then runs outside the lock, so Update callers are not blocked. Commands run in
            /// batch order, so a ResetFWHM after an Update clears the monitor only after that image
            /// is published.
            /// </summary>
            public void Thread_Main()
            {
                while (isRunning)
                {
                    are.WaitOne();

                    if (!isRunning)
                        return;

                    IArray<DuskImageProcessorCommands> t_Commands;
                    lock (inPadlock)
                    {
                        t_Commands = commands.Switch();
                        foreach (var c in t_Commands)
                        {
                            if (c == DuskImageProcessorCommands.Update)
                            {
                                t_RawImage = inImage.Get();
                                t_Settings.SetFrom(inSettings);
                                canAddImage.Value = true;
                                // One copy is enough because inImage holds a single frame.
                                break;
                            }
                        }
                    }

                    foreach (var c in t_Commands)
                    {
                        if (c == DuskImageProcessorCommands.Update)
                        {
                            isProcessing.SetTrue();
                            // The build is timed under the ImageStacker section. A null result
                            // from an unknown type is still published through SetImage.
                            SetImage(Performance.App.TimeFunction(IxsalinImagePerformanceSections.ImageStacker, Thread_DoUpdate));
                            isProcessing.SetFalse();
                        }
                        else if (c == DuskImageProcessorCommands.ResetFWHM)
                        {
                            t_FWHMMonitor.Reset();
                        }
                    }
                }
            }

            /// <summary>
            /// Mono frames are wrapped with no hot-pixel removal. Colour frames are debayered using
            /// the three reusable pixel buffers. Any other type gives null.
            /// </summary>
            private IImage? Thread_DoUpdate()
            {
                var sw = Stopwatch.StartNew();

                // do the image processing
                switch (t_RawImage.Type)
                {
                    case ImageType.Mono:
                        t_Image = new MonoImage(t_RawImage.Details, t_RawImage.Pixels, HotPixelRemoversMono.None);
                        break;
                    case ImageType.Colour:
                        t_Image = t_Debayer.CreateImage(t_RawImage.Details, t_RawImage.BinningInfo, t_RawImage.Pixels, t_P1, t_P2, t_P3);
                        break;
                    default:
                        return null;
                }
                return t_Image;
            }

            /// <summary>
            /// The image and the FWHM snapshot are published together under one lock, so GetResults
            /// sees both or neither.
            /// </summary>
            private void SetImage(IImage? image)
            {
                lock (outPadlock)
                {
                    outImage.Set(image);
                    outFWHMMonitor.CopyFrom(t_FWHMMonitor);
                }
            }

            /// <summary>
            /// Called from Cycle. outImage.Get reports whether a new image has arrived since the
            /// last call. Only then are the handler and the FWHM copy updated, and a full garbage
            /// collection is forced after the lock is released.
            /// </summary>
            public void GetResults(ISetableSmartHandler<IImage?> stackedImage, FWHMMonitor fwhmMonitor)
            {
                bool changed = false;
                lock (outPadlock)
                {
                    var image = outImage.Get(out changed);
                    if (changed)
                    {
                        stackedImage.Value = image;
                        fwhmMonitor.CopyFrom(outFWHMMonitor);
                    }
                }
                if (changed)
                {
                    GC.Collect();
                }
            }

            /// <summary>
            /// Returns the worker's live monitor rather than the copy published through GetResults.
            /// </summary>
            public IFWHMMonitor FWHMMonitor => t_FWHMMonitor;
            public ISmartHandler<bool> IsProcessing => isProcessing;
        }
    }
}
