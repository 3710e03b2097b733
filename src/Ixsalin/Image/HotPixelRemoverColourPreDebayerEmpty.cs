/*
 * An implementation of the pre-debayer hot pixel remover whose two methods do nothing, leaving
 * every pixel array and plane unchanged.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class HotPixelRemoverColourPreDebayerEmpty: IHotPixelRemoverColourPreDebayer
	{
		public void RemoveHotPixels(ushort[] pixels, IPixelList red, IPixelList green1, IPixelList green2,
			IPixelList blue)
		{
			
		}

		public void RemoveHotPixels(IPixelList pixels, IPixelList red, IPixelList green1, IPixelList green2,
			IPixelList blue, bool hasExtraColumn)
		{
		}
	}
}
