/*
 * Passes images and filter settings from a producer to filter consumers under one lock. Set copies
 * the image's details and pixels into staging buffers and bumps a change counter. Each consumer's
 * ImageFilterThreadData, obtained through GetEdit, calls Get, which copies the staged data into
 * that consumer's own buffers only when its counter lags behind. Commit and Fire forward to the
 * shared info object, and PreImage and FilteredImage expose its data through converters.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageFilterThreadDataManager
    {
        private ImageType setType;
        private ImageDetails setDetails;
        private IPixelListEditor setRed;
        private IPixelListEditor setGreen;
        private IPixelListEditor setBlue;

        private int setPreImageCount;

        private ImageFilterDetails setFilterDetails;

        /// <summary>
        /// Built from two ImageFilterThreadData instances, each with its own buffers and counter;
        /// GetEdit refreshes whichever one info returns for editing.
        /// </summary>
        private ThreadSafeSmartFireAndForget<IImageFilterThreadData, ImageFilterThreadData> info;
        private SmartFireAndForgetConverter<IPreFilteredImage, IImageFilterThreadData> preImage;
        private SmartFireAndForgetConverter<IFilteredImage, IImageFilterThreadData> filteredImage;
        private object padlock;

        public ImageFilterThreadDataManager(IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            setDetails = null;
            setRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetRed");
            setGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetGreen");
            setBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetBlue");

            setPreImageCount = 0;
            setFilterDetails = new ImageFilterDetails();
            padlock = new object();

            info = new ThreadSafeSmartFireAndForget<IImageFilterThreadData, ImageFilterThreadData>(
                new ImageFilterThreadData(this, mmfFactory), 
                new ImageFilterThreadData(this, mmfFactory));
            preImage = new SmartFireAndForgetConverter<IPreFilteredImage, IImageFilterThreadData>(info, u => u.PreImage);
            filteredImage = new SmartFireAndForgetConverter<IFilteredImage, IImageFilterThreadData>(info, u => u.FilteredImage);
        }

        /// <summary>
        /// Updates only the filter settings without bumping the counter, so consumers keep their
        /// image but pick up these settings on their next Get.
        /// </summary>
        public void Set(IImageFiltersEditor filters)
        {
            lock (padlock)
            {
                setFilterDetails.SetFrom(filters);
            }
        }

        public void Set(IImage image, IImageFiltersEditor filters)
        {
            lock (padlock)
            {
                // Bumped on every call, a null image included, so a consumer's next Get sees a
                // change and returns null for it.
                setPreImageCount++;

                setFilterDetails.SetFrom(filters);

                if (image == null)
                    setDetails = null;
                else
                {
                    setDetails = new ImageDetails(image.Details);
                    setType = image.Type;

                    switch (setType)
                    {
                        case ImageType.Mono:
                            // Mono images use only the red buffer, and green and blue keep
                            // whatever they held.
                            setRed.CopyFrom(image.GetMainPixelList());
                            break;
                        case ImageType.Colour:
                            IColourImage cImage = image as IColourImage;
                            if (cImage == null) return;

                            setRed.CopyFrom(cImage.RedPixels);
                            setGreen.CopyFrom(cImage.GreenPixels);
                            setBlue.CopyFrom(cImage.BluePixels);

                            break;
                    }
                }
            }
        }

        public IImage Get(ref int count, IImage image, 
            IPixelListEditor getRed, 
            IPixelListEditor getGreen, 
            IPixelListEditor getBlue,
            out bool preImageIsNew, 
            ImageFilterDetails filterDetails)
        {
            lock (padlock)
            {
                // Example: a consumer passing count 3 after five images have been set gets true
                // and leaves with count 5; calling again with 5 gets false and its own image back.
                preImageIsNew = count != setPreImageCount;
                count = setPreImageCount;

                // Filter settings are copied on every call, even when the image is unchanged.
                filterDetails.SetFrom(setFilterDetails);

                if (!preImageIsNew) return image;
                if (setDetails == null) return null;

                switch (setType)
                {
                    case ImageType.Mono:
                        getRed.CopyFrom(setRed);

                        // The returned image is built on the caller's editors and a new copy of
                        // the staged details.
                        return new MonoImage(new ImageDetails(setDetails), getRed);
                    case ImageType.Colour:
                        getRed.CopyFrom(setRed);
                        getGreen.CopyFrom(setGreen);
                        getBlue.CopyFrom(setBlue);

                        return new ColourImage(new ImageDetails(setDetails), getRed, getGreen, getBlue);
                }

                throw new Exception("Not Valid Image Type!");
            }
        }

        public IImageFilterThreadData GetEdit()
        {
            // Update must run before the data is handed out, so that it carries the latest staged
            // image and settings.
            ImageFilterThreadData data = info.GetEdit();
            data.Update();

            return data;
        }

        public void Commit()
        {
            info.Commit();
        }

        public void Fire()
        {
            info.Fire();
        }

        public ISmartFireAndForget<IPreFilteredImage> PreImage
        {
            get { return preImage; }
        }

        public ISmartFireAndForget<IFilteredImage> FilteredImage
        {
            get { return filteredImage; }
        }
    }
}
