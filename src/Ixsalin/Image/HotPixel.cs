/*
 * Immutable record of a hot pixel's position and the pixel value read there.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class HotPixel: IHotPixel
	{
		#region constructors

		public HotPixel(Point2D position, double value)
		{
			Position = position;
			Value = value;
		} 

		#endregion

		#region IHotPixel impl

		public Point2D Position { get; private set;}

		public double Value { get; private set; } 

		#endregion
	}
}
