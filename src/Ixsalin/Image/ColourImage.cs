/*
 * Holds a colour image as three separate red, green and blue 16-bit planes of equal size. The
 * first constructor debayers one raw mosaic into the three planes, after trimming the image to
 * multiples of four in each direction; the other constructors wrap planes that already exist.
 * Saving to FITS rebuilds a single mosaic from the planes and caches it, while other formats go
 * through BitmapSaver. The statistics and the saturation test read the green plane only.
 */
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class ColourImage: ImageBase, IColourImage
	{
		#region constructors

		public ColourImage(IImageDetails details, IPixelList pixels, IDebayer debayer)
			: base(ImageType.Colour, details)
		{
			// Trims the size down to multiples of four: a 1003 x 802 image gives modulos 3 and 2
			// and becomes 1000 x 800. The raw array is shrunk to match before debayering.
			var widthModulo = details.Width % 4;
			var heightModulo = details.Height % 4;

			var rawArray = pixels.RawArray;
			if (widthModulo != 0 || heightModulo != 0)
			{
				// A copy is edited so the caller's details object keeps its original size.
				// this.details is overwritten because the base constructor stored the untrimmed
				// details.
				var newDetails = new ImageDetails(details);
				newDetails.Width -= widthModulo;
				newDetails.Height -= heightModulo;
				details = newDetails;
				this.details = details;
				rawArray = PixelListHelper.ReduceSize(rawArray, newDetails.Width, newDetails.Height, widthModulo, heightModulo);
			}

			var width = details.Width;
			var height = details.Height;
			if (debayer == null)
			{
				debayer = Debayer.Standard;
			}

			ushort[] array1;
			ushort[] array2;
			ushort[] array3;
			// The Bayer offsets in the details tell the debayer where the colour pattern starts.
			// Its three output arrays become the red, green and blue planes in that order, each at
			// the trimmed width and height.
			debayer.Perform(rawArray, width, height, details.XBayerOffset, details.YBayerOffset, out array1, out array2, out array3);
			this.red = new PixelList(array1, width, height);
			this.green = new PixelList(array2, width, height);
			this.blue = new PixelList(array3, width, height);
		}

		public ColourImage(IImageDetails details, IPixelList red, IPixelList green, IPixelList blue)
			: base(ImageType.Colour, details)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
		}

		public static IColourImage Create(IImageDetails details, ushort[] red, ushort[] green, ushort[] blue)
		{
			var width = details.Width;
			var height = details.Height;

			return new ColourImage(details,
				new PixelList(red, width, height),
				new PixelList(green, width, height),
				new PixelList(blue, width, height));
		}

		#endregion

		#region privs

		/// <summary>
		/// Packs the planes into the buffer as interleaved bytes. Each loop pass handles two pixels
		/// and moves every plane pointer on by four bytes, so 1000 x 800 = 800000 pixels take
		/// 400000 passes. In 8-bit mode it writes 3 bytes per pixel in blue, green, red order,
		/// taking the odd byte of each sample (the high byte on a little-endian platform). In
		/// 16-bit mode it writes 6 bytes per pixel in red, green, blue order, copying both bytes as
		/// stored.
		/// </summary>
		unsafe private void SetBytes(IIxsalinMemoryMappedFile buffer, bool is8Bit)
		{
			var pixels = this.NmrPixel();
			Performance.App.TimeAction(IxsalinImagePerformanceSections.CreateBytes, () =>
			{
				var bytesPerPixel = is8Bit ? 3 : 3 * 2;
				// For 800000 pixels the buffer is sized to 2400000 bytes at 8 bits or 4800000
				// bytes at 16 bits.
				buffer.SetSize(bytesPerPixel * pixels);

				using (var redPointer = red.CreateBytesPointer())
				using (var greenPointer = green.CreateBytesPointer())
				using (var bluePointer = blue.CreateBytesPointer()) 
				using(var iterPointer = buffer.CreateBytePointer())
				{
					var iterP = iterPointer.Pointer;
					var redP = redPointer.Pointer;
					var blueP = bluePointer.Pointer;
					var greenP = greenPointer.Pointer;

					var fourPixels = pixels / 2;

					if (is8Bit)
					{
						for (var i = 0; i < fourPixels; i++)
						{
							*iterP = blueP[1]; iterP[1] = greenP[1]; iterP[2] = redP[1]; iterP[3] = blueP[3]; iterP[4] = greenP[3]; iterP[5] = redP[3];
							iterP += 6;
							redP += 4;
							greenP += 4;
							blueP += 4;
						}
					}
					else
					{
						for (var i = 0; i < fourPixels; i++)
						{
							*iterP = *redP;
							iterP[1] = redP[1];
							iterP[2] = *greenP;
							iterP[3] = greenP[1];
							iterP[4] = *blueP;
							iterP[5] = blueP[1];

							iterP[6] = redP[2];
							iterP[7] = redP[3];
							iterP[8] = greenP[2];
							iterP[9] = greenP[3];
							iterP[10] = blueP[2];
							iterP[11] = blueP[3];

							iterP += 12;
							redP += 4;
							greenP += 4;
							blueP += 4;
						}
					}
				}
			});
		} 

		#endregion

		#region IColourImage impl

		public string GetPixelDescription(int x, int y)
		{
			return $"R:{red[x, y]:f2} G: {green[x, y]:f2} B:{blue[x, y]:f2}";
		}

		public IImage Clone()
		{
			// The three planes are copied in parallel, and their results are read only after Run.
			// A new ImageDetails is built from this image's details for the clone.
			var helper = new ThreadPoolHelper(true, false);
			
			var redC = helper.AddCalculation(new BasicCalculation<ushort[]>(() => red.ClonePixels()));
			var greenC = helper.AddCalculation(new BasicCalculation<ushort[]>(() => green.ClonePixels()));
			var blueC = helper.AddCalculation(new BasicCalculation<ushort[]>(() => blue.ClonePixels()));

			helper.Run();

			var width = details.Width;
			var height = details.Height;

			return new ColourImage(new ImageDetails(details), new PixelList(redC.Result, width, height), new PixelList(greenC.Result, width, height), new PixelList(blueC.Result, width, height));
		}

		public IStats GetUniStats()
		{
			return green.Stats;
		}

		public void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
		{
			if (saveType == ImageSaveType.FIT)
			{
				var header = new FITSHeader(Details, imageIsColour: true);
				// The mosaic rebuilt from the planes with the Bayer offsets is cached in
				// rawPixels, so later FITS saves reuse it instead of rebuilding it.
				if (rawPixels == null)
				{
					rawPixels = PixelListHelper.CreateMono(red, green, blue, Details.XBayerOffset, Details.YBayerOffset);
				}
				FITSParser.SaveFitsFile(path, header, rawPixels, red.NmrPixel, false);
			}
			else
			{
				BitmapSaver.SaveColour(path, saveType, is8Bit, this, buffer);
			}
		}

		public void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false)
		{
			if (saveType == ImageSaveType.FIT)
			{
				var header = new FITSHeader(Details, imageIsColour: true);
				if (rawPixels == null)
				{
					rawPixels = PixelListHelper.CreateMono(red, green, blue, Details.XBayerOffset, Details.YBayerOffset);
				}
				FITSParser.SaveFitsFile(outStream, header, rawPixels, red.NmrPixel, false);
			}
			else
			{
				BitmapSaver.SaveColour(outStream, saveType, is8Bit, this, buffer);
			}
		}

		ushort[] rawPixels;

		#endregion

		#region props

		public IPixelList RedPixels => red;

		public IPixelList GreenPixels => green;

		public IPixelList BluePixels => blue; 

		#endregion

		#region data

		private IPixelList red;
		private IPixelList green;
		private IPixelList blue;

		#endregion

		/// <summary>
		/// Saturation is judged from the green plane alone: its mean must exceed 50000, out of the
		/// 65535 that a 16-bit sample can hold.
		/// </summary>
		public bool IsSaturated => green.Stats.Mean > 50000;
	}
}
