/*
 * Stacks frames synchronously on the caller's thread. Each frame passed to Update either starts a
 * new stack, is rejected, or is aligned and combined into a running stack held by
 * ImagePixelListStack. DoUpdate makes that choice from star extraction, an FWHM measure and the
 * stacking settings inherited from AstroImageStackerSettingsDetails, and keeps iImage as the
 * number of frames in the stack. AddImage writes the stacked image, the one-step-back image and
 * the remove/reset flags after each added frame, and OnRemoveImage steps back to that saved image.
 */
using System;
using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
    public class AstroImageStacker : AstroImageStackerSettingsDetails, IAstroImageStacker
    {
        private readonly IImageAlignCalculator alignCalculator;
        private readonly SmartHandler<IImage> stackedImage;
        /// <summary>
        /// Image to step back to, built right after each add. It is null when the stack holds one
        /// frame, because ImagePixelListStack knows no earlier details then.
        /// </summary>
        private IImage prevImage;
        private readonly SmartAction removeImage;
        private readonly SmartHandler<bool> canRemoveImage;
        private readonly SmartAction resetStacking;
        private readonly SmartHandler<bool> canResetStacking;
        /// <summary>
        /// Number of frames in the current stack. DoUpdate raises it provisionally to get the
        /// combine weight, then restores it before AddImage raises it for real.
        /// </summary>
        private int iImage;
        private readonly ImageStackingStats stats;
        private readonly FWHMMonitor fwhmMonitor;
        private readonly ImagePixelListStack imageStack;
        private readonly ImageQualityEvaluator qualityEvaluator;
        private readonly FWHMCalculator fwhmCalculator;
        private readonly HotPixelRemoverStarBased hotPixelRemover;
        private readonly StarExtractorBasic starExtractor;

        /// <summary>
        /// The base settings get a null timing helper. The optional memory-mapped file factory is
        /// handed through ImagePixelListStack to each PixelListStack.
        /// </summary>
        public AstroImageStacker(IImageAlignCalculator alignCalculator, IPixelListCombiner combiner, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
          : base((ITimingHelper)null)
        {
            this.alignCalculator = alignCalculator;
            this.stackedImage = new SmartHandler<IImage>();
            this.canRemoveImage = new SmartHandler<bool>(false);
            this.removeImage = new SmartAction(new Action(this.OnRemoveImage), (ISmartHandler<bool>)this.canRemoveImage);
            this.canResetStacking = new SmartHandler<bool>(false);
            this.resetStacking = new SmartAction(new Action(this.OnResetStacking), (ISmartHandler<bool>)this.canResetStacking);
            this.iImage = 0;
            this.stats = new ImageStackingStats();
            this.fwhmMonitor = new FWHMMonitor();
            this.imageStack = new ImagePixelListStack(combiner, memoryMappedFileFactory);
            this.qualityEvaluator = new ImageQualityEvaluator();
            // The evaluator's rejection level is fixed at 100 here; frame rejection in DoUpdate
            // comes from IsImageRejected.
            this.qualityEvaluator.RejectionLevel = 100.0;
            this.fwhmCalculator = new FWHMCalculator();
            this.hotPixelRemover = new HotPixelRemoverStarBased();
            this.starExtractor = new StarExtractorBasic();
        }

        public IImage Update(IImage image)
        {
            // Runs DoUpdate inside the ImageStacker timing section and returns the stacked image
            // it leaves, which is the unchanged stack when the frame is not added.
            return App.TimeFunction<IImage, IImage>(IxsalinImagePerformanceSections.ImageStacker, new Func<IImage, IImage>(this.DoUpdate), image);
        }

        private IImage DoUpdate(IImage image)
        {
            // The aligner is reset at the start of each frame, before any branch can return.
            this.alignCalculator.Reset();
            // A saturated frame skips star extraction and FWHM. The count has not been raised yet,
            // so IsFirst sees the real number of stacked frames: if it says first, the frame
            // starts a new stack, otherwise it only counts as a rejection.
            if (image.IsSaturated)
            {
                if (this.IsFirst(image))
                {
                    this.AddFirstImage(image);
                    // AddFirstImage already leaves the count at 1 for mono or colour frames;
                    // setting it here also gives 1 for any other image type.
                    this.iImage = 1;
                    this.stats.Update(image.Details.ExposureTime);
                }
                else
                    this.stats.AddRejection();
                return this.stackedImage.Value;
            }
            IImageQualityEvaluatorIntermediateResults intermediate;
            IArray<IImageStar> star = this.starExtractor.ExtractStars(image);
            ImageQuality imageQuality = this.qualityEvaluator.Evaluate(star, out intermediate);
            double fwhmIrregularRatio = 0.0;
            // Example: 7 regular and 3 irregular stars give a ratio of 0.3, so fwhmIrregularRatio
            // is 10 × (0.3 − 0.1) = 2.0. At 10% irregular or below, or with no stars at all, it
            // stays 0.
            if (this.AddQToFWHM.Value)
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
            double fwhm = this.fwhmCalculator.Calculate(image, star, fwhmIrregularRatio);
            // The FWHM is capped at 250 before it is recorded or compared with the rejection
            // level.
            if (fwhm > 250.0)
                fwhm = 250.0;
            // The monitor records every non-saturated frame, including ones rejected below.
            this.fwhmMonitor.Update(image.Details.ExposureTime, fwhm);
            // The count is raised before the stack limit is applied, so with a limit of 20 the
            // combine weight never goes past 20 and stays fixed from then on.
            int stackedCount = this.iImage;
            ++this.iImage;
            if (!this.InfiniteStacking.Value && this.iImage > this.StackLimit.Value.Value)
                this.iImage = this.StackLimit.Value.Value;
            int combineWeight = this.iImage;
            bool reject = this.IsImageRejected(imageQuality, fwhm);
            // This check runs after the provisional increment, so iImage of 1 here means either
            // the stack was empty or StackLimit is 1 and the count was clamped. With a limit of 1,
            // every frame starts a new stack.
            if (this.IsFirst(image))
            {
                // Hot pixels are removed from the frame's main pixel list only when it starts a
                // stack.
                this.hotPixelRemover.RemoveHotPixels(image.GetMainPixelList());
                this.AddFirstImage(image);
                // A rejected first frame still becomes the base of the new stack; only the stats
                // record it as rejected.
                if (reject)
                    this.stats.AddRejection();
                else
                {
                    this.iImage = 1;
                    this.stats.Update(image.Details.ExposureTime);
                }
                return this.stackedImage.Value;
            }
            // Undo the provisional increment. AddImage raises the count again only if the frame is
            // actually added.
            this.iImage = stackedCount;
            if (reject)
            {
                this.stats.AddRejection();
                return this.stackedImage.Value;
            }
            IImageAlignParameters parameters;
            IImageAlignCalculatorItermediateResults alignIntermediate;
            // With UseImageAligner off, ImageAlignCalculator.NoMovement is used instead. The
            // aligner compares the current stack with the frame and reuses the stars already
            // extracted.
            bool isAligned = (this.UseImageAligner.Value ? this.alignCalculator : ImageAlignCalculator.NoMovement).Calculate(this.stackedImage.Value, image, out parameters, out alignIntermediate, null, star);
            if (isAligned)
            {
                // The frame count is passed to the combiner as combineWeight, so it weights the new
                // frame against the frames already in the stack.
                App.TimeAction(IxsalinImagePerformanceSections.ImageCombine, () => this.AddImage(image, parameters, new ImageCombinerParameters(combineWeight, image.Details.Width, image.Details.Height, this.PixelCombineType.Value, this.ImageCombineFailType.Value)));
            }
            else
            {
                // A frame that cannot be aligned is counted as not stacked, or, with
                // AutoResetStack on, used to start a fresh stack.
                if (!this.AutoResetStack.Value)
                {
                    this.stats.AddNotStacked();
                    return this.stackedImage.Value;
                }
                this.AddFirstImage(image);
            }
            // Reached both after a combine and after an automatic restart.
            this.stats.Update(image.Details.ExposureTime);
            return this.stackedImage.Value;
        }

        private IImage AddFirstImage(IImage image)
        {
            this.OnResetStacking();
            return this.AddImage(image, null, null);
        }

        private IImage AddImage(IImage image, IImageAlignParameters alignParameters, IImageCombinerParameters combineParameters)
        {
            // Only Mono and Colour images that also implement the matching interface are stacked.
            // Any other image leaves the stack, count and stacked image as they were, but the
            // flags below are still recomputed.
            switch (image.Type)
            {
                case ImageType.Mono:
                    if (image is IMonoImage monoImage)
                    {
                        this.stackedImage.Value = this.imageStack.UpdateMono(monoImage, alignParameters, combineParameters);
                        // CreatePrevMono pairs the previous frame's details with the stack's
                        // output list; its pixels show the earlier state only after
                        // ImagePixelListStack.RemoveImage restores that list.
                        this.prevImage = this.imageStack.CreatePrevMono();
                        ++this.iImage;
                        break;
                    }
                    break;
                case ImageType.Colour:
                    if (image is IColourImage colourImage)
                    {
                        this.stackedImage.Value = this.imageStack.UpdateColour(colourImage, alignParameters, combineParameters);
                        this.prevImage = this.imageStack.CreatePrevColour();
                        ++this.iImage;
                        break;
                    }
                    break;
            }
            // Removing needs at least two frames, so the stack is never stepped back to empty;
            // resetting needs one.
            this.canRemoveImage.Value = this.iImage > 1;
            this.canResetStacking.Value = this.iImage > 0;
            return this.stackedImage.Value;
        }

        private bool IsFirst(IImage image)
        {
            // With StackImage off, every frame is a new first image, so the output is the latest
            // frame alone.
            if (!this.StackImage.Value || this.iImage == 1)
                return true;
            IImage stacked = this.stackedImage.Value;
            // A new stack also starts when there is no stacked image yet, when it is saturated, or
            // when the frame differs in type or in details as judged by IsTheSameAs.
            return stacked == null || stacked.IsSaturated || stacked.Type != image.Type || !stacked.Details.IsTheSameAs(image.Details);
        }

        private bool IsImageRejected(ImageQuality quality, double fwhm)
        {
            // Example: with RejectFWHM on and a level of 6.0, a frame measuring 7.2 is rejected
            // and one measuring exactly 6.0 is kept.
            return this.RejectFWHM.Value && fwhm > this.FWHMRejectionLevel.Value.Value;
        }

        public ISmartAction RemoveImage => this.removeImage;

        /// <summary>
        /// Clears canRemoveImage, so only one step back is possible until another frame is added.
        /// The stacked image is switched first, and imageStack.RemoveImage then rewrites the output
        /// pixels that prevImage shares; stats lose prevImage's exposure time.
        /// </summary>
        private void OnRemoveImage()
        {
            this.stackedImage.Value = this.prevImage;
            this.canRemoveImage.Value = false;
            --this.iImage;
            this.stats.Remove(this.prevImage.Details.ExposureTime);
            this.imageStack.RemoveImage();
        }

        public ISmartAction ResetStacking => this.resetStacking;

        /// <summary>
        /// Clears the count, stats and pixel stacks, but the stacked image keeps its last value
        /// until the next frame is added.
        /// </summary>
        private void OnResetStacking()
        {
            this.iImage = 0;
            this.stats.Reset();
            this.imageStack.Reset();
            this.canRemoveImage.Value = false;
            this.canResetStacking.Value = false;
        }

        public ISmartHandler<IImage> StackedImage => this.stackedImage;

        public IImageStackingStats Stats => this.stats;

        public IFWHMMonitor FWHMMonitor => this.fwhmMonitor;

        /// <summary>
        /// Update runs synchronously, so these two properties return SmartHandler.AlwaysTrue.
        /// </summary>
        public ISmartHandler<bool> IsProcessing => SmartHandler.AlwaysTrue;

        public ISmartHandler<bool> CanAddImage => SmartHandler.AlwaysTrue;
    }
}
