/*
 * Extension that runs star extraction on an image's main pixel list, timed under the FireImage
 * performance section.
 */
using Ixsalin.Core;
using Performance = Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
	public static class IStarExtractorExtender
	{
		public static IArray<IImageStar> ExtractStars(this IStarExtractor startExtractor, IImage image)
		{
			return Performance.App.TimeFunction(
				IxsalinImagePerformanceSections.FireImage, 
				DoExtractStars,
				startExtractor,
				image);
		}

		private static IArray<IImageStar> DoExtractStars(IStarExtractor startExtractor, IImage image)
		{
			IPixelList pixels = image.GetMainPixelList();
			
			// No main pixel list yields an empty array, and the extractor is not called.
			if (pixels == null)
			{
				return SimpleArray<IImageStar>.Empty;
			}

			return startExtractor.ExtractStars(pixels);
		}
	}
}
