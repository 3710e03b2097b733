/*
 * Displays camera frames on a pannable SkiaSharp canvas and lets the user pick a sensor subframe
 * by right-dragging a rectangle. Setting Camera subscribes to connection, full-frame and
 * image-generated events. A connection update fits the full sensor frame to the canvas, and each
 * generated image decides whether the next decoded bitmap is shown as the full frame or as a
 * subframe. ImageFilter supplies the bitmaps, which OnBitmapUpdated decodes, while Settings
 * supplies the flip and crosshair options. Touch handlers keep a shared pan offset and selection
 * rectangle that PaintMainCanvas reads on every redraw, and a right-release converts the selection
 * into sensor pixels and sends it to the camera.
 */
using System;
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ixsalin.IxsalinXamarin.Mac.Controls.Image;

namespace Ixsalin.IxsalinXamarin.Mac.Controls{
    /// <summary>
    /// Interaction logic for ImageControl.xaml
    /// </summary>
	public partial class ImageControl: ScrollView{
		public static readonly BindableProperty ImageFilterProperty = BindableProperty.Create(propertyName: "ImageFilter",
		                                                                                      returnType: typeof(IImageFilter),
                                                                                               declaringType: typeof(ImageControl),
		                                                                                      defaultValue: null,
		                                                                                      defaultBindingMode: BindingMode.OneWay,
		                                                                                      propertyChanged: (obj, newVal, oldVal) => {
																							      if(obj is ImageControl imgControl){

																								      // When Replace runs, the imageFilter field still
																								      // holds the previous filter, so the call sees both
																								      // the old and the new host. The field is assigned
																								      // only afterwards, and OnBitmapUpdated reads bitmaps
																								      // through that field.
																								      SmartHandler.Replace<IIxsalinBitmap, IImageFilter>(oldHost: imgControl.imageFilter,
                                                                                                                                                              newHost: imgControl.ImageFilter,
																								                                              handler: imgControl.OnBitmapUpdated,
																								                                              func: (i) => i.Bitmap);
																								      imgControl.imageFilter = imgControl.ImageFilter;
																							      }
		                                                                                      });
		public IImageFilter ImageFilter{
			get => (IImageFilter)GetValue(ImageFilterProperty);
			set => SetValue(ImageFilterProperty, value);
		}

		public static readonly BindableProperty SettingsProperty = BindableProperty.Create(propertyName: "Settings",
																						  returnType: typeof(IImageControlSettings),
												                                          declaringType: typeof(ImageControl),
																						  defaultValue: null,
                                                                                          defaultBindingMode: BindingMode.OneWay,
                                                                                          propertyChanged: (obj, newVal, oldVal) => {
																						      if(obj is ImageControl imgControl){

																								  // All three calls read the previous settings from
																								  // the settings field, so the field is overwritten
																								  // only after the last call. XFlip and YFlip both
																								  // route to AssertImageDirection, which reads both
																								  // flags at once.
																								  SmartHandler.Replace<bool, IImageControlSettings>(oldHost:imgControl.settings, 
																						                                                            newHost:imgControl.Settings, 
																								                                                    handler: imgControl.AssertImageDirection, 
																								                                                    func: (i) => i.XFlip);
																								  SmartHandler.Replace<bool, IImageControlSettings>(oldHost:imgControl.settings, 
																						                                                            newHost:imgControl.Settings, 
																								                                                    handler: imgControl.AssertImageDirection, 
																								                                                    func: (i) => i.YFlip);
																								  SmartHandler.Replace<CrosshairMode, IImageControlSettings>(oldHost:imgControl.settings, 
                                                                                                                                                              newHost:imgControl.Settings, 
                                                                                                                                                              handler: imgControl.AssertShowCrossHairs, 
                                                                                                                                                              func: (i) => i.CrosshairMode);
																								  imgControl.settings = imgControl.Settings;
																						      }
		                                                                                  });
        public IImageControlSettings Settings{
            get => (IImageControlSettings)GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

		public static readonly BindableProperty CameraProperty = BindableProperty.Create(propertyName: "Camera",
                                                                                         returnType: typeof(ICamera2),
                                                                                         declaringType: typeof(ImageControl),
                                                                                         defaultValue: null,
                                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                                         propertyChanged: (obj, newVal, oldVal) => {
                                                                                             if (obj is ImageControl imgControl){

                                                                                                 // The camera is stored before subscribing.
                                                                                                 // Connection changes then drive the fit-to-canvas
                                                                                                 // layout, full-frame commands clear the pending
                                                                                                 // subframe, and each generated image sets the
                                                                                                 // full-or-sub display choice.
                                                                                                 imgControl.camera = imgControl.Camera;
                                                                                                 imgControl.camera.Connection.IsConnected.Updated += imgControl.OnCameraConnectionUpdated;
                                                                                                 imgControl.camera.Subframe.SetFullFrame.Invoked += imgControl.OnFullFrame;
                                                                                                 imgControl.camera.ImageGenerated.Updated += imgControl.OnImageGenerated;
                                                                                             }
                                                                                         });
        public ICamera2 Camera{
            get => (ICamera2)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        public static readonly BindableProperty ShowPixelValueProperty = BindableProperty.Create(propertyName: "ShowPixelValue",
                                                                                                 returnType: typeof(bool),
                                                                                                 declaringType: typeof(ImageControl),
                                                                                                 defaultValue: false,
                                                                                                 defaultBindingMode: BindingMode.OneWay,
                                                                                                 propertyChanged: (obj, newVal, oldVal) =>
                                                                                                 {
                                                                                                     if (obj is ImageControl imgControl)
                                                                                                     {
                                                                                                         imgControl.showPixelValue = imgControl.ShowPixelValue;
                                                                                                     }
                                                                                                 });
        public bool ShowPixelValue{
            get => (bool)GetValue(ShowPixelValueProperty);
            set => SetValue(ShowPixelValueProperty, value);
        }

        private int i;
        /// <summary>
        /// Its height is added when converting a right-press Y coordinate into selection
        /// coordinates.
        /// </summary>
        public Grid histGrid;
        /// <summary>
        /// Shown as soon as the image is dragged, and hidden again by OnResize.
        /// </summary>
        public Frame buttonFrame;

        public ISmartAction resetMagnification;
        private ICamera2 camera;
        private bool showPixelValue;
        private IImageFilter imageFilter;
        private IImageControlSettings settings;

        private CrossHairsControl crosshairs;

        /// <summary>
        /// Holds the decoded frames. Both start as 1x1 placeholders so painting has a bitmap before
        /// the first frame arrives, and each is disposed when a new decode replaces it.
        /// </summary>
        private SKBitmap subBitmap;
        private SKBitmap fullBitmap;

        /// <summary>
        /// Sensor size in pixels, and that size scaled to fit the canvas. Their ratio converts a
        /// selection back into sensor pixels.
        /// </summary>
        private Vec2<float> fullFrame;
        private Vec2<float> fullFrameScaled;

        //rois
		private SKRect mainImageDrawRect;
        /// <summary>
        /// Where the last subframe image is drawn, fixed at the moment that image was generated.
        /// </summary>
        private SKRect subImageDrawRect;

        /// <summary>
        /// Selection rectangle in unpanned canvas coordinates, the same space as mainImageDrawRect.
        /// </summary>
        private SKRect subImageFrameRect;
        
		private float defaultImageScale;
		private Vec2<float> defaultImageLocation;

        /// <summary>
        /// Image rectangle including the current pan. Subtracting the pan gives back the default
        /// position.
        /// </summary>
        private SKRect imageLocation;

        private bool flipX;
        private bool flipY;

        /// <summary>
        /// nextImageIsSub is set when a selection starts and cleared when the camera reports full
        /// frame. OnImageGenerated copies it into currentImageIsSub, which picks both the decode
        /// target and what gets painted.
        /// </summary>
        private bool currentImageIsSub;
        private bool nextImageIsSub;

        /// <summary>
        /// Pan state: dDrag is the total offset shown now, and lastDrag is the offset kept from
        /// earlier drags, so a new drag continues from where the last one stopped.
        /// </summary>
        private Point dragStart;
        private Point dDrag;
        private Point lastDrag;

        private Point subDragStart;
        private Point subDrag;

        #region Constructors.
        public ImageControl(){

            InitializeComponent();

            defaultImageLocation = new Vec2<float>();
			fullFrameScaled = new Vec2<float>();

			fullBitmap = new SKBitmap(1, 1);
			subBitmap = new SKBitmap(1, 1);

			lastDrag = new Point();
			imageLocation = new SKRect();

			currentImageIsSub = false;

			// This control has no magnification of its own, so resetting it does nothing.
			resetMagnification = SmartAction.Empty;

			crosshairs = new CrossHairsControl(canvasView: MainCanvas);
			// Applies the crosshair mode only if a settings object has already been stored when
			// the constructor reaches this point.
			if (settings != null){
				crosshairs.CrosshairMode = settings.CrosshairMode.Value;
			}
        }
        #endregion

        /// <summary>
        /// Returns the pan and image position to the centred layout last computed in
        /// OnCameraConnectionUpdated. The fit scale itself is not recomputed.
        /// </summary>
        public void OnResize(){
            resetMagnification.Perform();
            dDrag = new Point();
			imageLocation.Location = new SKPoint(x: defaultImageLocation.X,
                                          y: defaultImageLocation.Y);
			
			buttonFrame.IsVisible = false;
            lastDrag = new Point();
			MainCanvas.InvalidateSurface();
        }

        #region OnActions.
        private void OnCameraConnectionUpdated(){
			
			fullFrame = new Vec2<float>(X: camera.NmrPixelsX.Value,
										Y: camera.NmrPixelsY.Value);

			// The fit scale is the smaller canvas-to-sensor ratio, so the whole frame fits. For
			// example, an 800x600 canvas and a 4000x2000 sensor give min(0.2, 0.3) = 0.2, a scaled
			// size of 800x400 and a centred origin of (0, 100).
			defaultImageScale = Math.Min((float)MainCanvas.Width / fullFrame.X,
										 (float)MainCanvas.Height / fullFrame.Y);

			fullFrameScaled = new Vec2<float>(X: (defaultImageScale * fullFrame.X),
											  Y: (defaultImageScale * fullFrame.Y));

            defaultImageLocation.X = (((float)MainCanvas.Width) - fullFrameScaled.X) / 2;
			defaultImageLocation.Y = (((float)MainCanvas.Height) - fullFrameScaled.Y) / 2;

			// mainImageDrawRect stays unpanned, because the pan is applied as a canvas translation
			// when painting.
			mainImageDrawRect = new SKRect(left: defaultImageLocation.X,
										   top: defaultImageLocation.Y,
                                           right: defaultImageLocation.X + fullFrameScaled.X,
										   bottom: defaultImageLocation.Y + fullFrameScaled.Y);

			imageLocation.Location = new SKPoint(defaultImageLocation.X, defaultImageLocation.Y);
			imageLocation.Size = new SKSize(fullFrameScaled.X, fullFrameScaled.Y);
            MainCanvas.InvalidateSurface();
		}

        private void OnTouchAction(object sender, TouchActionEventArgs args){
            switch (args.Type){ 
				case TouchActionType.LeftPressed:
					dragStart.X = args.Location.X;
					dragStart.Y = args.Location.Y;
					break;
				case TouchActionType.LeftMoved:
					// The offset is this drag plus all earlier ones. The Y offset is applied with
					// reversed sign, matching the -dDrag.Y translation in PaintMainCanvas.
					dDrag.X = (args.Location.X - dragStart.X) + lastDrag.X;
					dDrag.Y = (args.Location.Y - dragStart.Y) + lastDrag.Y;
					imageLocation.Location = new SKPoint(x:(float)(defaultImageLocation.X + dDrag.X),
														y:(float)(defaultImageLocation.Y - dDrag.Y));
                    buttonFrame.IsVisible = true;
					break;
				case TouchActionType.LeftReleased:
                    // Keeping the offset lets the next press start from the current position
                    // instead of snapping back.
                    lastDrag.X = dDrag.X;
                    lastDrag.Y = dDrag.Y;
					break;
				case TouchActionType.RightPressed:
					nextImageIsSub = true;
                    subDragStart = args.Location;
					// The press point is moved back into unpanned coordinates. Y is reflected
					// against the combined canvas and histogram height, then shifted by the Y pan.
					subImageFrameRect.Location = new SKPoint(x: (float)(args.Location.X - dDrag.X),
                                                             y: (float)(MainCanvas.Height + histGrid.Height - args.Location.Y + dDrag.Y));
					subImageFrameRect.Size = new SKSize(0, 0);
					break;
				case TouchActionType.RightMoved:
					subDrag.X = args.Location.X - subDragStart.X;
					subDrag.Y = args.Location.Y - subDragStart.Y;

					// Height is negated for the reflected Y axis. Either size can be negative,
					// depending on which way the user drags.
					subImageFrameRect.Size = new SKSize((float)subDrag.X, (float)subDrag.Y * -1);
					break;
				case TouchActionType.RightReleased:

					// Normalises a negative width. Setting Size keeps Left, so for Left 100 and
					// width -40 the size becomes 40 (Right 140). Moving Location to 100 - 40 = 60
					// then gives the span 60 to 100 that the user actually dragged.
					if (subImageFrameRect.Width < 0){
						subImageFrameRect.Size = new SKSize(subImageFrameRect.Width * -1, subImageFrameRect.Height);
                        subImageFrameRect.Location = new SKPoint(subImageFrameRect.Left - subImageFrameRect.Width, subImageFrameRect.Top);
                    }
					if (subImageFrameRect.Height < 0){
						subImageFrameRect.Size = new SKSize(subImageFrameRect.Width, subImageFrameRect.Height * -1);
                        subImageFrameRect.Location = new SKPoint(subImageFrameRect.Left, subImageFrameRect.Top - subImageFrameRect.Height);
                    }

                    // Removing the pan from imageLocation gives the image rectangle in the same
                    // unpanned space as the selection.
                    SKRect mainFrame = new SKRect(left: imageLocation.Left - (float)dDrag.X,
                                                  top: imageLocation.Top + (float)dDrag.Y,
                                                  right: imageLocation.Right - (float)dDrag.X,
                                                  bottom: imageLocation.Bottom + (float)dDrag.Y);

					// A selection lying wholly outside the image restores the full sensor frame.
					if (!subImageFrameRect.IntersectsWith(mainFrame)){
						camera.Subframe.SetFullFrame.Perform();
					} else {

						// Left and top clipping move the edge and shrink the size. Right and
						// bottom clipping only shrink it, because setting Size keeps Left and Top.
						if (subImageFrameRect.Left < mainFrame.Left){
							subImageFrameRect.Size = new SKSize(subImageFrameRect.Width - (mainFrame.Left - subImageFrameRect.Left), subImageFrameRect.Height);
                            subImageFrameRect.Location = new SKPoint(mainFrame.Left, subImageFrameRect.Top);
						}

						if (subImageFrameRect.Top < mainFrame.Top){
							subImageFrameRect.Size = new SKSize(subImageFrameRect.Width, subImageFrameRect.Height - (mainFrame.Top - subImageFrameRect.Top));
                            subImageFrameRect.Location = new SKPoint(subImageFrameRect.Left, mainFrame.Top);
						}

						if (subImageFrameRect.Right > mainFrame.Right){
							subImageFrameRect.Size = new SKSize(subImageFrameRect.Width - (subImageFrameRect.Right - mainFrame.Right), subImageFrameRect.Height);
						}

						if (subImageFrameRect.Bottom > mainFrame.Bottom){
							subImageFrameRect.Size = new SKSize(subImageFrameRect.Width, subImageFrameRect.Height - (subImageFrameRect.Bottom - mainFrame.Bottom));
						}

                        // These ratios undo the fit scale. With a scale of 0.2 each ratio is 5, so
                        // a 50x40 selection at (100, 150) over an origin of (0, 100) maps to X
                        // 500, Y 250 and a size of 250x200 sensor pixels.
                        float xScale = fullFrame.X / fullFrameScaled.X;
                        float yScale = fullFrame.Y / fullFrameScaled.Y;

                        int X = (int)((subImageFrameRect.Left - defaultImageLocation.X) * xScale);
                        int Y = (int)((subImageFrameRect.Top - defaultImageLocation.Y) * yScale);
                        int Width = (int)(subImageFrameRect.Width * xScale);
                        int Height = (int)(subImageFrameRect.Height * yScale);

						// A selection that truncates to zero width or height, such as a plain
						// right click, falls back to the full frame.
						if (Width != 0 && Height != 0){

                            // The sensor row origin is counted from the other edge. With 2000
                            // rows, Y 250 and height 200, it becomes 2000 - 200 - 250 = 1550.
                            ISubframeExtender.Set(camera.Subframe, X, (camera.NmrPixelsY.Value - ((int)(Height + 0.5)) - ((int)(Y + 0.5))), Width, Height);
						} else{
							camera.Subframe.SetFullFrame.Perform();
						}
					}

					break;
			}
            MainCanvas.InvalidateSurface();
        }

		private void OnBitmapUpdated(){

            // The decoded bitmap goes to the sub or full slot according to currentImageIsSub as
            // last set by OnImageGenerated, so that flag must be current when the bitmap arrives.
            Performance.App.TimeAction(IxsalinImagePerformanceSections.DrawImage, () => { 
				
				IIxsalinBitmap ixsalinBitmap = imageFilter.Bitmap.Value;

				switch (ixsalinBitmap.Type){
				
					case BitmapType.Standard:

						BitmapCreator bitmapCreator = ixsalinBitmap.GetBitmapAs<BitmapCreator>();

						if (currentImageIsSub){
                            // The decoded image is encoded data read through a stream, not raw
                            // pixels; the previous bitmap is disposed once replaced.
                            SKBitmap oldSubBitmap = subBitmap;
                            subBitmap = SKBitmap.Decode(new System.IO.MemoryStream(bitmapCreator.Bytes));
                            oldSubBitmap?.Dispose();
                        } else {
							SKBitmap oldFullBitmap = fullBitmap;
							fullBitmap = SKBitmap.Decode(new System.IO.MemoryStream(bitmapCreator.Bytes));
							oldFullBitmap?.Dispose();
						}
						
						MainCanvas.InvalidateSurface();
						break;
                    case BitmapType.WritableBitmap:
						// Writable bitmaps are only reported, not drawn, so the last decoded
						// bitmap stays on screen.
						DebugReporter.WriteMessage("Trying to draw writeable bitmap on mac.");

                        break;
				}
			});
		}

        /// <summary>
        /// Clears the pending subframe only once the camera confirms full frame, which also stops
        /// the orange selection outline from being drawn.
        /// </summary>
        void OnFullFrame(){
            if (camera.Subframe.IsFullFrame.Value){
                nextImageIsSub = false;
            }
        }

        /// <summary>
        /// Latches the pending choice for this image and copies the selection as its draw position,
        /// so later selection edits do not move an image already on screen.
        /// </summary>
        private void OnImageGenerated(IRawImage img){
            if (nextImageIsSub){
                currentImageIsSub = true;
                subImageDrawRect = new SKRect(left: subImageFrameRect.Left,
                                              top: subImageFrameRect.Top,
                                              right: subImageFrameRect.Left + subImageFrameRect.Width,
                                              bottom: subImageFrameRect.Top + subImageFrameRect.Height);
            } else {
                currentImageIsSub = false;
            }
        }

        #endregion

        /// <summary>
        /// Both flip settings route here, so each call re-reads both flags. Nothing happens until a
        /// settings object is stored.
        /// </summary>
        private void AssertImageDirection(){
            if (settings == null) return;
            flipX = settings.XFlip.Value;
            flipY = settings.YFlip.Value;
            MainCanvas.InvalidateSurface();
		}
		/// <summary>
		/// Both canvases are refreshed because image-mode crosshairs are painted on MainCanvas and
		/// screen-mode ones on CrosshairCanvas.
		/// </summary>
		private void AssertShowCrossHairs(){
            if (crosshairs == null || settings == null)
            {
                return;
            }
			crosshairs.CrosshairMode = settings.CrosshairMode.Value;
            MainCanvas.InvalidateSurface();
			CrosshairCanvas.InvalidateSurface();
		}


		#region rendering
		private void PaintMainCanvas(object sender, SKPaintSurfaceEventArgs args){
			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            // The pan applies to everything drawn below, including the image-mode crosshair, with
            // Y negated as in the touch handler.
            canvas.Translate((float)dDrag.X, (float)dDrag.Y * -1);

            if (!currentImageIsSub)
            {
                Point imageCentre = new Point(mainImageDrawRect.Left + (mainImageDrawRect.Width / 2),
                                              mainImageDrawRect.Top + (mainImageDrawRect.Height / 2));

                // Flips mirror around the image centre inside Save/Restore, so only the full
                // bitmap is mirrored and the subframe and outlines are not.
                canvas.Save();
                if (flipX == true){
                    canvas.Scale(-1, 1, (float)imageCentre.X, (float)imageCentre.Y);
                }

                if (flipY == true){
                    canvas.Scale(1, -1, (float)imageCentre.X, (float)imageCentre.Y);
                }

                canvas.DrawBitmap(fullBitmap, mainImageDrawRect);
                canvas.Restore();
            }

            // The red outline marks the full-frame area even while a subframe is displayed.
            using (SKPaint p = new SKPaint())
            {
                p.Color = SKColors.Red;
                p.Style = SKPaintStyle.Stroke;
                p.StrokeWidth = 3;
                canvas.DrawRect(mainImageDrawRect, p);
            }
			

            if (currentImageIsSub)
            {
                canvas.DrawBitmap(subBitmap, subImageDrawRect);
            }

			// The orange outline shows the selection while a subframe is requested and not yet
			// cancelled by a full-frame command.
			if (nextImageIsSub){
                using (SKPaint p = new SKPaint())
                {
                    p.Color = SKColors.Orange;
                    p.Style = SKPaintStyle.Stroke;
                    p.StrokeWidth = 3;
                    canvas.DrawRect(subImageFrameRect, p);
                }
			}

            // Drawn after the translation, so this crosshair moves with the panned image.
            if (crosshairs.CrosshairMode == CrosshairMode.Image){

				using (SKPaint p = new SKPaint()){
					p.Style = SKPaintStyle.Stroke;
                    p.Color = Color.Red.ToSKColor();
					p.StrokeWidth = 2;
					canvas.DrawLine(x0: 0, y0: info.Height/2, x1: info.Width, y1: info.Height / 2, paint: p);
                    canvas.DrawLine(x0: info.Width / 2, y0: 0, x1: info.Width/2, y1: info.Height, paint: p);
					canvas.DrawCircle(cx: info.Width / 2, cy: info.Height / 2, radius: 100, paint: p);
				}
			}
		}

		void PaintCrosshairCanvas(object sender, SKPaintSurfaceEventArgs args){
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            // CrosshairCanvas has no translation, so screen-mode crosshairs stay fixed at the view
            // centre.
            if (crosshairs.CrosshairMode == CrosshairMode.Screen)
            {

                using (SKPaint p = new SKPaint())
                {
                    p.Style = SKPaintStyle.Stroke;
                    p.Color = Color.Red.ToSKColor();
                    p.StrokeWidth = 2;
                    canvas.DrawLine(x0: 0, y0: info.Height / 2, x1: info.Width, y1: info.Height / 2, paint: p);
                    canvas.DrawLine(x0: info.Width / 2, y0: 0, x1: info.Width / 2, y1: info.Height, paint: p);
                    canvas.DrawCircle(cx: info.Width / 2, cy: info.Height / 2, radius: 100, paint: p);
                }
            }
		}
		#endregion
    }

    #region Utils.
    /// <summary>
    /// A mutable reference pair. defaultImageLocation is updated in place through its fields.
    /// </summary>
    public class Vec2<T> {
        public T X;
        public T Y;

        public Vec2() { }

        public Vec2(T X, T Y) {
            this.X = X;
            this.Y = Y;
        }
    }
    #endregion
}
