/*
 * Handles each raw frame in turn: it applies permanent hot pixel removal to unbinned frames, hands
 * the frame to the auto saver, feeds it to an owned AstroImageStacker2 and then saves the details.
 * The stacker is added as a child when the object is built, and its stacked result is exposed.
 */
using Ixsalin.Core;
using System;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Image
{
	public class RawImageStacker : BaseListener, IRawImageStacker
	{
		public RawImageStacker(
			ITimingHelper timingHelper,
			IAutoSaver autoSaver,
			IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
		{
			this.autoSaver = autoSaver;
			this.imageStacker = this.AddChild<AstroImageStacker2>(new AstroImageStacker2(timingHelper, memoryMappedFileFactory));
		}

		public void Update(IRawImage rawImage)
		{
			if (rawImage == null)
			{
				return;
			}

			// This runs before saving and stacking, so both receive the frame after hot pixel
			// removal.
			RemovePermanentHotPixels(rawImage);

			this.autoSaver.SaveImage(rawImage.Details, rawImage.Pixels, rawImage.Type == ImageType.Colour);
			this.imageStacker.Update(rawImage);

			this.autoSaver.SaveDetails();
		}

		private static void RemovePermanentHotPixels(IRawImage rawImage)
		{
			if (rawImage == null)
			{
				return;
			}

			// The permanent list is applied only at 1x1 binning; a frame binned on either axis
			// keeps its pixels.
			if (rawImage.Details.XBin > 1 || rawImage.Details.YBin > 1)
			{
				return;
			}

			PermanentHotPixelRemover.App.RemoveHotPixels(rawImage, rawImage.HotPixels.Pixels);
		}

		public IAstroImageStacker ImageStacker
		{
			get
			{
				return this.imageStacker;
			}
		}

		public ISmartHandler<IImage> StackedImage
		{
			get
			{
				return this.imageStacker.StackedImage;
			}
		}

		private AstroImageStacker2 imageStacker;
		private IAutoSaver autoSaver;
	}
}
