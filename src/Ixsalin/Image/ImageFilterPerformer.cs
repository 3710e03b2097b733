/*
 * Runs the mono or colour filters over an image and packages the output as an ImageFilterResult,
 * either as a new pixel-list image or as raw bytes in a memory-mapped file. The constructor's mode
 * decides which output buffers the instance owns, and the parameterless-buffer FilterImage routes
 * through the mode to reach one of four private workers. The other two FilterImage overloads skip
 * the mode and write into buffers the caller supplies. Buffers are reused across calls, being
 * resized at the start of each filter.
 */
using System;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// Used to filter an image based on the given filter details.
    /// </summary>
    public class ImageFilterPerformer
    {
        #region Variables
        /// <summary>
        /// Fixed at construction; selects which worker the single-argument FilterImage reaches and
        /// which buffers below were allocated.
        /// </summary>
        private ImageFilterPerformerMode mode;
        /// <summary>
        /// Filter objects are created once and reused, so their lookup tables are rebuilt on each
        /// call rather than per instance.
        /// </summary>
        private ImageFilterMono monoFilter;
        private ImageFilterColour colourFilter;
        private SaturationFilter saturationFilter;
        /// <summary>
        /// Allocated only in CreateImage mode; otherwise they stay null. Mono output uses only red.
        /// </summary>
        private IPixelListEditor red, green, blue;
        /// <summary>
        /// Allocated only in CreateBytes mode; otherwise null.
        /// </summary>
        private IIxsalinMemoryMappedFile filterBytes;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageFilterPerformer(ImageFilterPerformerMode mode, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, bool useMemoryMapOnPost)
        {
            this.mode = mode;
            monoFilter = new ImageFilterMono();
            colourFilter = new ImageFilterColour();
            saturationFilter = new SaturationFilter();
            // Any mode other than the two cases leaves every buffer null, so later filtering in
            // that mode returns null from the mode switch.
            switch (mode)
            {
                case ImageFilterPerformerMode.CreateBytes:
                    filterBytes = memoryMappedFileFactory.Create("ImageFilterThread-MonoFilterBytes");
                    break;
                case ImageFilterPerformerMode.CreateImage:
                    // Chooses memory-mapped pixel lists over in-process PixelList for the three
                    // channels; both satisfy IPixelListEditor, so the workers treat them alike.
                    if (useMemoryMapOnPost)
                    {
                        red = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Red");
                        green = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Green");
                        blue = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Blue");
                    }
                    else
                    {
                        red = new PixelList();
                        green = new PixelList();
                        blue = new PixelList();
                    }
                    break;
            }
        }
        #endregion


        #region Process
        /// <summary>
        /// Filters the image held by the given info.
        /// </summary>
        public IImageFilterResult FilterImage(IFilterInfo info)
        {
            var toFilter = info.Image;
            var pixelStretcher = info.FilterDetails.PixelStretcher;
            // A missing image still yields a result, with every payload null and the flag set to
            // true, instead of null.
            if (toFilter == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }
            else
            {
                // The Type tag picks the cast. If the cast fails or the type is neither Mono nor
                // Colour, the method falls through and returns null.
                switch (toFilter.Type)
                {
                    case ImageType.Mono:
                        var monoImage = toFilter as IMonoImage;
                        if (monoImage != null)
                        {
                            // The owned buffers are passed in; only the ones matching the mode are
                            // non-null, and the worker picks by the same mode.
                            return FilterMonoImage(monoImage, info.FilterDetails, info.IsNewImage, red, green, blue, filterBytes);
                        }
                        break;
                    case ImageType.Colour:
                        var colourImage = toFilter as IColourImage;
                        if (colourImage != null)
                        {
                            return FilterColourImage(colourImage, info.FilterDetails, info.IsNewImage, red, green, blue, filterBytes);
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Filters the image held by the given info into the given pixel lists.
        /// </summary>
        public IImageFilterResult FilterImage(IFilterInfo info, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            var toFilter = info.Image;
            var pixelStretcher = info.FilterDetails.PixelStretcher;
            if (toFilter == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }
            else
            {
                switch (toFilter.Type)
                {
                    case ImageType.Mono:
                        var monoImage = toFilter as IMonoImage;
                        if (monoImage != null)
                        {
                            return FilterMonoImageCreateImage(monoImage, info.FilterDetails, info.IsNewImage, red, green, blue);
                        }
                        break;
                    case ImageType.Colour:
                        var colourImage = toFilter as IColourImage;
                        if (colourImage != null)
                        {
                            return FilterColourImageCreateImage(colourImage, info.FilterDetails, info.IsNewImage, red, green, blue);
                        }
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Filters the image held by the given info into the given memory mapped file.
        /// </summary>
        public IImageFilterResult FilterImage(IFilterInfo info, IIxsalinMemoryMappedFile filterBytes)
        {
            var toFilter = info.Image;
            var pixelStretcher = info.FilterDetails.PixelStretcher;
            if (toFilter == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }
            else
            {
                switch (toFilter.Type)
                {
                    case ImageType.Mono:
                        var monoImage = toFilter as IMonoImage;
                        if (monoImage != null)
                        {
                            return FilterMonoImageCreateBytes(monoImage, info.FilterDetails, info.IsNewImage, filterBytes);
                        }
                        break;
                    case ImageType.Colour:
                        var colourImage = toFilter as IColourImage;
                        if (colourImage != null)
                        {
                            return FilterColourImageCreateBytes(colourImage, info.FilterDetails, info.IsNewImage, filterBytes);
                        }
                        break;
                }
                return null;
            }
        }


        #region Filter Mono
        /// <summary>
        /// Filters a mono image.
        /// </summary>
        private IImageFilterResult FilterMonoImage(IMonoImage mono, IImageFilterDetails details, bool isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue, IIxsalinMemoryMappedFile filterBytes)
        {
            var imgDetails = new ImageDetails(mono.Details);
            // CreateImage yields a MonoImage; CreateBytes yields display bytes and no image.
            switch (mode)
            {
                case ImageFilterPerformerMode.CreateImage:
                    return FilterMonoImageCreateImage(mono, details, isNewPreImage, red, green, blue);
                case ImageFilterPerformerMode.CreateBytes:
                    return FilterMonoImageCreateBytes(mono, details, isNewPreImage, filterBytes);
            }
            return null;
        }

        private IImageFilterResult FilterMonoImageCreateImage(IMonoImage mono, IImageFilterDetails details, bool isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            var imgDetails = new ImageDetails(mono.Details);
            // Resizes the reused red list to the source dimensions before writing, since an
            // earlier call may have left it at another size.
            red.SetPixels(mono.Width(), mono.Height());
            monoFilter.FilterImage(mono, red, details);
            // The filtered image takes the new details copy and the red list the filter just
            // wrote.
            var img = new MonoImage(imgDetails, red);

            // Arguments are the source image, the filtered image, no byte buffer, the details and
            // the new-image flag.
            return new ImageFilterResult(mono, img, null, imgDetails, isNewPreImage);
        }

        private IImageFilterResult FilterMonoImageCreateBytes(IMonoImage mono, IImageFilterDetails details, bool isNewPreImage, IIxsalinMemoryMappedFile filterBytes)
        {
            var imgDetails = new ImageDetails(mono.Details);
            // One byte per source pixel; sized for full resolution even when gap later skips
            // pixels.
            filterBytes.SetSize(mono.NmrPixel());
            int gap = 1;
            // Gap is the source width over the display width, truncated. Example: width 3000,
            // display width 800 gives 3 (3.75 truncated), so every third pixel is kept and the
            // output is 1000 wide.
            if (details.DisplayInfo.UseDisplayInfo.Value == true)
            {
                var widthRatio = details.DisplayInfo.DisplaySize.Value.Width;
                // A display width of 1 or less leaves gap at 1, so no downsampling happens.
                if (widthRatio > 1)
                {
                    gap = (int)(mono.Details.Width / widthRatio);
                }
                // A display wider than the image gives a gap of 0, which is raised to 1 so the
                // filter still steps forward.
                if (gap < 1)
                {
                    gap = 1;
                }
            }
            // The byte pointer is disposed as soon as the filter finishes writing.
            using (var bytes = filterBytes.CreateBytePointer())
            {
                monoFilter.FilterImage(mono, bytes, details, gap);
            }

            // Reported dimensions follow the gap; with gap 1 they equal the source. Example: 3000
            // x 2000 with gap 3 gives 1000 x 666.
            imgDetails.Width = mono.Details.Width / gap;
            imgDetails.Height = mono.Details.Height / gap;

            return new ImageFilterResult(mono, null, filterBytes, imgDetails, isNewPreImage);
        }
        #endregion


        #region Filter Colour
        /// <summary>
        /// Filters a colour image.
        /// </summary>
        private IImageFilterResult FilterColourImage(IColourImage colour, IImageFilterDetails details, bool isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue, IIxsalinMemoryMappedFile filterBytes)
        {
            var imgDetails = new ImageDetails(colour.Details);
            switch (mode)
            {
                case ImageFilterPerformerMode.CreateImage:
                    return FilterColourImageCreateImage(colour, details, isNewPreImage, red, green, blue);
                case ImageFilterPerformerMode.CreateBytes:
                    return FilterColourImageCreateBytes(colour, details, isNewPreImage, filterBytes);
            }
            return null;
        }

        private IImageFilterResult FilterColourImageCreateImage(IColourImage colour, IImageFilterDetails details, bool isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            var imgDetails = new ImageDetails(colour.Details);
            // All three reused lists are resized to the source dimensions before the colour filter
            // writes into them.
            red.SetPixels(colour.Width(), colour.Height());
            green.SetPixels(colour.Width(), colour.Height());
            blue.SetPixels(colour.Width(), colour.Height());

            // The new image carries the source details and the three lists, and is filled in place
            // by the colour filter.
            var img = new ColourImage(colour.Details, red, green, blue);
            colourFilter.FilterImage(colour, img, details);

            // Saturation runs after the stretch and colour balance, on their output, so it adjusts
            // the already balanced values.
            saturationFilter.SetFrom(details.Saturation);
            saturationFilter.ApplyTo(img);

            return new ImageFilterResult(colour, img, null, imgDetails, isNewPreImage);
        }

        private IImageFilterResult FilterColourImageCreateBytes(IColourImage colour, IImageFilterDetails details, bool isNewPreImage, IIxsalinMemoryMappedFile filterBytes)
        {
            var imgDetails = new ImageDetails(colour.Details);
            var nmrPixel = colour.NmrPixel();
            // Three bytes per source pixel, one per channel, stored blue, green, red by the colour
            // filter.
            filterBytes.SetSize(3 * nmrPixel);
            int gap = 1; 
            if (details.DisplayInfo .UseDisplayInfo.Value == true)
            {
                var widthRatio = details.DisplayInfo.DisplaySize.Value.Width;
                if (widthRatio > 1)
                {
                    gap = (int)(colour.Details.Width / widthRatio);
                }
                if (gap < 1)
                {
                    gap = 1;
                }
                // Unlike the mono path, dimensions are recomputed only inside this block; outside
                // it gap is 1, so the details keep the source size either way.
                imgDetails.Width = colour.Details.Width / gap;
                imgDetails.Height = colour.Details.Height / gap;
            }
            using (var bytes = filterBytes.CreateBytePointer())
            {
                colourFilter.FilterImage(colour, bytes, details, gap);
            }

            // A fresh byte pointer over the same file applies saturation in place to the bytes the
            // colour filter wrote.
            using (var bytes = filterBytes.CreateBytePointer())
            {
                saturationFilter.SetFrom(details.Saturation);
                saturationFilter.ApplyTo(bytes, nmrPixel);
            }

            // The result carries the source image and the byte file but no image, with details
            // holding the possibly reduced size.
            return new ImageFilterResult(colour, null, filterBytes, imgDetails, isNewPreImage);
        }
        #endregion
        #endregion
    }
}
