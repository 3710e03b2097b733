/*
 * Provides a single shared FineTune star extractor and a single shared Advanced star extractor,
 * both created with the class.
 */
namespace Ixsalin.Image
{
	public class StarExtractor
	{
		public static IStarExtractor FineTune
		{
			get
			{
				return StarExtractor.fineTune;
			}
		}

		public static IStarExtractor Advanced
		{
			get
			{
				return StarExtractor.advanced;
			}
		}

		private static StarExtractorFineTune fineTune = new StarExtractorFineTune();
		private static StarExtractorAdvanced advanced = new StarExtractorAdvanced();
	}
}
