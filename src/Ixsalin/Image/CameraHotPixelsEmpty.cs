/*
 * Implements ICameraHotPixels with no members or state.
 */
namespace Ixsalin.Image
{
	public class CameraHotPixelsEmpty : ICameraHotPixels
	{
		public CameraHotPixelsEmpty ()
		{
		}
	}
}
