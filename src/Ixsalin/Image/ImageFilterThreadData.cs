/*
 * Holds one consumer's own copy of the latest pre-filter image and filter settings, refreshed from
 * the shared ImageFilterThreadDataManager. Update hands the manager this object's change counter
 * and its own red, green and blue pixel editors. The manager fills them only when a newer image
 * has been set; otherwise the current image is kept. The filtered-image slot is then reset to the
 * image's type and details, or to mono with no details when there is no image.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageFilterThreadData:IImageFilterThreadData
    {
        private ImageFilterThreadDataManager dataManager;

        private IPixelListEditor preImageRed;
        private IPixelListEditor preImageGreen;
        private IPixelListEditor preImageBlue;

        private bool preImageIsNew;
        private PreFilteredImage preImage;
        /// <summary>
        /// Last counter value taken from the manager, which compares it to decide whether the image
        /// is new.
        /// </summary>
        private int preImageCount;

        private ImageFilterDetails filterDetails;
        private FilteredImage filteredImage;

        public ImageFilterThreadData(ImageFilterThreadDataManager dataManager, IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            this.dataManager = dataManager;

            preImageCount = 0;
            preImage = new PreFilteredImage();
            preImageIsNew = false;
            preImageRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetRed");
            preImageGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetGreen");
            preImageBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetBlue");

            filterDetails = new ImageFilterDetails();
            filteredImage = new FilteredImage(mmfFactory);
        }

        public void Update()
        {
            IImage img = dataManager.Get(ref preImageCount,
                preImage.Image,
                preImageRed,
                preImageGreen,
                preImageBlue,
                out preImageIsNew,
                filterDetails);

            preImage.Set(preImageCount, img);

            if (preImage.Image == null)
                filteredImage.Set(ImageType.Mono, null);
            else
                filteredImage.Set(img.Type, img.Details);
        }

        public IPreFilteredImage PreImage { get { return preImage; } }
        public bool PreImageIsNew { get { return preImageIsNew; } }
        public IImageFilterDetails FilterDetails { get { return filterDetails; } }
        public IFilteredImage FilteredImage { get { return filteredImage; } }
    }
}
