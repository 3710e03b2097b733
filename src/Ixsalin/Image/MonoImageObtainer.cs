/*
 * Reads mono FITS files with the WalkingGrid hot pixel remover, returning null when reading fails.
 */
namespace Ixsalin.Image
{
	public class MonoImageObtainer : IImageObtainer
	{
		public IImage GetImage(string file)
		{
			IMonoImage image;
			if (!FITSParser.TryReadFitsFileMono(file, out image, HotPixelRemoversMono.WalkingGrid))
			{
				return null;
			}
			else
			{
				return image;
			}
		}
	}
}
