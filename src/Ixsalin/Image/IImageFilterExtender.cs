/*
 * Extension helpers that test a filter's pre-filter image: whether one is present, and whether one
 * is present and in colour.
 */
namespace Ixsalin.Image
{
	public static class IImageFilterExtender
	{
		public static bool HasPreImage(this IImageFilter imageFilter)
		{
			return imageFilter.PreFilter.Value != null;
		}

		public static bool HasColourPreImage(this IImageFilter imageFilter)
		{
			return imageFilter.PreFilter.Value != null && imageFilter.PreFilter.Value.Type == ImageType.Colour;
		}
	}
}
