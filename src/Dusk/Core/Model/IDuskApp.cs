using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Represents the Dusk app
    /// </summary>
    public interface IDuskApp : IStandardApp
    {
        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }
        ISmartHandler<string> DuskVersion { get; }
        IEquipmentManager EquipmentManager { get; }
        IImageHistogramViewerControl ImageHistogramControl { get; }
        IImageHistogramViewerControl GuideImageHistogramControl { get; }
        IImageSaver ImageSaver { get; }
        IAdvancedSettings AdvancedSettings { get; }
        IHistogramSettings HistSettings { get; }
        IHistogramSettings GuideHistSettings { get; }
        IDuskHiddenSettings HiddenSettings { get; }
        IButtonImageManager ButtonImageManager { get; }
    }
}
