/*
 * Immutable record of five positions along one axis of a star profile: the outer low and high
 * edges, the two half-level points and the centre. Empty is one shared instance with all five
 * values at zero.
 */
namespace Ixsalin.Image
{
	public class FWHM: IFWHM
	{
		#region public

		public static IFWHM Empty => empty;

		#endregion

		#region props

		public double Low { get; private set; }

		public double HalfLow { get; private set; }

		public double Middle { get; private set; }

		public double HalfHigh { get; private set; }

		public double High { get; private set; } 

		#endregion

		#region constructors

		public FWHM(double low, double halfLow, double middle, double halfHigh, double high)
		{
			Low = low;
			HalfLow = halfLow;
			Middle = middle;
			HalfHigh = halfHigh;
			High = high;
		}

		#endregion

		#region privs

		private static IFWHM empty = new FWHM(0, 0, 0, 0, 0); 

		#endregion
	}
}
