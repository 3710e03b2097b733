/*
 * Describes one candidate hot pixel: its position, its original and corrected values, its sigma
 * value, and whether it is definite or a side pixel. It starts valid. SetNotHotPixel clears
 * validity only for pixels not marked definite, but IsValid and CorrectedValue can still be set
 * directly.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class HotPixelInfo: IHotPixelInfo
	{
		#region constructors

		public HotPixelInfo(int x, int y, double originalValue, double correctedValue, bool isDefinetelyHP, double sigmaValue, bool isSidePixel)
		{
			IsValid = true;
			X = x;
			Y = y;
			OriginalValue = originalValue;
			CorrectedValue = correctedValue;
			IsDefinitelyHP = isDefinetelyHP;
			SigmaValue = sigmaValue;
			IsSidePixel = isSidePixel;
		}

		#endregion

		#region public

		public void SetNotHotPixel()
		{
			if (IsDefinitelyHP)
			{
				return;
			}
			IsValid = false;
		} 

		#endregion

		#region props

		public bool IsValid { get; set; }

		public double CorrectedValue { get; set; }

		public double OriginalValue { get; private set; }

		public int X { get; private set; }

		public int Y { get; private set; }

		public bool IsDefinitelyHP { get; private set; }

		public double SigmaValue { get; private set; }

		public bool IsSidePixel { get; private set; } 

		#endregion
	}
}
