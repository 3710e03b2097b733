using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Wrap filtered image
    /// </summary>
    public class FilteredImage : IFilteredImage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilteredImage"/> class.
        /// </summary>
        /// <param name="mmfFactory">The mmf factory.</param>
        public FilteredImage(IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            // The mmfFactory default is null but it is dereferenced here, so a factory must always
            // be passed in.
            this.FilterBytes = mmfFactory.Create("FilteredImage-FilterBytes");
        }

        /// <summary>
        /// Sets values from the filter.
        /// </summary>
        /// <param name="imageType">Type of the image.</param>
        /// <param name="imageDetails">The image details.</param>
        public void Set(ImageType imageType, IImageDetails imageDetails)
        {
            // Type and details are replaced together; FilterBytes stays the same mapped file
            // across calls.
            this.ImageType = imageType;
            this.ImageDetails = imageDetails;
        }

        /// <summary>
        /// Filtered image bytes
        /// </summary>
        public IIxsalinMemoryMappedFile FilterBytes { get; private set; }

        /// <summary>
        /// <see cref="ImageType"/> of filtered image
        /// </summary>
        public ImageType ImageType { get; private set; }

        /// <summary>
        /// Details of filtered image
        /// </summary>
        public IImageDetails ImageDetails { get; private set; }
    }
}
