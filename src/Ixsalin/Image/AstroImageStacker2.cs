/*
 * Stacks frames on a dedicated worker thread, so alignment and combining do not run on the
 * caller's thread. Update puts the raw frame and the settings into the worker's input slots under
 * inPadlock and queues a command. The worker wakes, takes the pending commands, builds a mono or
 * debayered colour image and runs the same accept, reject, align and combine logic as the
 * synchronous stacker on its own t_ fields. Results go into output slots under outPadlock, and
 * Cycle, registered through AddRepeat, pulls them into the owner's stacked image, stats and FWHM
 * monitor. Reset and Revert go through the same command list, so they run in order with updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;


namespace Ixsalin.Image
{
    public class AstroImageStacker2 : AstroImageStackerSettingsDetails, IAstroImageStacker
    {
        private readonly AstroImageStackerThread astroImageThread;
        private readonly SmartHandler<IImage> stackedImage;
        /// <summary>
        /// Owner-side stats and monitor, filled by GetResults; they lag the worker until a Cycle
        /// picks up a new result.
        /// </summary>
        private readonly ImageStackingStatsBasic stats;
        private readonly FWHMMonitor fwhmMonitor;

        public AstroImageStacker2(ITimingHelper timing, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
          : base(timing)
        {
            this.stackedImage = new SmartHandler<IImage>();
            // The worker is added as a child, and its thread is started in its own constructor.
            this.astroImageThread = this.AddChild<AstroImageStackerThread>(new AstroImageStackerThread(timing, memoryMappedFileFactory));
            this.stats = new ImageStackingStatsBasic();
            this.fwhmMonitor = new FWHMMonitor();
            // Cycle is registered with AddRepeat under this name; each run copies any newly
            // published result.
            this.AddRepeat(new Action(this.Cycle), "AstroImageStacker2-Cycle");
        }

        private void Cycle()
        {
            this.astroImageThread.GetResults((ISetableSmartHandler<IImage>)this.stackedImage, this.stats, this.fwhmMonitor);
        }

        public void Update(IRawImage image)
        {
            // Passes this object as the settings for the frame; the worker takes them in with
            // SetFrom under its input lock.
            this.astroImageThread.Update(image, (IAstroImageStackerSettingsDetails)this);
        }

        public ISmartAction RemoveImage => this.astroImageThread.RemoveImage;

        public ISmartAction ResetStacking => this.astroImageThread.ResetStacking;

        public ISmartHandler<IImage> StackedImage => this.stackedImage;

        public IImageStackingStats Stats => this.stats;

        public IFWHMMonitor FWHMMonitor => this.fwhmMonitor;

        public ISmartHandler<bool> CanAddImage => this.astroImageThread.CanAddImage;

        public ISmartHandler<bool> IsProcessing => this.astroImageThread.IsProcessing;

        private class AstroImageStackerThread : IxsalinThreadBase, IShutdown
        {
            /// <summary>
            /// Guards the input side: inImage, inSettings and commands, which both caller threads
            /// and the worker touch.
            /// </summary>
            private readonly object inPadlock;
            private RawImageTransfer inImage;
            private AstroImageStackerSettingsDetails inSettings;
            private readonly SwitchList<AstroImageStackerThread.AstroImageStackerCommands> commands;
            /// <summary>
            /// Fields prefixed t_ are used on the worker thread. t_RawImage and t_Settings are
            /// filled from the input side at the start of each batch.
            /// </summary>
            private IRawImage t_RawImage;
            private IImage t_Image;
            private IImage t_PrevImage;
            private AstroImageStackerSettingsDetails t_Settings;
            private Debayer3 t_Debayer;
            private PixelList t_P1;
            private PixelList t_P2;
            private PixelList t_P3;
            private HotPixelRemoverMonoAreaBased t_MonoHotPixelRemover;
            private IImage t_StackedImage;
            /// <summary>
            /// Guards the output side: outStackedImage, outStats and outFWHMMonitor, written by the
            /// worker and read by GetResults.
            /// </summary>
            private readonly object outPadlock;
            private ImageTransfer outStackedImage;
            private FWHMMonitor outFWHMMonitor;
            private ImageStackingStatsBasic outStats;
            private readonly IPixelListCombiner t_Combiner;
            private readonly IImageAlignCalculator t_AlignCalculator;
            private readonly ImageQualityEvaluator t_QualityEvaluator;
            private readonly FWHMCalculator t_FWHMCalculator;
            private readonly HotPixelRemoverStarBased t_HotPixelRemover;
            private int t_iImage;
            private readonly ImageStackingStats t_Stats;
            private readonly FWHMMonitor t_FWHMMonitor;
            private readonly ImagePixelListStack t_ImageStack;
            /// <summary>
            /// Flags written both on the caller side (Update, OnReset, OnRevert) and on the worker.
            /// </summary>
            private readonly ThreadSafeSmartHandler<bool> canRemoveImage;
            private readonly ThreadSafeSmartHandler<bool> canResetStacking;
            private readonly ThreadSafeSmartHandler<bool> canAddImage;
            private readonly ThreadSafeSmartHandler<bool> isProcessing;
            private readonly StarExtractorBasic starExtractor;

            public AstroImageStackerThread(ITimingHelper timing, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
              : base("AstroImageStackerThread", null)
            {
                this.inPadlock = new object();
                this.inImage = new RawImageTransfer(memoryMappedFileFactory);
                this.inSettings = new AstroImageStackerSettingsDetails((ITimingHelper)null);
                // The worker builds its own convex-hull aligner, with its own star extractor, and
                // a shift-and-rotate combiner, rather than taking them from the caller.
                this.t_AlignCalculator = (IImageAlignCalculator)new ImageAlignCalculatorConvexHull((IStarExtractor)new StarExtractorBasic());
                this.t_Combiner = (IPixelListCombiner)new PixelListCombinerShiftAndRotate();
                this.t_Image = null;
                this.t_Settings = new AstroImageStackerSettingsDetails((ITimingHelper)null);
                this.t_P1 = new PixelList();
                this.t_P2 = new PixelList();
                this.t_P3 = new PixelList();
                this.t_Debayer = new Debayer3((IHotPixelRemoverColourPreDebayer2)null);
                this.t_MonoHotPixelRemover = new HotPixelRemoverMonoAreaBased();
                this.t_QualityEvaluator = new ImageQualityEvaluator();
                this.t_QualityEvaluator.RejectionLevel = 100.0;
                this.t_FWHMCalculator = new FWHMCalculator();
                this.t_HotPixelRemover = new HotPixelRemoverStarBased();
                this.t_iImage = 0;
                this.t_Stats = new ImageStackingStats();
                this.t_FWHMMonitor = new FWHMMonitor();
                this.t_ImageStack = new ImagePixelListStack(this.t_Combiner, memoryMappedFileFactory);
                this.outPadlock = new object();
                this.outStackedImage = new ImageTransfer((IIxsalinMemoryMappedFileFactory)null);
                this.outStats = new ImageStackingStatsBasic();
                this.outFWHMMonitor = new FWHMMonitor();
                this.commands = new SwitchList<AstroImageStackerThread.AstroImageStackerCommands>();
                this.starExtractor = new StarExtractorBasic();
                this.canRemoveImage = new ThreadSafeSmartHandler<bool>(timing);
                this.canResetStacking = new ThreadSafeSmartHandler<bool>(timing);
                // canAddImage starts true and isProcessing false, so a first frame can be
                // submitted at once.
                this.canAddImage = new ThreadSafeSmartHandler<bool>(timing, true);
                this.isProcessing = new ThreadSafeSmartHandler<bool>(timing, false);
                this.ResetStacking = new SmartAction(new Action(this.OnReset), (ISmartHandler<bool>)this.canResetStacking);
                this.RemoveImage = new SmartAction(new Action(this.OnRevert), (ISmartHandler<bool>)this.canRemoveImage);
                // The thread is started last, after every field it reads has been set.
                this.Start(new Action(this.Thread_Main));
            }

            /// <summary>
            /// canAddImage goes false as the frame is handed over and back to true once the worker
            /// takes it. Update is queued with RemoveAndAdd, while Reset and Revert use Add.
            /// </summary>
            public void Update(IRawImage image, IAstroImageStackerSettingsDetails settings)
            {
                lock (this.inPadlock)
                {
                    this.canAddImage.Value = false;
                    this.inImage.Set(image);
                    this.inSettings.SetFrom(settings);
                    this.commands.RemoveAndAdd(AstroImageStackerThread.AstroImageStackerCommands.Update);
                }
                // The wake-up is signalled after the lock is released; Thread_Main waits for it on
                // AREWaitOne.
                this.ARESet();
            }

            /// <summary>
            /// Flags are cleared as soon as the reset is queued, so both actions are disabled
            /// before the worker runs it.
            /// </summary>
            public void OnReset()
            {
                lock (this.inPadlock)
                {
                    this.commands.Add(AstroImageStackerThread.AstroImageStackerCommands.Reset);
                    this.canRemoveImage.Value = false;
                    this.canResetStacking.Value = false;
                }
                this.ARESet();
            }

            /// <summary>
            /// Only removal is disabled here; reset stays available while the revert is queued.
            /// </summary>
            public void OnRevert()
            {
                lock (this.inPadlock)
                {
                    this.commands.Add(AstroImageStackerThread.AstroImageStackerCommands.Revert);
                    this.canRemoveImage.Value = false;
                }
                this.ARESet();
            }

            public void Thread_Main()
            {
                while (this.IsRunning)
                {
                    this.AREWaitOne();
                    // Checked again after waking, so a wake-up during shutdown ends the loop
                    // without running any commands.
                    if (!this.IsRunning)
                        return;
                    IArray<AstroImageStackerCommands> array;
                    lock (this.inPadlock)
                    {
                        // Switch hands over the pending commands as one batch. At the first Update
                        // in it, the input image and settings are copied into t_RawImage and
                        // t_Settings while still under the lock, and canAddImage is raised so the
                        // caller can submit the next frame while this one is processed.
                        array = (IArray<AstroImageStackerCommands>)this.commands.Switch();
                        foreach (AstroImageStackerCommands astroImageStackerCommands in (IEnumerable<AstroImageStackerCommands>)array)
                        {
                            if (astroImageStackerCommands == AstroImageStackerCommands.Update)
                            {
                                this.t_RawImage = (IRawImage)this.inImage.Get();
                                this.t_Settings.SetFrom((IAstroImageStackerSettingsDetails)this.inSettings);
                                this.canAddImage.Value = true;
                                break;
                            }
                        }
                    }
                    // The batch runs outside inPadlock, in queued order, so callers can queue more
                    // work in the meantime.
                    foreach (AstroImageStackerCommands astroImageStackerCommands in (IEnumerable<AstroImageStackerCommands>)array)
                    {
                        switch (astroImageStackerCommands)
                        {
                            case AstroImageStackerCommands.Update:
                                // isProcessing is true for the whole update. The result, or null,
                                // is then published by SetStackedImage together with the current
                                // stats and FWHM.
                                this.isProcessing.SetTrue();
                                this.SetStackedImage(App.TimeFunction<IImage>(IxsalinImagePerformanceSections.ImageStacker, new Func<IImage>(this.Thread_DoUpdate)));
                                this.isProcessing.SetFalse();
                                continue;
                            case AstroImageStackerCommands.Reset:
                                this.Thread_ResetStacking();
                                continue;
                            case AstroImageStackerCommands.Revert:
                                this.Thread_RemoveImage();
                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }

            /// <summary>
            /// Follows the same decision flow as AstroImageStacker.DoUpdate, but starts from a raw
            /// frame and uses the t_ fields and the settings captured for this batch.
            /// </summary>
            private IImage Thread_DoUpdate()
            {
                this.t_AlignCalculator.Reset();
                switch (this.t_RawImage.Type)
                {
                    case ImageType.Mono:
                        // Mono frames are wrapped with the area-based hot pixel remover; colour
                        // frames are debayered using the three scratch pixel lists.
                        this.t_Image = new MonoImage(this.t_RawImage.Details, this.t_RawImage.Pixels, (IHotPixelRemoverMono)this.t_MonoHotPixelRemover);
                        break;
                    case ImageType.Colour:
                        this.t_Image = this.t_Debayer.CreateImage(this.t_RawImage.Details, this.t_RawImage.BinningInfo, this.t_RawImage.Pixels, this.t_P1, this.t_P2, this.t_P3);
                        break;
                    default:
                        // Unknown image types return null without touching the stack, stats or
                        // FWHM monitor.
                        return null;
                }
                // Saturated frames skip the star and FWHM checks. The count has not been raised
                // yet, so Thread_IsFirst sees the real number of stacked frames.
                if (this.t_Image.IsSaturated)
                {
                    if (this.Thread_IsFirst(this.t_Image))
                    {
                        this.Thread_AddFirstImage(this.t_Image);
                        this.t_iImage = 1;
                        this.t_Stats.Update(this.t_Image.Details.ExposureTime);
                    }
                    else
                        this.t_Stats.AddRejection();
                    return this.t_StackedImage;
                }
                IImageQualityEvaluatorIntermediateResults intermediate;
                IArray<IImageStar> star = this.starExtractor.ExtractStars(this.t_Image);
                ImageQuality imageQuality = this.t_QualityEvaluator.Evaluate(star, out intermediate);
                double fwhmIrregularRatio = 0.0;
                // Example: 6 regular and 4 irregular stars give a ratio of 0.4 and
                // fwhmIrregularRatio = 10 × 0.3 = 3.0; ratios at or below 0.1 add nothing.
                if (this.t_Settings.AddQToFWHM.Value)
                {
                    int count = intermediate.RegularStars.Count;
                    int irregularCount = intermediate.IrregularStars.Count;
                    double total = (double)(count + irregularCount);
                    if (total > 0.0)
                    {
                        double ratio = (double)irregularCount / total;
                        if (ratio > 0.1)
                        {
                            double val = ratio - 0.1;
                            fwhmIrregularRatio = 10.0 * val;
                        }
                    }
                }
                double fwhm = this.t_FWHMCalculator.Calculate(this.t_Image, star, fwhmIrregularRatio);
                // The FWHM is capped at 250 before it is recorded or compared with the rejection
                // level.
                if (fwhm > 250.0)
                    fwhm = 250.0;
                this.t_FWHMMonitor.Update(this.t_Image.Details.ExposureTime, fwhm);
                // stackedCount keeps the real count, and t_iImage is raised and clamped only to
                // get combineWeight. With StackLimit 5 and 5 frames stacked, 6 is clamped back to
                // 5, so combineWeight stays 5 from then on.
                int stackedCount = this.t_iImage;
                ++this.t_iImage;
                if (!this.t_Settings.InfiniteStacking.Value)
                {
                    int stackLimit = this.t_Settings.StackLimit.Value.Value;
                    if (this.t_iImage > stackLimit)
                        this.t_iImage = stackLimit;
                }
                int combineWeight = this.t_iImage;
                bool reject = this.Thread_IsImageRejected(imageQuality, fwhm);
                // Checked after the increment, so t_iImage of 1 means either an empty stack or a
                // StackLimit of 1, which makes every frame start a new stack.
                if (this.Thread_IsFirst(this.t_Image))
                {
                    // Hot pixels are removed from the frame only when it starts a stack.
                    this.t_HotPixelRemover.RemoveHotPixels(this.t_Image.GetMainPixelList());
                    this.Thread_AddFirstImage(this.t_Image);
                    // A rejected first frame still becomes the new stack base and is only counted
                    // as a rejection.
                    if (reject)
                        this.t_Stats.AddRejection();
                    else
                    {
                        this.t_iImage = 1;
                        this.t_Stats.Update(this.t_Image.Details.ExposureTime);
                    }
                    return this.t_StackedImage;
                }
                // Restore the real count; Thread_AddImage raises it again if the frame is
                // combined.
                this.t_iImage = stackedCount;
                if (reject)
                {
                    this.t_Stats.AddRejection();
                    return this.t_StackedImage;
                }
                IImageAlignParameters parameters;
                IImageAlignCalculatorItermediateResults alignIntermediate;
                // NoMovement is used when UseImageAligner is off. The aligner compares the current
                // stack with the frame, reusing the stars already extracted.
                if ((this.t_Settings.UseImageAligner.Value ? this.t_AlignCalculator : ImageAlignCalculator.NoMovement).Calculate(this.t_StackedImage, this.t_Image, out parameters, out alignIntermediate, null, star))
                {
                    Ixsalin.Core.Performance.App.TimeAction(Ixsalin.Core.IxsalinImagePerformanceSections.ImageCombine, () => this.Thread_AddImage(this.t_Image, parameters, new ImageCombinerParameters(combineWeight, this.t_Image.Details.Width, this.t_Image.Details.Height, this.t_Settings.PixelCombineType.Value, this.t_Settings.ImageCombineFailType.Value)));
                }
                else
                {
                    // An unaligned frame is counted as not stacked, or, with AutoResetStack on,
                    // starts a new stack.
                    if (!this.t_Settings.AutoResetStack.Value)
                    {
                        this.t_Stats.AddNotStacked();
                        return this.t_StackedImage;
                    }
                    this.Thread_AddFirstImage(this.t_Image);
                }
                // Reached after a combine or after an automatic restart.
                this.t_Stats.Update(this.t_Image.Details.ExposureTime);
                return this.t_StackedImage;
            }

            /// <summary>
            /// A new stack starts when stacking is off, when t_iImage is 1, when there is no
            /// stacked image yet, when it is saturated, or when its type or details differ from the
            /// frame.
            /// </summary>
            private bool Thread_IsFirst(IImage image)
            {
                if (!this.t_Settings.StackImage.Value || this.t_iImage == 1)
                    return true;
                IImage tStackedImage = this.t_StackedImage;
                return tStackedImage == null || tStackedImage.IsSaturated || tStackedImage.Type != image.Type || !tStackedImage.Details.IsTheSameAs(image.Details);
            }

            private IImage Thread_AddFirstImage(IImage image)
            {
                this.Thread_ResetStacking();
                return this.Thread_AddImage(image, null, null);
            }

            /// <summary>
            /// Only Mono and Colour images that implement the matching interface are added; for
            /// other types the stack and count stay as they were. canRemoveImage needs at least two
            /// frames and canResetStacking at least one.
            /// </summary>
            private IImage Thread_AddImage(
              IImage image,
              IImageAlignParameters alignParameters,
              IImageCombinerParameters combineParameters)
            {
                switch (image.Type)
                {
                    case ImageType.Mono:
                        if (image is IMonoImage monoImage)
                        {
                            this.t_StackedImage = this.t_ImageStack.UpdateMono(monoImage, alignParameters, combineParameters);
                            // CreatePrevMono pairs the previous frame's details with the stack's
                            // output list, whose pixels become the earlier state once
                            // Thread_RemoveImage calls t_ImageStack.RemoveImage.
                            this.t_PrevImage = this.t_ImageStack.CreatePrevMono();
                            ++this.t_iImage;
                            break;
                        }
                        break;
                    case ImageType.Colour:
                        if (image is IColourImage colourImage)
                        {
                            this.t_StackedImage = this.t_ImageStack.UpdateColour(colourImage, alignParameters, combineParameters);
                            this.t_PrevImage = this.t_ImageStack.CreatePrevColour();
                            ++this.t_iImage;
                            break;
                        }
                        break;
                }
                this.canRemoveImage.Value = this.t_iImage > 1;
                this.canResetStacking.Value = this.t_iImage > 0;
                return this.t_StackedImage;
            }

            private bool Thread_IsImageRejected(ImageQuality quality, double fwhm)
            {
                return this.t_Settings.RejectFWHM.Value && fwhm > this.t_Settings.FWHMRejectionLevel.Value.Value;
            }

            /// <summary>
            /// Resets the count, stats and pixel stacks, but not t_StackedImage or the published
            /// output; both keep the last image until a new frame is added.
            /// </summary>
            private void Thread_ResetStacking()
            {
                this.t_iImage = 0;
                this.t_Stats.Reset();
                this.t_ImageStack.Reset();
                this.canRemoveImage.Value = false;
                this.canResetStacking.Value = false;
            }

            /// <summary>
            /// Steps back to t_PrevImage and publishes it at once. SetStackedImage publishes it
            /// again at the end, after the count, stats and pixel stack have been rolled back, this
            /// time with the updated stats and FWHM.
            /// </summary>
            private void Thread_RemoveImage()
            {
                this.t_StackedImage = this.t_PrevImage;
                lock (this.outPadlock)
                    this.outStackedImage.Set(this.t_StackedImage);
                this.canRemoveImage.Value = false;
                --this.t_iImage;
                // Stats lose the exposure time taken from t_PrevImage's details.
                this.t_Stats.Remove(this.t_PrevImage.Details.ExposureTime);
                this.t_ImageStack.RemoveImage();
                this.SetStackedImage(this.t_StackedImage);
            }

            /// <summary>
            /// Publishes the image with copies of the stats and FWHM monitor under one lock, so
            /// GetResults reads all three from the same update.
            /// </summary>
            private void SetStackedImage(IImage image)
            {
                lock (this.outPadlock)
                {
                    this.outStackedImage.Set(image);
                    this.outStats.Set(this.t_Stats);
                    this.outFWHMMonitor.CopyFrom(this.t_FWHMMonitor);
                }
            }

            /// <summary>
            /// Runs from the owner's Cycle. Values are copied only when outStackedImage.Get reports
            /// a value, so a cycle with nothing new leaves the owner's image, stats and monitor
            /// unchanged. GC.Collect is forced after each new result, outside the lock so the
            /// worker is not held up.
            /// </summary>
            public void GetResults(
              ISetableSmartHandler<IImage> stackedImage,
              ImageStackingStatsBasic stats,
              FWHMMonitor fwhmMonitor)
            {
                bool hasValue = false;
                lock (this.outPadlock)
                {
                    IImage nullable = this.outStackedImage.Get(out hasValue);
                    if (hasValue)
                    {
                        stackedImage.Value = nullable;
                        stats.Set(this.outStats);
                        fwhmMonitor.CopyFrom(this.outFWHMMonitor);
                    }
                }
                if (!hasValue)
                    return;
                GC.Collect();
            }

            public ISmartAction RemoveImage { get; private set; }

            public ISmartAction ResetStacking { get; private set; }

            /// <summary>
            /// These return the worker's own live objects; the outer stacker exposes its copied
            /// stats and monitor instead.
            /// </summary>
            public IImageStackingStats Stats => this.t_Stats;

            public IFWHMMonitor FWHMMonitor => this.t_FWHMMonitor;

            public ISmartHandler<bool> CanAddImage => this.canAddImage;

            public ISmartHandler<bool> IsProcessing => this.isProcessing;

            /// <summary>
            /// Commands queued by Update, OnReset and OnRevert and run by Thread_Main in the order
            /// queued.
            /// </summary>
            private enum AstroImageStackerCommands
            {
                Update,
                Reset,
                Revert,
            }
        }
    }


}
