/*
 * Averages the FWHM of stars that lie in the central half of the image in both directions, can add
 * a fixed offset, and returns the per-star statistics it used. One pixel pointer is created for
 * the whole pass and shared by every star measurement.
 */
using Ixsalin.Core;
using Performance = Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
	public class FWHMCalculator
	{
		public double Calculate(IImage image, IArray<IImageStar> imageStars, double additional = 0)
		{
			IArray<IImageStarStats> results;
			return Calculate(image, imageStars, out results, additional);
		}

		public double Calculate(IImage image, IArray<IImageStar> imageStars, out IArray<IImageStarStats> results, double additional = 0)
		{
			Performance.App.Start(IxsalinImagePerformanceSections.FWHMCalc);
			var resultsSA = new SimpleArray<IImageStarStats>();

			results = resultsSA;

			var stats = new Core.Stats();

			// For a width of 1000 the cut-offs are 250 and 750, so stars outside 250 to 750
			// inclusive are skipped. The height is handled the same way.
			var xCutOff = 0.25 * image.Details.Width;
			var xStart = 3 * xCutOff;

			var yCutOff = 0.25 * image.Details.Height;
			var yStart = 3 * yCutOff;

			var pixels = image.GetMainPixelList();

			using (var pointer = (pixels.CreatePixelPointer()))
			{
				foreach (var star in imageStars)
				{

					var x = star.Position.X;
					if (x < xCutOff || x > xStart)
					{
						continue;
					}

					var y = star.Position.Y;
					if (y < yCutOff || y > yStart)
					{
						continue;
					}

					var stat = ImageStarStatsCalculator.Calculate(pixels, pointer, star);

					// Only stars with valid statistics count toward the mean and appear in the
					// results.
					if (stat.IsValid)
					{
						stats.AddData(stat.FWHM);
						resultsSA.Add(stat);
					}
				}
			}

			var avarage = stats.Mean + additional;
			Performance.App.Stop(IxsalinImagePerformanceSections.FWHMCalc);
			return avarage;
		}
	}
}
