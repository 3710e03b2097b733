/*
 * Splits detected stars into hot pixels and real stars. Any star with a radius below 1.0 is
 * recorded as a hot pixel, and the others are returned as good stars.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class HotPixelFinder
	{
		public static IArray<IHotPixel> FindHotPixels(IPixelList pixels, IArray<IImageStar> stars)
		{
			IArray<IImageStar> goodStars;
			return FindHotPixels(pixels, stars, out goodStars);
		}

		unsafe public static IArray<IHotPixel> FindHotPixels(IPixelList pixels, IArray<IImageStar> stars, out IArray<IImageStar> goodStarsOut)
		{
			var goodStars = new SimpleArray<IImageStar>();
			var result = new SimpleArray<IHotPixel>();
			var width = pixels.Width;

			using (var pointer = pixels.CreatePixelPointer())
			{
				var p = pointer.Pointer;
				foreach (var star in stars)
				{
					if (star.Radius < 1.0)
					{
						var position = star.Position;
						// The position is truncated to whole pixels: (12.7, 3.2) with a width of
						// 100 reads index 312.
						result.Add(new HotPixel(position, p[(int)position.Y * width + (int)position.X]));
						continue;
					}
					goodStars.Add(star);
				}
			}

			goodStarsOut = goodStars;
			return result;
		}
	}
}
