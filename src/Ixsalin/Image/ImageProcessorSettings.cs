/*
 * Holds image-processing options as named details; AddQToFWHM is registered under its own property
 * name.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageProcessorSettings : BaseDetails, IImageProcessorSettings
    {
        public ISetableSmartHandler<bool> AddQToFWHM { get; private set; }

        public ImageProcessorSettings()
        {
            AddQToFWHM = AddDetail<bool>(Tools.GetPropertyName(() => AddQToFWHM));
        }
    }
}
