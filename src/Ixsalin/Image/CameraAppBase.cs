/*
 * Builds an image pipeline on top of the camera app. Each raw image the active camera generates
 * goes through OnImageGenerated into an ImageFilter child, and the settings, histogram, saver and
 * viewer are all built over that filter. Conversion uses an optional mono hot-pixel remover and
 * debayer, both null unless a subclass sets them, plus three per-colour pixel-list editors.
 */
using Ixsalin.Core;
using Ixsalin.Image.CameraImage;
namespace Ixsalin.Image
{
    public class CameraAppBase : SimpleCameraApp
    {
		protected ImageFilter imageFilter;

		protected CameraAppBase(string appName, IxsalinApplicationType appType, ITimingHelper timing, IOSHelperImage osHelper, IArtemisDLL artemisDLL = null)
			: this(appName, appType, timing, osHelper, CameraFilters.AcceptAll, artemisDLL)
        { }

		protected CameraAppBase(string appName, IxsalinApplicationType appType, ITimingHelper timing, IOSHelperImage osHelper, ICameraFilter cameraFilter, IArtemisDLL artemisDLL = null)
			: base(appName, appType, timing, cameraFilter, artemisDLL)
		{
			// The filter is created first because every object built after it takes either the
			// filter or its Filters.
			imageFilter = AddChild(new ImageFilter(timing, osHelper, null, MemoryMappedFileFactory, BitmapType.WritableBitmap));
			ImageSettings = new ImageSettings(imageFilter.Filters);
            // Auto range is switched on by default, with the Medium calculator.
            ImageSettings.AutoRange.Value = true;
            ImageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;
            ImageHistogram = new ImageHistogram(imageFilter);
            ImageSaver = new ImageSaver(appName, DataDir, imageFilter, MemoryMappedFileFactory);
            ImageViewer = new ImageViewer(new ImageViewerCamera(ActiveCamera), imageFilter, true);
            monoHotPixelRemover = null;
            debayer = null;
            // The three editors are created once, each named for its colour, and reused for every
            // image this class converts.
            red = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Red");
            green = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Green");
            blue = PixelListEditor.GetPixelListEditor(MemoryMappedFileFactory, "CameraAppBase-Blue");

            AddListen(ActiveCamera.ImageGenerated, OnImageGenerated);
        }

		protected void UpdateImageFilter(IImage image) { imageFilter.Update(image); }

        protected virtual void OnImageGenerated(IRawImage image)
        {
            // Uses whichever remover and debayer are set when the image arrives, so
            // SetMonoHotPixelRemover and SetDebayer take effect from the next image.
            IImage img = image.CreateImage(monoHotPixelRemover, debayer, red, green, blue);
            imageFilter.Update(img);
        }

        protected virtual IImage CreateImage(IRawImage image)
        {
            return image.CreateImage(null, null);
        }

        private IHotPixelRemoverMono monoHotPixelRemover;
        protected void SetMonoHotPixelRemover(IHotPixelRemoverMono monoHotPixelRemover)
        {
            this.monoHotPixelRemover = monoHotPixelRemover;
        }

        private IDebayer3 debayer;
        private IPixelListEditor red;
        private IPixelListEditor green;
        private IPixelListEditor blue;
        protected void SetDebayer(IDebayer3 debayer)
        {
            this.debayer = debayer;
        }

		public IImageFilter ImageFilter { get { return imageFilter; } }

		public IImageSettings ImageSettings { get; private set; }

		public IImageHistogram ImageHistogram { get; private set; }

		public IImageSaver ImageSaver { get; private set; }

		public IImageViewer ImageViewer { get; private set; }
    }
}
