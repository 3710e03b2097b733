/*
 * Pairs a vertical and a horizontal FWHM profile, and the constructor takes the vertical one
 * first. Empty pairs two FWHM.Empty values.
 */
namespace Ixsalin.Image
{
	public class FWHM2D: IFWHM2D
	{
		#region public

		public static IFWHM2D Empty => empty; 

		#endregion

		#region constructors

		public FWHM2D(IFWHM vertical, IFWHM horizontal)
		{
			Vertical = vertical;
			Horizontal = horizontal;
		}

		#endregion

		#region privs

		private static IFWHM2D empty = new FWHM2D(FWHM.Empty, FWHM.Empty);

		#endregion

		#region IFWHM2D impl

		public IFWHM Vertical {get; private set;
		}
		public IFWHM Horizontal {get; private set;}

		#endregion
	}
}
