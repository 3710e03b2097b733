/*
 * Reads colour FITS files into images, returning null when TryReadFitsFileColour fails.
 */
namespace Ixsalin.Image
{
	public class ColourImageObtainer : IImageObtainer
	{
		public ColourImageObtainer()
		{
			// The Debayer is built once per obtainer and reused for every file read.
			this.debayer = new Debayer(null);
			this.hotPixelRemover = new HotPixelRemoverColourPreDebayerStandard();
		}

		public IImage GetImage(string file)
		{
			IColourImage image;
			if (!FITSParser.TryReadFitsFileColour(file, out image, this.debayer))
			{
				return null;
			}
			else
			{
				return image;
			}
		}

		private Debayer debayer;
		private HotPixelRemoverColourPreDebayerStandard hotPixelRemover;
	}
}
