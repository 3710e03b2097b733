/*
 * Double-buffers camera frames for fast mode and decides which of them are offered for display.
 * Update copies each incoming frame into one of two reusable ImageInfo slots, passes the raw
 * buffer to the stream writer, and sets latest according to the writer's drawing mode. CreateImage
 * returns latest once per batch of updates and null otherwise. Both methods run under padlock,
 * because they share the slots, updateOne, updated and latest.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class CameraFastModeImageManager : BaseListener {
        /// <summary>
        /// Picks the slot that the next frame is written into: true selects one and false selects
        /// two. It flips each time a frame is taken from a slot.
        /// </summary>
        bool updateOne;
		/// <summary>
		/// Set by Update and cleared by CreateImage, so one run of Update calls yields at most one
		/// non-null result from CreateImage.
		/// </summary>
		bool updated;

        /// <summary>
        /// One reusable frame slot. hasImage marks a frame that Set has stored and CreateRawImage
        /// has not yet handed out.
        /// </summary>
        class ImageInfo {
            ImageType imageType;
            ImageDetails imageDetails;
            PixelList pixelList;

            bool hasImage;

            public ImageInfo() {
                // Placeholder details with every value zero. Set overwrites each field, so nothing
                // here reaches a created image unless CreateRawImage is called before any Set.
                imageDetails = new ImageDetails(0, 0, 0, 0, 0, 0, 0, 0, TimeSpan.Zero, DateTime.Now, 0, 0,
                    (ushort)0,
                    (ushort)0,
                    (ushort)0,
                    0.0,
                    0.0
                    );
                pixelList = new PixelList();
            }

            public void Set(int x,
                    int y,
                    int width,
                    int height,
                    int xBin,
                    int yBin,
                    IntPtr imageData,
                    ImageType imageType,
                    double xPixelMicrons,
                    double yPixelMicrons,
                    TimeSpan exposureTime,
                    DateTime dateObs,
                    int xBayerOffset,
                    int yBayerOffset,
                    ushort? gain,
                    ushort? offset,
                    ushort? filter,
                    double? setTemp,
                    double? ccdTemp
                    ) {            
                // The pixel list is reused between frames, so it is resized to the new frame size
                // before the copy.
                pixelList.SetPixels(width, height);

                using (var p = new SafeUShortPointerIntPtr(imageData, 0))
                using (var p2 = pixelList.CreatePixelPointer()) {
                    // Copies width * height elements from the caller's buffer into the slot's own
                    // pixel list. For a 640 x 480 frame that is 307200 elements, so imageData must
                    // hold at least that many.
                    MemoryHelper.Copy(p, p2, width * height);
                }

                imageDetails.X = x;
                imageDetails.Y = y;
                imageDetails.Width = width;
                imageDetails.Height = height;
                imageDetails.XBin = xBin;
                imageDetails.YBin = yBin;
                imageDetails.XPixelMicrons = xPixelMicrons;
                imageDetails.YPixelMicrons = yPixelMicrons;
                imageDetails.ExposureTime = exposureTime;
                imageDetails.DateObs = dateObs;
                imageDetails.XBayerOffset = xBayerOffset;
                imageDetails.YBayerOffset = yBayerOffset;
                imageDetails.Gain = gain;
                imageDetails.Offset = offset;
                imageDetails.Filter = filter;
                imageDetails.SetTemp = setTemp;
                imageDetails.CCDTemp = ccdTemp;
                this.imageType = imageType;

                // Set last, after the pixels and details are in place, so the slot is only marked
                // once it is complete.
                hasImage = true;
            }

            /// <summary>
            /// Hands out the stored frame at most once. Clearing hasImage makes a second call
            /// return null until the next Set.
            /// </summary>
            public IRawImage CreateRawImage() {
                if (hasImage) {
                    hasImage = false;
                    return new RawImage(imageDetails, imageType, pixelList, BinningInfo.Standard, null);
                }

                return null;
            }
        }

		ImageInfo one;
		ImageInfo two;

		/// <summary>
		/// Guards the two slots, updateOne, updated and latest against concurrent Update and
		/// CreateImage calls.
		/// </summary>
		object padlock;
		/// <summary>
		/// The frame chosen for display by the drawing-mode rules. It stays null when the mode
		/// skips a frame.
		/// </summary>
		IRawImage latest;

        IFastModeStreamWriter writer;

		public CameraFastModeImageManager(IFastModeStreamWriter writer = null) {
			one = new ImageInfo();
			two = new ImageInfo();
			updateOne = true;
			padlock = new object();
			updated = false;

			this.writer = writer;

			FirstTime = true;
			Imaging = false;

            drawEverySW = System.Diagnostics.Stopwatch.StartNew();

            if (writer != null) {
                // Listening only happens when a writer was supplied. State changes then drive
                // OnUpdateDrawingMode.
                AddListen(writer.State, OnUpdateDrawingMode);
            }
		}
			

        System.Diagnostics.Stopwatch drawEverySW;
        /// <summary>
        /// Restarts the interval clock when streaming begins in DrawEvery mode, so the first
        /// interval counts from the start of the stream and not from construction.
        /// </summary>
        void OnUpdateDrawingMode() {
            if (writer.State.Value == FastModeTempFileWriterState.Streaming &&
                writer.DrawingMode.Value == FastModeDrawingMode.DrawEvery) {
                drawEverySW = System.Diagnostics.Stopwatch.StartNew();
            }
        }


		/// <summary>
		/// Read only by the DrawFirst rule. FirstTime is cleared after the first frame it draws.
		/// </summary>
		public bool FirstTime { get; set; }
		public bool Imaging { get; set; }

		public void Update(
				int x,
				int y,
				int width,
				int height,
				int xBin,
				int yBin,
				IntPtr imageData,
                ImageType imageType,
				double xPixelMicrons,
				double yPixelMicrons,
				TimeSpan exposureTime,
				DateTime dateObs,
				int xBayerOffset,
				int yBayerOffset,
				ushort? gain,
				ushort? offset,
				ushort? filter,
				double? setTemp,
				double? ccdTemp
			) {
			lock (padlock) {
				var current = updateOne ? one : two;
                current.Set(
                    x,
                    y,
                    width,
                    height,
                    xBin,
                    yBin,
                    imageData,
                    imageType,
                    xPixelMicrons,
                    yPixelMicrons,
                    exposureTime,
                    dateObs,
                    xBayerOffset,
                    yBayerOffset,
                    gain,
                    offset,
                    filter,
                    setTemp,
                    ccdTemp
                    );


                // Set has just marked the slot, so this call yields an image and clears the slot's
                // flag.
                var image = current.CreateRawImage();
                if(image != null) {
                    updated = true;
                    // The next frame goes into the other slot, so consecutive frames alternate
                    // between one and two.
                    updateOne = !updateOne;

                    // The writer receives the caller's original buffer pointer, not the slot's
                    // copy.
                    writer.AddImage(imageData);
                    
                    switch(writer.DrawingMode.Value) {
                        case FastModeDrawingMode.None:
                            latest = null;
                            break;
                        case FastModeDrawingMode.DrawFirst:
                            // Draws only the first frame taken while Imaging is true. Later frames
                            // leave latest null until FirstTime is set again.
                            if(FirstTime && Imaging) {
                                FirstTime = false;
                                latest = image;
                            } else {
                                latest = null;
                            }
                            break;
                        case FastModeDrawingMode.DrawAll:
                            latest = image;
                            break;
                        case FastModeDrawingMode.DrawEvery:
                            // Whole seconds are compared with a strict greater-than. With
                            // DrawEvery set to 2, 2999 ms gives 2, which does not count, and 3000
                            // ms gives 3, which does. So frames are drawn about every 3 s, and the
                            // clock restarts on each drawn frame.
                            if(drawEverySW.ElapsedMilliseconds/1000 > writer.DrawEvery.Value.Value) {
                                latest = image;
                                drawEverySW.Restart();
                            } else {
                                latest = null;
                            }
                            
                            break;
                        default:
                            latest = null;
                            break;
                    }
                }
			}
		}

		/// <summary>
		/// Picks up a frame left in the current slot, if any, and then returns latest only if
		/// Update has run since the last call.
		/// </summary>
		public IRawImage CreateImage() {
			lock (padlock) {
				// After Update has flipped updateOne, this is the slot for the next frame, which
				// normally has no pending image.
				var current = updateOne ? one : two;
				var image = current.CreateRawImage();

				if (image != null) {
					updateOne = !updateOne;
                    latest = image;                   
				}

				if (updated) {
					updated = false;
					return latest;
				}
				return null;
			}
		}
	}
}
