/*
 * Lets a calculator measure an image directly by taking its main pixel list, and returns
 * FWHM2D.Empty when the image has no such list.
 */
namespace Ixsalin.Image
{
	public static class IFWHM2DCalculatorExtender
	{
		public static IFWHM2D Calculate(this IFWHM2DCalculator calculator, IImage image, int x, int y)
		{
			var pixels = image.GetMainPixelList();
			if (pixels == null)
			{
				return FWHM2D.Empty;
			}
			return calculator.Calculate(pixels, x, y);
		}
	}
}
