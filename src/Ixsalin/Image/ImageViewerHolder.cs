/*
 * Lets one fixed object stand in for whichever IImageViewer is current, so bindings made against
 * its properties keep working when the viewer is swapped or removed. Each viewer property is
 * mirrored by a holder field created once in the constructor and never reassigned. Set points
 * every holder at the matching member of the new viewer, and passing null clears them all. The two
 * event methods are forwarded to the current viewer, or ignored when there is none.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Handles safe switch out of ImageViewer
    /// Also handles a single image viewer jsut being showen a different image
    /// </summary>
    public class ImageViewerHolder : IImageViewer, IImageViewerSettings
    {
        /// <summary>
        /// The viewer currently being mirrored, or null after Clear or Set(null). Only OnRectangle
        /// and OnCustomClick read it; every property goes through the holders instead.
        /// </summary>
        private IImageViewer viewer;
        /// <summary>
        /// The pre-filtered image is a fire-and-forget source rather than a handler, so it is
        /// retargeted with Set instead of SetHandler.
        /// </summary>
        private SmartFireAndForgetHolder<IPreFilteredImage> preFilterImage;
        private SmartHandlerHolder<IIxsalinBitmap> bitmap;
        /// <summary>
        /// Camera size and subframe are read-only on the viewer, so plain (non-settable) holders
        /// are enough here.
        /// </summary>
        private SmartHandlerHolder<int> cameraWidth;
        private SmartHandlerHolder<int> cameraHeight;
        private SubframeHolder subframe;
        /// <summary>
        /// Settable holders let a caller write through the holder; the write goes to whichever
        /// viewer handler the holder currently points at.
        /// </summary>
        private SmartSettableHandlerHolder<bool> reportMouseImageValue;
        private SmartSettableHandlerHolder<int> mouseImageX;
        private SmartSettableHandlerHolder<int> mouseImageY;
        private SmartSettableHandlerHolder<float> mouseImageValue;
        /// <summary>
        /// Each button is mirrored by an ImageViewerButtonHolder, which retargets its content,
        /// visibility and action together.
        /// </summary>
        private ImageViewerButtonHolder resize;
        private ImageViewerButtonHolder fullScreen;
        private ImageViewerButtonHolder unFullScreen;
        private ImageViewerButtonHolder popOut;
        private SmartFunctionHolder<CustomClickPoint> customClick;
        private SmartSettableHandlerHolder<bool> xFlip;
        private SmartSettableHandlerHolder<bool> yFlip;
        private SmartSettableHandlerHolder<ImageQualityType> quality;
        /// <summary>
        /// Zoom is a range rather than a single value, so it uses its own holder type and is
        /// retargeted with SetFrom.
        /// </summary>
        private SmartRangeDoubleHolder zoomValue;
        private SmartSettableHandlerHolder<CrosshairMode> crosshairMode;
        private SmartSettableHandlerHolder<bool> subFrameMode;
        private SmartSettableHandlerHolder<ImageViewerMouseAction> leftMouseAction;
        private SmartSettableHandlerHolder<ImageViewerMouseAction> rightMouseAction;
        private SmartSettableHandlerHolder<bool> showPixelValue;

        /// <summary>
        /// Only the holder objects are built here and no viewer is attached, so until Set is called
        /// with a viewer every property reports whatever its holder holds on its own. The settable
        /// holders are given the initial values false, 0, RawPixels and None.
        /// </summary>
        public ImageViewerHolder()
        {
            this.preFilterImage = new SmartFireAndForgetHolder<IPreFilteredImage>();
            this.bitmap = new SmartHandlerHolder<IIxsalinBitmap>();
            this.cameraWidth = new SmartHandlerHolder<int>();
            this.cameraHeight = new SmartHandlerHolder<int>();
            this.subframe = new SubframeHolder();
            this.reportMouseImageValue = new SmartSettableHandlerHolder<bool>(false);
            this.mouseImageX = new SmartSettableHandlerHolder<int>(0);
            this.mouseImageY = new SmartSettableHandlerHolder<int>(0);
            this.mouseImageValue = new SmartSettableHandlerHolder<float>(0);
            this.resize = new ImageViewerButtonHolder();
            this.fullScreen = new ImageViewerButtonHolder();
            this.unFullScreen = new ImageViewerButtonHolder();
            this.popOut=new ImageViewerButtonHolder();
            this.customClick =  new SmartFunctionHolder<CustomClickPoint>(null);
            this.xFlip = new SmartSettableHandlerHolder<bool>(false);
            this.yFlip = new SmartSettableHandlerHolder<bool>(false);
            this.quality = new SmartSettableHandlerHolder<ImageQualityType>(ImageQualityType.RawPixels);
            this.zoomValue = new SmartRangeDoubleHolder();
            this.crosshairMode = new SmartSettableHandlerHolder<CrosshairMode>(Ixsalin.Image.CrosshairMode.None);
            this.subFrameMode = new SmartSettableHandlerHolder<bool>(false);
            this.leftMouseAction = new SmartSettableHandlerHolder<ImageViewerMouseAction>(ImageViewerMouseAction.None);
            this.rightMouseAction = new SmartSettableHandlerHolder<ImageViewerMouseAction>(ImageViewerMouseAction.None);
            this.showPixelValue = new SmartSettableHandlerHolder<bool>(false);
        }

        /// <summary>
        /// Same as Set(null): drops the viewer reference and clears every holder.
        /// </summary>
        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// The viewer reference is stored before either branch, so the forwarding methods see the
        /// new viewer (or null) as soon as the holders are updated. Switching directly from one
        /// viewer to another does not clear first; each holder is simply repointed at the new
        /// viewer's member.
        /// </summary>
        public void Set(IImageViewer viewer)
        {
            this.viewer = viewer;
            if (viewer == null)
            {
                // Null branch: every holder field is cleared, one call each, so no property keeps
                // reading from the previous viewer.
                this.preFilterImage.Clear();
                this.bitmap.Clear();
                this.cameraWidth.Clear();
                this.cameraHeight.Clear();
                this.subframe.Clear();
                this.reportMouseImageValue.Clear();
                this.mouseImageX.Clear();
                this.mouseImageY.Clear();
                this.mouseImageValue.Clear();
                this.resize.Clear();
                this.fullScreen.Clear();
                this.unFullScreen.Clear();
                this.popOut.Clear();
                this.customClick.Clear();
                this.xFlip.Clear();
                this.yFlip.Clear();
                this.quality.Clear();
                this.zoomValue.Clear();
                this.crosshairMode.Clear();
                this.subFrameMode.Clear();
                this.leftMouseAction.Clear();
                this.rightMouseAction.Clear();
                this.showPixelValue.Clear();
            }
            else
            {
                // Non-null branch: each holder is pointed at the corresponding member of the
                // incoming viewer. A new property added to this class needs a line in both
                // branches or it will keep pointing at the old viewer.
                this.preFilterImage.Set(viewer.PreFilterImage);
                this.bitmap.SetHandler(viewer.Bitmap);
                this.cameraWidth.SetHandler(viewer.CameraWidth);
                this.cameraHeight.SetHandler(viewer.CameraHeight);
                this.subframe.Set(viewer.Subframe);
                this.reportMouseImageValue.SetHandler(viewer.ReportMouseImageValue);
                this.mouseImageX.SetHandler(viewer.MouseImageX);
                this.mouseImageY.SetHandler(viewer.MouseImageY);
                this.mouseImageValue.SetHandler(viewer.MouseImageValue);
                this.resize.Set(viewer.Resize);
                this.fullScreen.Set(viewer.FullScreen);
                this.unFullScreen.Set(viewer.UnFullScreen);
                this.popOut.Set(viewer.PopOut);
                this.customClick.Set(viewer.CustomClick);
                this.xFlip.SetHandler(viewer.XFlip);
                this.yFlip.SetHandler(viewer.YFlip);
                this.quality.SetHandler(viewer.Quality);
                this.zoomValue.SetFrom(viewer.ZoomValue);
                this.crosshairMode.SetHandler(viewer.CrosshairMode);
                this.subFrameMode.SetHandler(viewer.SubFrameMode);
                this.leftMouseAction.SetHandler(viewer.LeftMouseAction);
                this.rightMouseAction.SetHandler(viewer.RightMouseAction);
                this.showPixelValue.SetHandler(viewer.ShowPixelValue);
            }
        }

        /// <summary>
        /// Passes a mouse rectangle to the current viewer unchanged. With no viewer attached the
        /// call is silently dropped.
        /// </summary>
        public void OnRectangle(ImageViewerMouseAction action, int x, int y, int w, int h)
        {
            // Guards the window after Clear, when there is no viewer to receive the call.
            if (this.viewer == null)
            {
                return;
            }

            this.viewer.OnRectangle(action, x, y, w, h);
        }

        /// <summary>
        /// Forwards a custom click at image coordinates x, y to the current viewer. With no viewer
        /// attached it does nothing.
        /// </summary>
        public void OnCustomClick(int x, int y)
        {
            if (this.viewer == null)
            {
                return;
            }

            this.viewer.OnCustomClick(x, y);
        }

        /// <summary>
        /// Like every property below, this returns the holder field rather than the viewer's own
        /// member. The returned object stays the same across Set calls, so subscribers need not
        /// re-subscribe when the viewer changes.
        /// </summary>
        public ISmartFireAndForget<IPreFilteredImage> PreFilterImage
        {
            get
            {
                return this.preFilterImage;
            }
        }

        public ISmartHandler<IIxsalinBitmap> Bitmap
        {
            get
            {
                return this.bitmap;
            }
        }
        
        public ISmartHandler<int> CameraWidth
        {
            get
            {
                return this.cameraWidth;
            }
        }

        public ISmartHandler<int> CameraHeight
        {
            get
            {
                return this.cameraHeight;
            }
        }

        /// <summary>
        /// Returns the SubframeHolder, which was retargeted with Set rather than SetHandler.
        /// </summary>
        public ISubframe Subframe
        {
            get
            {
                return this.subframe;
            }
        }

        public ISetableSmartHandler<bool> ReportMouseImageValue
        {
            get
            {
                return this.reportMouseImageValue;
            }
        }

        public ISetableSmartHandler<int> MouseImageX
        {
            get
            {
                return this.mouseImageX;
            }
        }

        public ISetableSmartHandler<int> MouseImageY
        {
            get
            {
                return this.mouseImageY;
            }
        }

        public ISetableSmartHandler<float> MouseImageValue
        {
            get
            {
                return this.mouseImageValue;
            }
        }

        /// <summary>
        /// The button properties return the ImageViewerButtonHolder instances, so a caller sees
        /// updated content, visibility and action after a viewer swap.
        /// </summary>
        public IImageViewerButton Resize
        {
            get
            {
                return this.resize;
            }
        }

        public IImageViewerButton FullScreen
        {
            get
            {
                return this.fullScreen;
            }
        }

        public IImageViewerButton UnFullScreen
        {
            get
            {
                return this.unFullScreen;
            }
        }

        public IImageViewerButton PopOut
        {
            get
            {
                return this.popOut;
            }
        }

        /// <summary>
        /// A function holder, retargeted in Set from the viewer's CustomClick.
        /// </summary>
        public ISmartFunction<CustomClickPoint> CustomClick
        {
            get
            {
                return this.customClick;
            }
        }

        public ISetableSmartHandler<bool> XFlip 
        {
            get
            {
                return this.xFlip;
            }
        } 

        public ISetableSmartHandler<bool> YFlip 
        {
            get
            {
                return this.yFlip;
            }
        }

        public ISetableSmartHandler<ImageQualityType> Quality 
        {
            get
            {
                return this.quality;
            }
        }

        /// <summary>
        /// Returns the range holder filled by SetFrom in Set.
        /// </summary>
        public ISmartRangeDouble ZoomValue 
        {
            get
            {
                return this.zoomValue;
            }
        }

        public ISetableSmartHandler<CrosshairMode> CrosshairMode 
        {
            get
            {
                return this.crosshairMode;
            }
        }

        public ISetableSmartHandler<bool> SubFrameMode 
        {
            get
            {
                return this.subFrameMode;
            }
        } 

        public ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction 
        {
            get
            {
                return this.leftMouseAction;
            }
        }

        public ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction 
        {
            get
            {
                return this.rightMouseAction;
            }
        }

        /// <summary>
        /// The last of the mirrored settings; like the others it falls back to its holder after
        /// Clear.
        /// </summary>
        public ISetableSmartHandler<bool> ShowPixelValue 
        {
            get
            {
                return this.showPixelValue;
            }
        }        
    }
}
