/*
 * Holds the state of one image viewer as observable handlers that a view can bind to. The image
 * and bitmap sources come straight from the image filter, and the sensor size and subframe come
 * from the camera. Display settings such as flips, quality, zoom, crosshair and mouse actions
 * start with fixed defaults. OnCustomClick pushes clicked coordinates to CustomClick subscribers.
 */
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class ImageViewer : IImageViewer , IImageViewerSettings {
		readonly SmartFunction<CustomClickPoint> customClick;

		readonly SmartRangeDouble zoomValue;

		public ImageViewer(IImageViewerCamera camera, IImageFilter imageFilter, bool showResizeButtonOnInit = true) {
			// These are the filter's own handlers, so image updates from the filter reach the
			// viewer directly.
			PreFilterImage = imageFilter.PreFilterImage;
			Bitmap = imageFilter.Bitmap;

			CameraWidth = camera.CameraWidth;
			CameraHeight = camera.CameraHeight;
			Subframe = camera.Subframe;
			ReportMouseImageValue = new SmartHandler<bool>(false);
			MouseImageX = new SmartHandler<int>(0);
			MouseImageY = new SmartHandler<int>(0);
			MouseImageValue = new SmartHandler<float>(0);
			// Only Resize takes showResizeButtonOnInit. The other three buttons are passed false,
			// and every button gets SmartAction.DoNothing.
			Resize = new ImageViewerButton("Resize", showResizeButtonOnInit, SmartAction.DoNothing);
			FullScreen = new ImageViewerButton("Full", false, SmartAction.DoNothing);
			UnFullScreen = new ImageViewerButton("Small", false, SmartAction.DoNothing);
			PopOut = new ImageViewerButton("Pop Out", false, SmartAction.DoNothing);

			customClick = new SmartFunction<CustomClickPoint>();

			XFlip = new SmartHandler<bool>(false);
			YFlip = new SmartHandler<bool>(false);
			Quality = new SmartHandler<ImageQualityType>(ImageQualityType.RawPixels);

			// Zoom is bounded by double.MinValue and double.MaxValue until SetZoomLimits narrows
			// it.
			zoomValue = SmartRangeDouble.CreateLinear(double.MinValue, double.MaxValue, 1.0, 1.0);

			CrosshairMode = new SmartHandler<CrosshairMode>(Image.CrosshairMode.None);

			SubFrameMode = new SmartHandler<bool>(false);
			// By default a left drag acts as Drag and the right button does nothing.
			LeftMouseAction = new SmartHandler<ImageViewerMouseAction>(ImageViewerMouseAction.Drag);
			RightMouseAction = new SmartHandler<ImageViewerMouseAction>(ImageViewerMouseAction.None);
			ShowPixelValue = new SmartHandler<bool>(false);
		}

		public void OnRectangle(ImageViewerMouseAction action, int x, int y, int w, int h) {

		}

		/// <summary>
		/// Wraps the click coordinates and fires them to whoever subscribes through CustomClick.
		/// </summary>
		public void OnCustomClick(int x, int y) {
			customClick.FireUpdated(new CustomClickPoint(x,y));
		}

		public void SetZoomLimits(double min, double max) {
			// Passes 1 and 1 for the last two arguments, the same values the constructor used.
			zoomValue.SetLinear(min, max, 1, 1);
		}


		#region IImageViewer
		public ISmartFireAndForget<IPreFilteredImage> PreFilterImage { get; private set; }
		public ISmartHandler<IIxsalinBitmap> Bitmap { get; private set; }

		public ISmartHandler<int> CameraWidth { get; private set; }
		public ISmartHandler<int> CameraHeight { get; private set; }
		public ISubframe Subframe { get; private set; }

		public ISetableSmartHandler<bool> ReportMouseImageValue { get; private set; }
		public ISetableSmartHandler<int> MouseImageX { get; private set; }
		public ISetableSmartHandler<int> MouseImageY { get; private set; }
		public ISetableSmartHandler<float> MouseImageValue { get; private set; }

		public IImageViewerButton Resize { get; private set; }
		public IImageViewerButton FullScreen { get; private set; }
		public IImageViewerButton UnFullScreen { get; private set; }
		public IImageViewerButton PopOut { get; private set; }

		public ISmartFunction<CustomClickPoint> CustomClick {
			get { return customClick; }
		}
		#endregion

		#region IImageViewerSettings
		public ISetableSmartHandler<bool> XFlip { get; private set; }
		public ISetableSmartHandler<bool> YFlip { get; private set; }
		public ISetableSmartHandler<ImageQualityType> Quality { get; private set; }

		public ISmartRangeDouble ZoomValue {
			get { return zoomValue; }
		}

		public ISetableSmartHandler<CrosshairMode> CrosshairMode { get; private set; }

		public ISetableSmartHandler<bool> SubFrameMode { get; private set; }
		public ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction { get; private set; }
		public ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction { get; private set; }

		public ISetableSmartHandler<bool> ShowPixelValue { get; private set; }
		#endregion
	}
}
