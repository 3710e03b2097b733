/*
 * Holds one shared mono obtainer and one shared colour obtainer, created with the class and
 * returned on every call.
 */
namespace Ixsalin.Image
{
	public class ImageObtainer
	{
		public static IImageObtainer Mono
		{
			get
			{
				return ImageObtainer.mono;
			}
		}

		public static IImageObtainer Colour
		{
			get
			{
				return ImageObtainer.colour;
			}
		}

		private static MonoImageObtainer mono = new MonoImageObtainer();
		private static ColourImageObtainer colour = new ColourImageObtainer();
	}
}
