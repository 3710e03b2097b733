/*
 * Performs no colour separation: it returns three zero-filled channel arrays the length of
 * rawPixels and ignores size and Bayer offsets.
 */
using System;

namespace Ixsalin.Image
{
    public class DebayerEmpty : IDebayer
    {
		public void Perform(
			UInt16[] rawPixels,
			Int32 width, 
			Int32 height,
			Int32 xBayerOffset, 
			Int32 yBayerOffset,
			out UInt16[] redPixels,
			out UInt16[] greenPixels,
			out UInt16[] bluePixels
		)
		{
			redPixels = new UInt16[rawPixels.Length];
			greenPixels = new UInt16[rawPixels.Length];
			bluePixels = new UInt16[rawPixels.Length];
		}
    }
}
